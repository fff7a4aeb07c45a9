/*
 * Sends a user report by email with the debug log and a fresh screenshot attached. A request
 * stores the subject and body and schedules a screenshot and then the send. It is refused while a
 * previous mail is in flight or already scheduled. The mail goes out asynchronously over SMTP with
 * SSL. Its completion callback frees the message, clears the busy flag and shows a short status on
 * an optional notification canvas.
 */
using System.Linq;
using System.Net.Mail;
using System.Security;
using UnityEngine;
using Zenject;

public class SendReportByEmail : MonoBehaviour
{
    /// <summary>
    /// Starts true and is false only between starting an asynchronous send and its completion
    /// callback; it gates new reports.
    /// </summary>
    public bool MailSent { get; private set; } = true;

    [Inject] readonly DebugManager _debugManager;

    [SerializeField] private string fromEmail = "";
    [SerializeField] private string toEmail = "";


    [SerializeField] private Canvas notificationCanvas;
    [SerializeField] private UnityEngine.UI.Text notificationProgressText;

    string subject = "";
    string body = "";

    string password = "SMTP_PASSWORD_PLACEHOLDER";
    System.Security.SecureString secPassword = new System.Security.SecureString();

    MailMessage pendingMail;

    void Start()
    {
        // Copies the configured password into a SecureString, seals it and blanks the plain field,
        // so later sends use only the secure copy.
        password.ToCharArray().ToList().ForEach(secPassword.AppendChar);
        secPassword.MakeReadOnly();
        password = "";
    }

    public void SendEmailWithReport(string subject, string body)
    {
        if (!MailSent)
        {
            return;
        }

        if (IsInvoking(nameof(SendEmail)))
        {
            return;
        }

        this.subject = subject;
        this.body = body;
        // The screenshot is taken after 0.2 s and the mail is built after 2 s, so the image file
        // has time to be written before it is attached.
        Invoke(nameof(TakeScreenShot), .2f);
        Invoke(nameof(SendEmail), 2f);
    }

    void TakeScreenShot()
    {
        // The image always goes to the same path, replacing the capture from the previous report.
        if (System.IO.File.Exists(Application.persistentDataPath + "/ReportImage.png"))
        {
            System.IO.File.Delete(Application.persistentDataPath + "/ReportImage.png");
        }

        ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/ReportImage.png");
    }

    void SendEmail()
    {
        MailMessage mail = new MailMessage();

        mail.From = new MailAddress(fromEmail);
        mail.To.Add(toEmail);
        mail.Subject = subject;
        mail.Body = body;


        System.Net.Mail.Attachment LogData = new System.Net.Mail.Attachment(_debugManager.GetLogPath());
        mail.Attachments.Add(LogData);
        System.Net.Mail.Attachment ImageData = new System.Net.Mail.Attachment(Application.persistentDataPath + "/ReportImage.png");
        mail.Attachments.Add(ImageData);

        SmtpClient smtpServer = new SmtpClient("smtp.gmail.com", 587);
        smtpServer.SendCompleted += SendCompletedCallback;
        smtpServer.Credentials = new System.Net.NetworkCredential(fromEmail, secPassword) as System.Net.ICredentialsByHost;
        smtpServer.EnableSsl = true;

        string token = "User reporting";
        MailSent = false;
        // The mail is kept so the callback can dispose it, which also releases its attachments.
        pendingMail = mail;
        smtpServer.SendAsync(mail, token);

        if (notificationCanvas == null
        || notificationProgressText == null)
        {
            return;
        }

        notificationCanvas.enabled = true;
        notificationProgressText.text = "14%";
    }

    void SendCompletedCallback(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        string token = (string)e.UserState;
        string status = "100%";

        if (e.Cancelled)
        {
            Debug.Log("[" + token + "] Send canceled.");
        }
        if (e.Error != null)
        {
            Debug.Log("[" + token + "] " + e.Error.ToString());
            status = "Error";
        }
        else
        {
            Debug.Log("Message sent.");
        }

        if (pendingMail != null)
        {
            pendingMail.Dispose();
            pendingMail = null;
        }

        MailSent = true;

        if (notificationCanvas == null
        || notificationProgressText == null)
        {
            return;
        }

        notificationCanvas.enabled = true;
        notificationProgressText.text = status;
        // The status stays visible for 4 s before the canvas is hidden.
        Invoke(nameof(DisableProgressBar), 4);
    }

    void DisableProgressBar()
    {
        if (notificationCanvas == null
        || notificationProgressText == null)
        {
            return;
        }

        notificationCanvas.enabled = false;
    }
}

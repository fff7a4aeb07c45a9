/*
 * Stores the player's emails in memory and keeps them in step with the save data and the UI. New
 * emails arrive through SendEmailEvent and go to the front of the list, and emails leave through
 * the public delete methods. On SaveGameEvent the list is copied into EmailSave records on the
 * save manager. On SecondLoadGameEvent the list is cleared and rebuilt from those records. Changes
 * to the list fire UpdateListsOfEmailsEvent so listeners can redraw, except when DeleteEmail is
 * told not to.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Zenject;

public class EmailsDatabase : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
    [Inject] private readonly Logger _logger;
    
    /// <summary>
    /// Newest first, since AddNewEmail inserts at index 0. The order survives save and load because
    /// both walk the list front to back.
    /// </summary>
    private List<Email> _emails = new List<Email>();

    private void OnEnable()
    {
        _signalBus.Subscribe<SendEmailEvent>(AddNewEmail);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadGame);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SendEmailEvent>(AddNewEmail);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadGame);
    }

    /// <summary>
    /// With no emails it returns before touching the save data, so EmailsSave keeps whatever it
    /// held before.
    /// </summary>
    private void SaveGame()
    {
        if (_emails.Count == 0)
        {
            return;
        }

        List<EmailSave> emailsSaves = new List<EmailSave>();
        
        foreach (var email in _emails)
        {
            var emailSave = new EmailSave(email);

            if (email.Answer != null)
            {
                // Enum fields are stored as their names and parsed back in LoadGame. A saved name
                // that no longer exists in the enum makes Enum.Parse throw on load.
                EmailAnswerSave answerSave = new EmailAnswerSave
                {
                    Positive = email.Answer.Positive,
                    Negative = email.Answer.Negative,
                    TypeOfAnswer = email.Answer.TypeOfAnswer.ToString(),
                    HumanKey = email.Answer.HumanKey,
                    HumanName = email.Answer.HumanName,
                    HumanDomain = email.Answer.HumanDomain,
                    AnswerTo = email.Answer.AnswerTo.ToString()
                };
                emailSave.Answer = answerSave;
            }
            
            emailsSaves.Add(emailSave);
        }

        _saveLoadGameManager.SaveData.EmailsSave = new EmailSave[emailsSaves.Count];
        _saveLoadGameManager.SaveData.EmailsSave = emailsSaves.ToArray();
    }

    /// <summary>
    /// Clears the list and fires an update first, so the UI shows an empty list even when the save
    /// holds no emails and the method returns early.
    /// </summary>
    private void LoadGame()
    {
        DeleteAllEmails();
        
        _signalBus.Fire(new UpdateListsOfEmailsEvent());
        
        if (_saveLoadGameManager.SaveData.EmailsSave == null)
        {
            return;
        }

        if (_saveLoadGameManager.SaveData.EmailsSave.Length == 0)
        {
            return;
        }
        
        _logger.Log(LogType.Log, "Emails Database", this, $"Loading emails... ({_saveLoadGameManager.SaveData.EmailsSave.Length} emails to load)");
        foreach (var saveEmail in _saveLoadGameManager.SaveData.EmailsSave)
        {
            // The parameters and the answer are stored in separate forms, so they are rebuilt here
            // after the base email is obtained.
            var email = saveEmail.ToEmail;
            email.LoadParameters(saveEmail.Parameters);
            
            if (saveEmail.Answer != null)
            {
                var emailAnswer = new EmailAnswer
                {
                    Positive = saveEmail.Answer.Positive,
                    Negative = saveEmail.Answer.Negative,
                    TypeOfAnswer = (EmailAnswerType)System.Enum.Parse(typeof(EmailAnswerType), saveEmail.Answer.TypeOfAnswer),
                    HumanKey = saveEmail.Answer.HumanKey,
                    HumanName = saveEmail.Answer.HumanName,
                    HumanDomain = saveEmail.Answer.HumanDomain,
                    AnswerTo = (EmailAnswerTo)System.Enum.Parse(typeof(EmailAnswerTo), saveEmail.Answer.AnswerTo)
                };
                email.Answer = emailAnswer;
            }
            
            _emails.Add(email);
        }
        _logger.Log(LogType.Log, "Emails Database", this, "Emails loaded.");
        
        _signalBus.Fire(new UpdateListsOfEmailsEvent());
    }

    /// <summary>
    /// Removes from the end so each RemoveAt shifts nothing. No update event fires here; LoadGame
    /// fires it itself.
    /// </summary>
    private void DeleteAllEmails()
    {
        if (_emails.Count == 0)
        {
            return;
        }

        for (int i = _emails.Count - 1; i > -1 ; i--)
        {
            _emails.RemoveAt(i);
        }
        
        _logger.Log(LogType.Log, "Emails Database", this, $"All emails deleted.");
    }

    /// <summary>
    /// Removes unanswered emails whose answer belongs to the given human, and keeps emails with no
    /// answer or an answer already given. It walks backwards so a removal does not skip the next
    /// email, and it fires an update after each removal.
    /// </summary>
    public void DeleteEmailsByHumanKey(string key)
    {
        for (int i = _emails.Count - 1; i > -1; i--)
        {
            if (_emails[i].Answer == null || _emails[i].Answered)
            {
                continue;
            }

            if (_emails[i].Answer.HumanKey != key)
            {
                continue;
            }
            
            LogEmailAction(_emails[i], "Removed");
            _emails.RemoveAt(i);
            _signalBus.Fire(new UpdateListsOfEmailsEvent());
        }
    }

    private void AddNewEmail(SendEmailEvent emailContent)
    {
        Email email = new Email
        {
            NameKey = emailContent.NameKey,
            SurnameKey = emailContent.SurnameKey,
            TopicID = emailContent.Topic,
            ContentID = emailContent.Content,
            Answer = emailContent.Answer,
            ContentParameters = emailContent.ContentParameters,
            TopicParameters = emailContent.TopicParameters,
            HumansKey = emailContent.HumansKey
        };
        
        LogEmailAction(email, "Added new");
        
        _emails.Insert(0, email);
        _signalBus.Fire(new UpdateListsOfEmailsEvent());
    }

    /// <summary>
    /// Fires AdoptionOfferDeletedEvent before removal when the email carries a human key. Passing
    /// doNotUpdate as true skips the update event, so a caller can delete several emails and
    /// refresh once.
    /// </summary>
    public void DeleteEmail(Email email, bool doNotUpdate = false)
    {
        if (!string.IsNullOrEmpty(email.HumansKey))
        {
            _signalBus.Fire(new AdoptionOfferDeletedEvent { HumansEmailKey = email.HumansKey });
        }
        
        _emails.Remove(email);

        LogEmailAction(email, "Removed");

        if (!doNotUpdate)
        {
            _signalBus.Fire(new UpdateListsOfEmailsEvent());
        }
    }

    public List<Email> GetEmailsList()
    {
        return _emails;
    }

    /// <summary>
    /// Compares by reference, because Email defines no equality of its own, so only the same
    /// instance counts as present.
    /// </summary>
    public bool CheckEmailExist(Email email)
    {
        for (int i = 0; i < _emails.Count; i++)
        {
            if (_emails[i] == email)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resolves the name, surname, topic and content keys through I2 localization. It logs the
    /// action with the sender and topic, and passes the content as detail. The sender is the name
    /// and surname joined by a space, leaving out any part that is empty.
    /// </summary>
    private void LogEmailAction(Email email, string action)
    {
        if (email == null)
        {
            return;
        }
        
        LocalizationManager.TryGetTranslation(email.NameKey, out var emailName);
        LocalizationManager.TryGetTranslation(email.SurnameKey, out var surname);
        LocalizationManager.TryGetTranslation(email.TopicID, out var topic);
        LocalizationManager.TryGetTranslation(email.ContentID, out var content);

        var sender = string.Empty;
        
        if (emailName != string.Empty)
        {
            sender += emailName;
        }

        if (surname != string.Empty)
        {
            sender += " " + surname;
        }
        
        _logger.Log(LogType.Log, "Emails Database", this, 
            action + $" email from: \"{sender}\" about: \"{topic}\".", $"Content:\n{content}");
    }
}

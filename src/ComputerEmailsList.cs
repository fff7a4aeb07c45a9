/*
 * Runs an in-game computer email client. It builds one clickable panel per email from
 * EmailsDatabase, filtered by the unread or read tab, and shows the selected email's sender,
 * topic, body and reply through I2 Localization. The player can read, delete, mark all as read or
 * answer an email. Read-state changes and deletions either fire UpdateListsOfEmailsEvent, which
 * rebuilds the list while the component is enabled, or call GeneratePanels directly. _enteredEmail
 * is the email on screen, and _lastEnteredEmail outlives ExitEmail so EnterEmails can reopen it.
 * Answers leave as AnswerEmailEvent and PassActionEvent signals.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class ComputerEmailsList : MonoBehaviour
{
    /// <summary>
    /// MarkAsRead does nothing unless this object is active in the hierarchy.
    /// </summary>
    [SerializeField] private GameObject _app;
    [SerializeField] private GameObject _panel;
    [SerializeField] private Transform _panelParent;
    [SerializeField] private TextMeshProUGUI _contentText;
    [SerializeField] private TextMeshProUGUI _contentTopic;
    [SerializeField] private TextMeshProUGUI _contentFrom;
    [SerializeField] private Localize _newEmails;
    [SerializeField] private LocalizationParamsManager _newEmailsCount;
    [SerializeField] private GameObject _backgroundOfEmailCounter;
    [SerializeField] private TextMeshProUGUI _positiveAnswer;
    [SerializeField] private TextMeshProUGUI _negativeAnswer;
    [SerializeField] private TextMeshProUGUI _answer;
    [SerializeField] private TextMeshProUGUI _newCounterText;
    [SerializeField] private GameObject _positiveAnswerButton;
    [SerializeField] private GameObject _negativeAnswerButton;
    [SerializeField] private GameObject _answerScreen;
    [SerializeField] private Button _answerButton;
    [SerializeField] private Button _otherButton;
    [SerializeField] private Button _financesButton;
    [SerializeField] private Button _deleteButton;
    [SerializeField] private GameObject _markAllAsReadButtonObj;

    /// <summary>
    /// ReadAnimation jumps this transform; EnterEmails kills that tween and snaps it back to
    /// _readPanelDefaultPos.
    /// </summary>
    [SerializeField] private RectTransform _readTransform;
    [SerializeField] private float _jumpPower = .2f;

    /// <summary>
    /// RefreshVerticalGroup switches both fitters off, and EnableVerticalGroup switches them back
    /// on one fixed step later.
    /// </summary>
    [SerializeField] private ContentSizeFitter _contentSizeFilter;
    [SerializeField] private ContentSizeFitter _answerSizeFilter;

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly EmailsDatabase _emailsDatabase;
    [Inject] private readonly ComputerSetting _computerSetting;
    [Inject] private readonly Logger _logger;

    private Vector3 _readPanelDefaultPos;

    /// <summary>
    /// The Localize and params components below are added in Start, so they are null until Start
    /// has run.
    /// </summary>
    private Localize _contentTopicLocalize;
    private Localize _contentFromLocalize;
    private Localize _negativeAnswerLocalize;
    private Localize _positiveAnswerLocalize;
    private Localize _answerLocalize;

    private LocalizationParamsManager _contentTopicParams;
    private LocalizationParamsManager _contentFromParams;


    /// <summary>
    /// Holds only the panels for the current tab; GeneratePanels destroys and rebuilds them on
    /// every call.
    /// </summary>
    private List<ComputerEmailPanel> _panels = new();

    private Email _enteredEmail;
    /// <summary>
    /// ExitEmail does not clear this, so EnterEmails can return to the email the player last
    /// viewed.
    /// </summary>
    private Email _lastEnteredEmail;

    private int _emailsCounter;
    private int _emailsReadedCounter;
    /// <summary>
    /// Counts unread emails across the whole database, not just the panels of the current tab.
    /// </summary>
    private int _emailsNewCounter;

    /// <summary>
    /// True shows the unread tab and false the read tab; it starts true, matching Start, which
    /// disables _otherButton.
    /// </summary>
    private bool _showNewOnly = true;


    /// <summary>
    /// Builds the list before subscribing, then records the read panel's local position as the rest
    /// position that EnterEmails restores.
    /// </summary>
    private void OnEnable()
    {
        GeneratePanels();
        _signalBus.Subscribe<UpdateListsOfEmailsEvent>(GeneratePanels);
        // The body is written as already-translated plain text, so it has to be rebuilt when the
        // language changes.
        LocalizationManager.OnLocalizeEvent += ShowEnteredEmail;

        _readPanelDefaultPos = _readTransform.localPosition;

    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<UpdateListsOfEmailsEvent>(GeneratePanels);
        LocalizationManager.OnLocalizeEvent -= ShowEnteredEmail;
    }

    /// <summary>
    /// The localization components are attached at runtime to the text objects. The answer button
    /// stays hidden until EnterEmail finds an answerable email.
    /// </summary>
    private void Start()
    {
        _contentFromLocalize = _contentFrom.gameObject.AddComponent<Localize>();
        _contentTopicLocalize = _contentTopic.gameObject.AddComponent<Localize>();
        _negativeAnswerLocalize = _negativeAnswer.gameObject.AddComponent<Localize>();
        _positiveAnswerLocalize = _positiveAnswer.gameObject.AddComponent<Localize>();
        _answerLocalize = _answer.gameObject.AddComponent<Localize>();

        _contentTopicParams = _contentTopic.gameObject.AddComponent<LocalizationParamsManager>();
        _contentFromParams = _contentFrom.gameObject.AddComponent<LocalizationParamsManager>();

        _otherButton.interactable = false;
        _answerButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reopens the last viewed email if its panel is in the current list, otherwise the first
    /// panel. EnterEmail ignores the email that is already on screen, so reopening it does not
    /// redraw.
    /// </summary>
    public void EnterEmails()
    {
        _readTransform.DOKill();
        _readTransform.localPosition = _readPanelDefaultPos;

        if(_panels.Count > 0 && _lastEnteredEmail != null)
        {
            for (int i = 0; i < _panels.Count; i++)
            {
                if (_panels[i].EmailInfo == _lastEnteredEmail)
                {
                    EnterEmail(_panels[i].EmailInfo, _panels[i]);
                    return;
                }
            }
        }

        if (_panels.Count > 0)
        {
            EnterEmail(_panels[0].EmailInfo, _panels[0]);
        }
    }

    /// <summary>
    /// Clears the panels and counters, then walks the whole database. Every unread email adds to
    /// the count, but a panel is made only when the email matches the tab. With _showNewOnly true
    /// and Read false, true == true matches. With _showNewOnly false and Read true, false == false
    /// matches.
    /// </summary>
    private void GeneratePanels()
    {
        ClearListOfPanels();

        foreach (var email in _emailsDatabase.GetEmailsList())
        {
            if (!email.Read) _emailsNewCounter++;    

            if (_showNewOnly == !email.Read)
            {
                var panel = Instantiate(_panel, _panelParent).GetComponent<ComputerEmailPanel>();
                panel.Initialize(email);
                
                // Highlights the shown email again after the rebuild, because the panel EnterEmail
                // highlighted has been destroyed.
                if(_enteredEmail != null && _enteredEmail == email)
                {
                    panel.OpenedBackground.SetActive(true);
                }

                // The lambda captures this panel, so a click enters the email that this panel
                // holds.
                panel.GetComponent<Button>().onClick.AddListener(() =>
                {
                    EnterEmail(panel.EmailInfo, panel);
                });

                _panels.Add(panel);

                if (!email.Read)
                {
                    panel.NewText.SetActive(true);
                }
            }
        }

        _emailsCounter = _emailsReadedCounter + _emailsNewCounter;
        // The label receives " (n)", for example " (3)" when three emails are unread.
        _newEmailsCount.SetParameterValue(TranslationKeys.AmountKey, $" ({_emailsNewCounter})");

        _newEmails.SetTerm(_emailsNewCounter > 0 ? TranslationKeys.NewMessagesCount : TranslationKeys.NewMessages);

        // The badge background is visible when _emailsCounter is above zero, and the number text
        // is blank when no email is unread.
        _backgroundOfEmailCounter.SetActive(_emailsCounter > 0 ? true : false);
        _newCounterText.text = _emailsNewCounter > 0 ? _emailsNewCounter.ToString() : "";

        // Closes the view when the shown email has left the database. ExitEmail nulls
        // _enteredEmail before rebuilding, so the nested GeneratePanels call skips this branch.
        if(_enteredEmail != null && !_emailsDatabase.CheckEmailExist(_enteredEmail))
        {
            ExitEmail();
        }
    }

    /// <summary>
    /// Marks every database email as read and lets the signal rebuild the list, which leaves the
    /// unread tab empty. The open email view is not cleared.
    /// </summary>
    public void MarkAllAsRead()
    {
        foreach (var email in _emailsDatabase.GetEmailsList())
        {
            email.Read = true;
        }

        _logger.Log(LogType.Log, "Computer Emails List", this, "All emails marked as \"Read\"");

        _signalBus.Fire<UpdateListsOfEmailsEvent>();
    }

    /// <summary>
    /// Waits one fixed-update step so the new text is in place, then re-enables the fitters to
    /// recompute the layout.
    /// </summary>
    public IEnumerator EnableVerticalGroup(int frameCount = 5)
    {
        yield return new WaitForFixedUpdate();

        _contentSizeFilter.enabled = true;
        _answerSizeFilter.enabled = true;
    }

    /// <summary>
    /// Returns early when nothing is open, the app is hidden or the email is already read.
    /// ExitEmail(false) clears the view without opening the first panel.
    /// </summary>
    public void MarkAsRead()
    {
        if (_enteredEmail == null) return;
        if (!_app.activeInHierarchy) return;
        if (_enteredEmail.Read) return;

        _enteredEmail.Read = true;

        LogEmailAction(_enteredEmail, "Marked as \"Read\"");

        ReadAnimation();
        _signalBus.Fire<UpdateListsOfEmailsEvent>();
        ExitEmail(false);
    }

    /// <summary>
    /// Does nothing if the tab is already active. The active tab's button is made non-interactable,
    /// and "mark all as read" is shown only on the unread tab.
    /// </summary>
    public void SwitchToNew()
    {
        if (_showNewOnly) return; 

        _markAllAsReadButtonObj.SetActive(true);
        _showNewOnly = true;
        _otherButton.interactable = false;
        _financesButton.interactable = true;

        GeneratePanels();
    }

    public void SwitchToRead()
    {
        if (!_showNewOnly) return;

        _markAllAsReadButtonObj.SetActive(false);
        _showNewOnly = false;
        _financesButton.interactable = false;
        _otherButton.interactable = true;

        GeneratePanels();
    }

    /// <summary>
    /// Passes the translated name and surname as parameters to the EmailScheme sender term. Each
    /// content parameter value is translated with the full content parameter set available, and the
    /// body is then translated with those results.
    /// </summary>
    private void ShowEnteredEmail()
    {
        if (_enteredEmail == null) return;

        _contentFromParams.SetParameterValue(TranslationKeys.NameKey, TranslationKeys.Translate(_enteredEmail.NameKey));
        _contentFromParams.SetParameterValue(TranslationKeys.SurnameKey, TranslationKeys.Translate(_enteredEmail.SurnameKey));

        List<TranslationParameter> tempParameters = new();

        if (_enteredEmail.TopicParameters != null)
        {
            foreach (var parameter in _enteredEmail.TopicParameters)
            {
                _contentTopicParams.SetParameterValue(parameter.Key, TranslationKeys.Translate(parameter.Value));
            }
        }

        if (_enteredEmail.ContentParameters != null)
        {
            foreach (var parameter in _enteredEmail.ContentParameters)
            {
                tempParameters.Add(new TranslationParameter(parameter.Key,
                    TranslationKeys.Translate(parameter.Value, _enteredEmail.ContentParameters)));
            }
        }

        _contentText.text = TranslationKeys.Translate(_enteredEmail.ContentID, tempParameters.ToArray());

        _contentFrom.text = "";
        _contentTopic.text = "";

        _contentTopicLocalize.SetTerm(_enteredEmail.TopicID);
        _contentFromLocalize.SetTerm(TranslationKeys.EmailScheme);
    }

    /// <summary>
    /// Logs and aborts on a null email or panel, and ignores a click on the email already shown.
    /// When switching away from an unread email, that email is marked read and the read panel
    /// jumps.
    /// </summary>
    private void EnterEmail(Email email, ComputerEmailPanel panel)
    {
        if (email == null)
        {
            _logger.Log(LogType.Error, "Computer Emails List", this, "Email is null while entering email");
            return;
        }

        if (panel == null)
        {
            _logger.Log(LogType.Error, "Computer Emails List", this, "Panel is null while entering email");
            return;
        }

        if (_enteredEmail != null && _enteredEmail == email) return;

        if (_enteredEmail != null && !_enteredEmail.Read)
        {
            ReadAnimation();
            _enteredEmail.Read = true;
        }

        _answerButton.gameObject.SetActive(false);
        _enteredEmail = email;
        _lastEnteredEmail = email;

        ShowEnteredEmail();

        if (panel.OpenedBackground != null)
        {
            panel.OpenedBackground.SetActive(true);
        }

        // Rebuilds the panels, including the one passed in. The highlight survives because
        // GeneratePanels reapplies it for _enteredEmail.
        _signalBus.Fire<UpdateListsOfEmailsEvent>();

        _answer.text = "";

        // A stored AnswerText means the email was answered before, and that reply is shown through
        // its localization term.
        if (string.IsNullOrEmpty(_enteredEmail.AnswerText))
        {
            _answer.text = "";
        }
        else
        {
            _answerLocalize.SetTerm(_enteredEmail.AnswerText);
        }

        // Deleting is allowed only when the computer setting does not block it.
        _deleteButton.interactable = _computerSetting.BlockedDeletingEmails ? false : true;
        RefreshVerticalGroup();

        // The answer button appears only when answers are not locked, the email has an Answer, and
        // no AnswerText is stored. An email that is already Answered also needs DoNotBlockAnswer.
        // For example, Answered true, DoNotBlockAnswer true and an empty AnswerText shows the
        // button again.
        if (_computerSetting.EmailAnswerLocked) return;
        if (_enteredEmail.Answer == null) return;
        if (_enteredEmail.Answered && !_enteredEmail.DoNotBlockAnswer) return;
        if (!string.IsNullOrEmpty(_enteredEmail.AnswerText)) return;


        _answerButton.gameObject.SetActive(true);

        // Each choice button appears only when its option term is non-empty.
        _positiveAnswerButton.SetActive(false);
        _negativeAnswerButton.SetActive(false);

        if (!string.IsNullOrEmpty(_enteredEmail.Answer.Positive))
        {
            _positiveAnswerButton.SetActive(true);
            _positiveAnswerLocalize.SetTerm(_enteredEmail.Answer.Positive);
        }

        if (!string.IsNullOrEmpty(_enteredEmail.Answer.Negative))
        {
            _negativeAnswerButton.SetActive(true);
            _negativeAnswerLocalize.SetTerm(_enteredEmail.Answer.Negative);
        }
    }

    /// <summary>
    /// Blanks the view and marks an unread email as read, then rebuilds. With the default
    /// enterNewEmail, it opens the first panel of the rebuilt list.
    /// </summary>
    public void ExitEmail(bool enterNewEmail = true)
    {
        _contentText.text = "";
        _contentTopic.text = "";
        _contentFrom.text = "";
        _answer.text = "";

        if (_enteredEmail != null && !_enteredEmail.Read)
        {
            ReadAnimation();
            _enteredEmail.Read = true;
        }

        _enteredEmail = null;
        _answerButton.gameObject.SetActive(false);
        _negativeAnswerButton.SetActive(false);
        _positiveAnswerButton.SetActive(false);
        _deleteButton.interactable = false;

        GeneratePanels();

        if(_panels.Count > 0 & enterNewEmail)
        {
            EnterEmail(_panels[0].EmailInfo, _panels[0]);
        }
    }

    public void ShowAnswerScreen()
    {
        _answerScreen.SetActive(true);
    }

    public void HideAnswerScreen()
    {
        _answerScreen.SetActive(false);
    }

    /// <summary>
    /// Iterates backwards so RemoveAt does not shift the indices still to be visited. Unity carries
    /// out Destroy at the end of the frame.
    /// </summary>
    private void ClearListOfPanels()
    {
        _emailsCounter = 0;
        _emailsReadedCounter = 0;
        _emailsNewCounter = 0;

        for (int i = _panels.Count - 1; i > -1; i--)
        {
            Destroy(_panels[i].gameObject);
            _panels.RemoveAt(i);
        }
    }

    /// <summary>
    /// The coroutine is started only while the component is enabled; otherwise the fitters stay
    /// off.
    /// </summary>
    private void RefreshVerticalGroup()
    {
        _contentSizeFilter.enabled = false;
        _answerSizeFilter.enabled = false;

        if (enabled)
        {
            StartCoroutine(EnableVerticalGroup());
        }
    }

    /// <summary>
    /// Deletes the email and lets ExitEmail rebuild and open the first panel, then fires the signal
    /// for its other listeners.
    /// </summary>
    public void DeleteEmail()
    {
        if (_computerSetting.BlockedDeletingEmails) return;

        _emailsDatabase.DeleteEmail(_enteredEmail);
        ExitEmail();
        _signalBus.Fire<UpdateListsOfEmailsEvent>();
    }

    /// <summary>
    /// Converts each literal two-character backslash-n into a real newline.
    /// </summary>
    private string MakeLineBreaks(string text)
    {
        return text.Replace("\\n", "\n");
    }

    /// <summary>
    /// Marks the email answered and sends its Answer and AnswerTo, then a PassActionEvent. With
    /// DoNotBlockAnswer set, it stops after hiding the answer screen, so the button stays and
    /// nothing is stored. Otherwise the chosen option is stored as AnswerText, which later makes
    /// EnterEmail show the reply and hide the answer button.
    /// </summary>
    public void AnswerPositive()
    {
        if (_enteredEmail == null)
        {
            _logger.Log(LogType.Error, "Computer Emails List", this, "[POSITIVE answer] Entered email is null");
            return;
        }

        if (_enteredEmail.Answer == null)
        {
            _logger.Log(LogType.Error, "Computer Emails List", this, "[POSITIVE answer] Email's answer is null");
            return;
        }

        _logger.Log(LogType.Log, "Computer Emails List", this, $"[POSITIVE answer] Answering to email of type: {_enteredEmail.Answer.AnswerTo}");

        _enteredEmail.Answered = true;
        _enteredEmail.Answer.TypeOfAnswer = EmailAnswerType.Positive;

        _signalBus.Fire<AnswerEmailEvent>(new AnswerEmailEvent
        {
            Answer = _enteredEmail.Answer,
            AnswerTo = _enteredEmail.Answer.AnswerTo
        });

        _signalBus.Fire<PassActionEvent>(new PassActionEvent { Action = PlayerAction.AnswerEmail });


        HideAnswerScreen();

        if (_enteredEmail.DoNotBlockAnswer) return;

        _answerButton.gameObject.SetActive(false);
        _enteredEmail.AnswerText = _enteredEmail.Answer.Positive;

        if (_enteredEmail.Answered || _enteredEmail.AnswerText == "")
        {
            _answerLocalize.SetTerm(_enteredEmail.Answer.Positive);
            RefreshVerticalGroup();
        }
    }

    /// <summary>
    /// Follows AnswerPositive with the negative option, and empties the reply text before setting
    /// the term.
    /// </summary>
    public void AnswerNegative()
    {
        if (_enteredEmail == null)
        {
            _logger.Log(LogType.Error, "Computer Emails List", this, "[NEGATIVE answer] Entered email is null");
            return;
        }

        if (_enteredEmail.Answer == null)
        {
            _logger.Log(LogType.Error, "Computer Emails List", this, "[NEGATIVE answer] Email's answer is null");
            return;
        }

        _logger.Log(LogType.Log, "Computer Emails List", this, $"[NEGATIVE answer] Answering to email of type: {_enteredEmail.Answer.AnswerTo}");

        _enteredEmail.Answered = true;
        _enteredEmail.Answer.TypeOfAnswer = EmailAnswerType.Negative;

        _signalBus.Fire<AnswerEmailEvent>(new AnswerEmailEvent
        {
            Answer = _enteredEmail.Answer,
            AnswerTo = _enteredEmail.Answer.AnswerTo
        });

        _signalBus.Fire<PassActionEvent>(new PassActionEvent { Action = PlayerAction.AnswerEmail });

        HideAnswerScreen();

        if (_enteredEmail.DoNotBlockAnswer) return;

        _answerButton.gameObject.SetActive(false);

        _enteredEmail.AnswerText = _enteredEmail.Answer.Negative;
        _answer.text = "";
        _answerLocalize.SetTerm(_enteredEmail.Answer.Negative);
        RefreshVerticalGroup();
    }

    /// <summary>
    /// Skips the jump when one is already running so jumps never stack. Otherwise it makes one
    /// 0.4-second jump of height _jumpPower that lands on the current world position.
    /// </summary>
    private void ReadAnimation()
    {
        if (DOTween.IsTweening(_readTransform)) return;

        var defaultPos = _readTransform.position;

        _readTransform.DOJump(defaultPos, _jumpPower, 1, .4f);
    }

    private void RefreshEmailsCounter()
    {
    }

    /// <summary>
    /// Builds the sender as the name plus a space plus the surname. A name N and a surname S give
    /// "N S", and an empty name gives " S".
    /// </summary>
    private void LogEmailAction(Email email, string action)
    {
        if (email == null) return;

        I2.Loc.LocalizationManager.TryGetTranslation(email.NameKey, out string tempName);
        I2.Loc.LocalizationManager.TryGetTranslation(email.SurnameKey, out string tempSurname);
        I2.Loc.LocalizationManager.TryGetTranslation(email.TopicID, out string tempTopic);
        I2.Loc.LocalizationManager.TryGetTranslation(email.ContentID, out string tempContent);

        var fromPartOfText = string.Empty;

        if (tempName != string.Empty)
            fromPartOfText += tempName;

        if (tempSurname != string.Empty)
            fromPartOfText = fromPartOfText + " " + tempSurname;


        _logger.Log(LogType.Log, "Computer Emails List", this,
            $"{action} email from: \"{fromPartOfText}\" about: \"{tempTopic}\".",
            $"Content:\n{tempContent}");
    }
}

/*
 * Fills one email list row with a localized topic and sender. Initialize stores the email and
 * localizes it straight away. While the row is enabled, it also re-localizes whenever the language
 * changes. Localize and parameter components are added lazily to the Topic and From objects.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class ComputerEmailPanel : MonoBehaviour
{
    public TextMeshProUGUI Topic;
    public TextMeshProUGUI From;
    public Email EmailInfo;
    public GameObject NewText;
    public GameObject OpenedBackground;
    
    private Localize _topicLocalize;
    private Localize _fromLocalize;
    private LocalizationParamsManager _fromParams;
    private LocalizationParamsManager _topicParams;

    private void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalize;
    }

    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    public void Initialize(Email email)
    {
        EmailInfo = email;
        OnLocalize();
    }

    /// <summary>
    /// Each component is added only once, so repeated localization calls reuse the same components.
    /// </summary>
    private void TryToCreateLocalizeComponents()
    {
        if (_topicLocalize == null)
        {
            _topicLocalize = Topic.gameObject.AddComponent<Localize>();
        }
        if (_fromLocalize == null)
        {
            _fromLocalize = From.gameObject.AddComponent<Localize>();
        }
        if (_fromParams == null)
        {
            _fromParams = From.gameObject.AddComponent<LocalizationParamsManager>();
        }
        if (_topicParams == null)
        {
            _topicParams = Topic.gameObject.AddComponent<LocalizationParamsManager>();
        }
    }

    private void OnLocalize()
    {
        // The language event can fire before Initialize has been called, so a row with no email is
        // skipped.
        if (EmailInfo == null)
        {
            return;
        }
        TryToCreateLocalizeComponents();
        _fromParams.SetParameterValue(TranslationKeys.NameKey, 
            TranslationKeys.Translate(EmailInfo.NameKey), true);
        _fromParams.SetParameterValue(TranslationKeys.SurnameKey, 
            TranslationKeys.Translate(EmailInfo.SurnameKey), true);
        if (EmailInfo.TopicParameters != null)
        {
            // Each topic parameter value is translated before it is set.
            foreach (TranslationParameter keyValuePair in EmailInfo.TopicParameters)
            {
                _topicParams.SetParameterValue(keyValuePair.Key, 
                    TranslationKeys.Translate(keyValuePair.Value), true);
            }
        }
        // Parameters are set before the terms, so the terms are displayed with the current name
        // and topic values.
        _fromLocalize.SetTerm(TranslationKeys.EmailScheme);
        _topicLocalize.SetTerm(EmailInfo.TopicID);
    }
}

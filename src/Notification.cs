/*
 * Runs a two-button dialog whose lifetime pauses the game. Start fires a pause and a switch to the
 * UI action map with this instance as caller, and OnDestroy fires the matching unpause and undo.
 * Awake adds localization components to the four text objects, and the Set methods then use them.
 * A caller fills the dialog either with literal text (SetNotification) or with localization terms
 * and parameters (SetNotificationTranslations, SetParameters, SetTitleParameters). PositiveAnswer
 * and NegativeAnswer run the stored callback and destroy the dialog, which ends the pause.
 */
using UnityEngine;
using System;
using I2.Loc;
using TMPro;
using Zenject;

public class Notification : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [SerializeField] private GameObject _positiveButton;
    [SerializeField] private TextMeshProUGUI _positiveTextButton;
    [SerializeField] private GameObject _negativeButton;
    [SerializeField] private TextMeshProUGUI _negativeTextButton;
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private TextMeshProUGUI _notificationText;
    private LocalizationParamsManager _posButtonParameters;
    private LocalizationParamsManager _negButtonParameters;
    private LocalizationParamsManager _titleParameters;
    private LocalizationParamsManager _notificationTextParameters;
    private Localize _posButtonLocalize;
    private Localize _negButtonLocalize;
    private Localize _titleLocalize;
    private Localize _notificationTextLocalize;
    
    /// <summary>
    /// These hold the callbacks for the two answers. Either one may be null, and one answer runs at
    /// most one of them before the dialog is destroyed.
    /// </summary>
    private Action _positive;
    private Action _negative;

    private void Awake()
    {
        // The Set methods use these references without null checks, so Awake must have run before
        // any of them is called.
        _posButtonLocalize = _positiveTextButton.gameObject.AddComponent<Localize>();
        _negButtonLocalize = _negativeTextButton.gameObject.AddComponent<Localize>();
        _titleLocalize = _title.gameObject.AddComponent<Localize>();
        _notificationTextLocalize = _notificationText.gameObject.AddComponent<Localize>();
        _posButtonParameters = _positiveTextButton.gameObject.AddComponent<LocalizationParamsManager>();
        _negButtonParameters = _negativeTextButton.gameObject.AddComponent<LocalizationParamsManager>();
        _titleParameters = _title.gameObject.AddComponent<LocalizationParamsManager>();
        _notificationTextParameters = _notificationText.gameObject.AddComponent<LocalizationParamsManager>();
    }

    private void Start()
    {
        // OnDestroy passes the same caller, which pairs its unpause and undo with this pause and
        // switch.
        _signalBus.Fire(new PauseEvent(){PauseGame = true, caller = this});
        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
    }

    private void OnDestroy()
    {
        _signalBus.Fire(new PauseEvent(){PauseGame = false, caller = this});
        _signalBus.Fire(new UndoInputActionMapEvent(this));
    }

    public void SetNotification(string notifiationText, string title, string customPositiveButtonText, string customNegativeButtonText, Action positiveAction, Action negativeAction, bool onlyPositive = false)
    {
        _title.text = title;
        _notificationText.text = notifiationText;

        _positive = positiveAction;
        _negative = negativeAction;

        // A null or empty custom label leaves the button text the prefab already has.
        if (!string.IsNullOrEmpty(customPositiveButtonText))
        {
            _positiveTextButton.text = customPositiveButtonText;
        }
        if (!string.IsNullOrEmpty(customNegativeButtonText))
        {
            _negativeTextButton.text = customNegativeButtonText;
        }

        // Passing false does not show a negative button that an earlier call hid.
        if (onlyPositive)
        {
            _negativeButton.gameObject.SetActive(false);
        }
    }
    
    public void SetNotificationTranslations(string notificationKey, string titleKey, string customPositiveButtonKey, string customNegativeButtonKey, Action positiveAction, Action negativeAction, bool onlyPositive = false)
    {
        // Unlike SetNotification, every term here is set without a check, so a null or empty
        // button key is passed straight to SetTerm.
        _notificationTextLocalize.SetTerm(notificationKey);
        _titleLocalize.SetTerm(titleKey);
        _posButtonLocalize.SetTerm(customPositiveButtonKey);
        _negButtonLocalize.SetTerm(customNegativeButtonKey);
        _positive = positiveAction;
        _negative = negativeAction;

        if (onlyPositive)
        {
            _negativeButton.gameObject.SetActive(false);
        }
    }
    
    public void SetParameters(TranslationParameter[] notificationParameters)
    {
        // A null array is accepted and sets nothing, so events without parameters can pass their
        // field straight through.
        if (notificationParameters == null)
        {
            return;
        }

        foreach (var parameter in notificationParameters)
        {
            _notificationTextParameters.SetParameterValue(parameter.Key, parameter.Value);
        }
    }
    
    public void SetTitleParameters(TranslationParameter[] notificationParameters)
    {
        if (notificationParameters == null)
        {
            return;
        }

        foreach (var parameter in notificationParameters)
        {
            _titleParameters.SetParameterValue(parameter.Key, parameter.Value);
        }
    }
    
    public void PositiveAnswer()
    {
        // The callback runs before Destroy, and Destroy takes effect at the end of the frame, so
        // the callback still sees the game paused and the unpause in OnDestroy comes afterwards.
        _positive?.Invoke();

        Destroy(this.gameObject);
    }

    public void NegativeAnswer()
    {
        _negative?.Invoke();

        Destroy(this.gameObject);
    }
}

/*
 * Queues notifications from SendNotificationEvent and shows them one at a time on a single text
 * panel. ReciveNotification appends unless List.Contains finds the same NotificationInfo already
 * queued. While nothing is showing, Update takes the head of the queue, sets its localized term
 * and parameters, and fires the ShowNotification trigger. DisplayingTheNotificationCompletedEvent
 * clears the busy flag and the text so the next one can show.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using I2.Loc;

public class ComputerNotificationsReceiver : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [SerializeField] private Text _notificationPanelText;
    [SerializeField] private Animator _notificationPanelAnimator;
    
    private List<NotificationInfo> _notificationText = new List<NotificationInfo>();
    /// <summary>
    /// Set when a notification starts and cleared only by the completion event, so the queue waits
    /// for that event.
    /// </summary>
    private bool _displayingNotification = false;

    private Localize _localize;
    private LocalizationParamsManager _translationParams;

    private void OnEnable()
    {
        _signalBus.Subscribe<DisplayingTheNotificationCompletedEvent>(DisplayingNotificationCompleted);
        _signalBus.Subscribe<SendNotificationEvent>(ReciveNotification);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<DisplayingTheNotificationCompletedEvent>(DisplayingNotificationCompleted);
        _signalBus.Unsubscribe<SendNotificationEvent>(ReciveNotification);
    }

    /// <summary>
    /// The components are added once and then kept in the fields.
    /// </summary>
    private void TryToCreateLocalizeComponents()
    {
        if (_localize == null)
        {
            _localize = _notificationPanelText.gameObject.AddComponent<Localize>();
        }
        if (_translationParams == null)
        {
            _translationParams  = _notificationPanelText.gameObject.AddComponent<LocalizationParamsManager>();
        }
    }
    
    private void Update()
    {
        ShowNotification();
    }

    private void ShowNotification()
    {
        if (_notificationText.Count == 0)
            return;
        
        if (_displayingNotification == true)
            return;

        TryToCreateLocalizeComponents();
        
        _displayingNotification = true;
        ChangeText(_notificationText[0].TranslationKey, _notificationText[0].Parameters);
        // The entry is removed when it is shown, so the duplicate check in ReciveNotification no
        // longer sees it and the same info can be queued again.
        _notificationText.RemoveAt(0);
        _notificationPanelAnimator.SetTrigger("ShowNotification");
    }

    private void ReciveNotification(SendNotificationEvent text)
    {
        if (_notificationText.Contains(text.NotificationInfo))
        {
            return;
        }
        
        _notificationText.Add(text.NotificationInfo);
    }

    private void DisplayingNotificationCompleted()
    {
        _displayingNotification = false;
        _notificationPanelText.text = "";
    }

    /// <summary>
    /// This public method sets the text directly, bypassing the queue and the busy flag.
    /// </summary>
    public void ChangeText(string translationKey, params TranslationParameter[] translationParameters)
    {
        TryToCreateLocalizeComponents();
        
        _localize.SetTerm(translationKey);
        foreach (TranslationParameter param in translationParameters)
        {
            _translationParams.SetParameterValue(param.Key, param.Value, true);
        }
    }
}

/*
 * Records notifications received over the signal bus in two lists. One is a history capped at 50
 * entries. The other is an uncapped list of new notifications that other code reads and can
 * replace through the NewNotifications property. Only the history is written into the save data on
 * SaveGameEvent and rebuilt on FirstLoadGameEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// A translation key with its parameters, built either at runtime or from its saved form.
/// </summary>
public class NotificationInfo
{
    public string TranslationKey;
    public TranslationParameter[] Parameters;
    public bool Important;
    public bool Closed;
    
    public NotificationInfo(string translationKey, bool important = false, bool closed = false, params TranslationParameter[] parameters)
    {
        TranslationKey = translationKey;
        Parameters = parameters;
        Important = important;
        Closed = closed;
    }

    public NotificationInfo(ExtraSaveType.SaveNotification saveNotification)
    {
        TranslationKey = saveNotification.TranslationKey;
        Important = saveNotification.Important;
        Closed = saveNotification.Closed;
        
        // Each saved parameter is converted back, and TranslationParameters must be non-null.
        Parameters = new TranslationParameter[saveNotification.TranslationParameters.Length];
        for (int i = 0; i < saveNotification.TranslationParameters.Length; i++)
        {
            Parameters[i] = saveNotification.TranslationParameters[i].ToTranslationParameter;
        }
    }
}

public class NotificationsHistory : MonoBehaviour
{
    [Inject] private SignalBus _signalBus;
    [Inject] private SaveLoadGameManager _saveLoad;

    private List<NotificationInfo> _allNotifications = new List<NotificationInfo>();
    private List<NotificationInfo> _newNotifications = new List<NotificationInfo>();
    /// <summary>
    /// Cap on the history list only.
    /// </summary>
    private int _maxNotifications = 50;

    public List<NotificationInfo> NewNotifications
    {
        get { return _newNotifications; }
        set { _newNotifications = value; }
    }

    public List<NotificationInfo> AllNotifications => _allNotifications;

    private void OnEnable()
    {
        _signalBus.Subscribe<SendReceivedNotificationEvent>(GetNotification);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<FirstLoadGameEvent>(Load);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SendReceivedNotificationEvent>(GetNotification);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
    }

    private void GetNotification(SendReceivedNotificationEvent myEvent)
    {
        _allNotifications.Add(myEvent.NotificationText);
        _newNotifications.Add(myEvent.NotificationText);
        // The oldest entry is dropped after the new one is added. The 51st notification removes
        // the first, leaving 50. The new-notifications list is never trimmed here.
        if (_allNotifications.Count > _maxNotifications)
            _allNotifications.RemoveAt(0);
    }

    private void Save()
    {
        NotificationHistorySave notificationHistorySave = new NotificationHistorySave();
        List<ExtraSaveType.SaveNotification> saveNotifications = new List<ExtraSaveType.SaveNotification>();
        foreach(var notification in _allNotifications)
        {
            saveNotifications.Add(new ExtraSaveType.SaveNotification(notification));
        }
        notificationHistorySave.Notifications = saveNotifications.ToArray();
        _saveLoad.SaveData.NotificationHistorySave = notificationHistorySave;
    }

    /// <summary>
    /// Replaces the history with the saved one, leaving _newNotifications as it was. The cap is not
    /// reapplied, since the saved array came from the capped list.
    /// </summary>
    private void Load()
    {
        _allNotifications.Clear();
        foreach (var notification in _saveLoad.SaveData.NotificationHistorySave.Notifications)
        {
            _allNotifications.Add(new NotificationInfo(notification));
        }
    }
}

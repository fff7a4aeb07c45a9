/*
 * Payloads for computer-module notifications, mode changes, more-info mode and HUD alerts. Every
 * SendNotificationEvent constructor builds its NotificationInfo and passes false as the third
 * argument. Only the overloads taking an important flag can make the second argument true.
 * Whichever overload handles a key-only call, the result has Type Text, important false and an
 * empty parameter array.
 */
using UnityEngine;

public class DisplayingTheNotificationCompletedEvent
{
}

public class OnComputerModeChangedEvent
{
    public GameObject Computer;
    public bool Enabled;
}

public class SendNotificationEvent
{
    /// <summary>
    /// Type-only form: NotificationInfo gets an empty key, important false and no parameters.
    /// </summary>
    public SendNotificationEvent(NotificationType type)
    {
        Type = type;
        NotificationInfo = new NotificationInfo("", false, false);
    }

    /// <summary>
    /// Type defaults to Text, so leaving it out gives the same event as the plain-text overloads.
    /// </summary>
    public SendNotificationEvent(string translationKey, NotificationType type = NotificationType.Text, params TranslationParameter[] translationKeys)
    {
        Type = type;
        NotificationInfo = new NotificationInfo(translationKey, false, false, translationKeys);
    }

    /// <summary>
    /// For example, (key, true, NotificationType.Text) builds NotificationInfo(key, true, false)
    /// with an empty parameter array.
    /// </summary>
    public SendNotificationEvent(string translationKey, bool important = false, NotificationType type = NotificationType.Text, params TranslationParameter[] translationKeys)
    {
        Type = type;
        NotificationInfo = new NotificationInfo(translationKey, important, false, translationKeys);
    }

    /// <summary>
    /// Always Text; translationKeys are passed through as the NotificationInfo parameters.
    /// </summary>
    public SendNotificationEvent(string translationKey, params TranslationParameter[] translationKeys)
    {
        Type = NotificationType.Text;
        NotificationInfo = new NotificationInfo(translationKey, false, false, translationKeys);
    }

    /// <summary>
    /// Like the overload above, but with an important flag; (key, true) gives a Text notification
    /// marked important.
    /// </summary>
    public SendNotificationEvent(string translationKey, bool important = false, params TranslationParameter[] translationKeys)
    {
        Type = NotificationType.Text;
        NotificationInfo = new NotificationInfo(translationKey, important, false, translationKeys);
    }

    public NotificationInfo NotificationInfo;
    public NotificationType Type = NotificationType.Text;
}

public class SendReceivedNotificationEvent
{
    public NotificationInfo NotificationText;
}

public class ToggleMoreInfoModeReceiverEvent
{
    public bool Enable;
}

public class CloseMoreInfoModeEvent
{
}

/// <summary>
/// Caller is typed object, so any kind of sender can be stored with its alerted state.
/// </summary>
public class HUDAlertStateChanged
{
    public HUDAlertStateChanged(object caller, bool alerted)
    {
        Caller = caller;
        Alerted = alerted;
    }

    public object Caller;
    public bool Alerted;
}

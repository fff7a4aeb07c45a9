/*
 * Payloads for mission texts, task refresh, notifications, forced task passing and skipping.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassMissionsTasksTextEvent
{
    public List<TaskText> SmallText;
    /// <summary>
    /// Set alongside the SmallText list of TaskText entries; starts false.
    /// </summary>
    public bool HideAndShow;
}

public class PassMissionsBigTextEvent
{
    public string BigText;
    public bool PauseGame;
}

public class RefreshMissionTasksEvent { }

public class MissionNotificationEvent
{
    /// <summary>
    /// Without the flag, IsFromMission is false. Both constructors pass false as NotificationInfo's
    /// second and third arguments, so neither marks the notification important.
    /// </summary>
    public MissionNotificationEvent(string translationKey, params TranslationParameter[] translationKeys)
    {
        IsFromMission = false;
        NotificationInfo = new NotificationInfo(translationKey, false, false, translationKeys);
    }

    public MissionNotificationEvent(string translationKey, bool isFromMission, params TranslationParameter[] translationKeys)
    {
        IsFromMission = isFromMission;
        NotificationInfo = new NotificationInfo(translationKey, false, false, translationKeys);
    }

    public NotificationInfo NotificationInfo;

    public bool IsFromMission;
}

public class ForcePassTaskEvent
{
    public int TaskIndex = -1; //-1 is current task
}

public class SkipMissionEvent
{
}

/*
 * Analytics event whose constructor only sets its name to playTakeAPhoto.
 */
using UnityEngine;

public class AnalyticsPlayTakeAPhotoEvent : AnalyticsEvent
{
    public AnalyticsPlayTakeAPhotoEvent()
    {
        EventName = "playTakeAPhoto";
    }
}

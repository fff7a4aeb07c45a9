/*
 * Analytics event whose constructor only sets its name to playGiveSnack.
 */
using UnityEngine;

public class AnalyticsPlayGiveSnackEvent : AnalyticsEvent
{
    public AnalyticsPlayGiveSnackEvent()
    {
        EventName = "playGiveSnack";
    }
}

/*
 * Analytics event whose constructor only sets its name to testGameStart.
 */
using UnityEngine;

public class AnalyticsTestGameStartEvent : AnalyticsEvent
{
    public AnalyticsTestGameStartEvent()
    {
        EventName = "testGameStart";
    }
}

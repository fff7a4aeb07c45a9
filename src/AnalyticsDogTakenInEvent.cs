/*
 * Analytics event whose constructor only sets its name to dogTakenIn.
 */
using UnityEngine;

public class AnalyticsDogTakenInEvent : AnalyticsEvent
{
    public AnalyticsDogTakenInEvent()
    {
        EventName = "dogTakenIn";
    }
}

/*
 * Analytics event whose constructor only sets its name to dogAdopted.
 */
using UnityEngine;

public class AnalyticsDogAdoptedEvent : AnalyticsEvent
{
    public AnalyticsDogAdoptedEvent()
    {
        EventName = "dogAdopted";
    }
}

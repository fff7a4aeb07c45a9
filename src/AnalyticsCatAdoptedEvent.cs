/*
 * Analytics event whose constructor only sets its name to catAdopted.
 */
using UnityEngine;

public class AnalyticsCatAdoptedEvent : AnalyticsEvent
{
    public AnalyticsCatAdoptedEvent()
    {
        EventName = "catAdopted";
    }
}

/*
 * Analytics event whose constructor only sets its name to catTakenIn.
 */
using UnityEngine;

public class AnalyticsCatTakenInEvent : AnalyticsEvent
{
    public AnalyticsCatTakenInEvent()
    {
        EventName = "catTakenIn";
    }
}

/*
 * Event named petsTakenInSession whose constructor adds the given pet-count parameter to its
 * parameter list.
 */
using UnityEngine;

public class AnalyticsPetsTakenInSessionEvent : AnalyticsEvent
{
    public AnalyticsPetsTakenInSessionEvent(AnalyticsPetsTakenInNumberParameter numberOfPets)
    {
        EventName = "petsTakenInSession";
        Parameters.Add(numberOfPets);
    }
}

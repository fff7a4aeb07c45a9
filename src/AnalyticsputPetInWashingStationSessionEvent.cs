/*
 * Event named putPetInWashingStationSession whose constructor adds the given washing-station count
 * parameter to its parameter list.
 */
using UnityEngine;

public class AnalyticsputPetInWashingStationSessionEvent : AnalyticsEvent
{
    public AnalyticsputPetInWashingStationSessionEvent(AnalyticsPutPetInWashingStationNumberParameter numberOfPets)
    {
        EventName = "putPetInWashingStationSession";
        Parameters.Add(numberOfPets);
    }
}

/*
 * Analytics event whose constructor only sets its name to putPetInWashingStation.
 */
using UnityEngine;

public class AnalyticsPutPetInWashingStationEvent : AnalyticsEvent
{
    public AnalyticsPutPetInWashingStationEvent()
    {
        EventName = "putPetInWashingStation";
    }
}

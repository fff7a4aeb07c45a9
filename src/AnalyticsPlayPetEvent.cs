/*
 * Analytics event whose constructor only sets its name to playPet.
 */
using UnityEngine;

public class AnalyticsPlayPetEvent : AnalyticsEvent
{
    public AnalyticsPlayPetEvent()
    {
        EventName = "playPet";
    }
}

/*
 * Analytics event whose constructor only sets its name to playWithLaser.
 */
using UnityEngine;

public class AnalyticsPlayWithLaserEvent : AnalyticsEvent
{
    public AnalyticsPlayWithLaserEvent()
    {
        EventName = "playWithLaser";
    }
}

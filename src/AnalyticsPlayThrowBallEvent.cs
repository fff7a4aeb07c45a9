/*
 * Analytics event whose constructor only sets its name to playThrowBall.
 */
using UnityEngine;

public class AnalyticsPlayThrowBallEvent : AnalyticsEvent
{
    public AnalyticsPlayThrowBallEvent()
    {
        EventName = "playThrowBall";
    }
}

/*
 * Initializes Unity Gaming Services and forwards AnalyticsEvent objects to the Analytics service
 * as custom events, dropping every event until initialization has succeeded.
 */
using System.Collections.Generic;
using Unity.Services.Analytics;
using Unity.Services.Core;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Set only after InitializeAsync completes. A ConsentCheckException leaves it false, so
    /// SendEvent stays a no-op.
    /// </summary>
    private bool _isInitialized;

    private async void Start()
    {
        try
        {
            await UnityServices.InitializeAsync();
            _isInitialized = true;
            SendTestEvent();
        }
        catch (ConsentCheckException e)
        {
            _isInitialized = false;
            Debug.Log(e.ToString());
        }
    }

    public void SendEvent(AnalyticsEvent analyticsEvent, bool sendInstantly = true)
    {
        if (!_isInitialized)
        {
            return;
        }

        var analyticsParameters = new Dictionary<string, object>();
        foreach (var parameter in analyticsEvent.Parameters)
        {
            // Parameters are keyed by ParameterName through Dictionary.Add, so two parameters with
            // the same name throw.
            analyticsParameters.Add(parameter.ParameterName, parameter.Value);
        }
        AnalyticsService.Instance.CustomData(analyticsEvent.EventName, analyticsParameters);

        // Without a flush, the event stays queued until a later call flushes.
        if (sendInstantly)
        {
            AnalyticsService.Instance.Flush();
        }
    }

    private void SendTestEvent()
    {
        AnalyticsTestEvent testEvent = new AnalyticsTestEvent(new AnalyticsTestParameter(true));
        SendEvent(testEvent, true);
    }
}

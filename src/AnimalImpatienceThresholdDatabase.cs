/*
 * Stores impatience thresholds as percentages per threshold type, either as a fixed default or as
 * a curve sampled by a need state on a 0–100 scale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Threshold
{
    public ImpatienceThreshold ThresholdType;
    /// <summary>
    /// Used whenever GetThresholdPercent is called without a need state.
    /// </summary>
    public float DefaultTreshold = 70;
    public AnimationCurve ThresholdAccordingToNeed;
}

[Serializable]
public class AnimalImpatienceThresholdDatabase
{
    [SerializeField] private List<Threshold> _thresholds;

    /// <summary>
    /// A needState of -1 selects the fixed default; any other value is scaled to 0–1 for the curve
    /// and the curve's result is scaled back, e.g. 50 samples the curve at 0.5 and a result of 0.8
    /// returns 80.
    /// </summary>
    public float GetThresholdPercent(ImpatienceThreshold thresholdType, float needState = -1)
    {
        if (needState == -1)
        {
            return _thresholds.Find(x => x.ThresholdType == thresholdType).DefaultTreshold;
        }
        else
        {
            return _thresholds.Find(x => x.ThresholdType == thresholdType)
                .ThresholdAccordingToNeed.Evaluate(needState / 100) * 100;
        }
    }
}

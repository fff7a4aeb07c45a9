/*
 * Describes one sound that wants an on-screen marker. Its Transform, type, importance, lifespan
 * and vertical anchor are fixed at construction, while the attached SoundIndicator and activation
 * time change. Until SetIndicator is called, the update, show, hide, activate and deactivate calls
 * do nothing.
 */
using JetBrains.Annotations;
using UnityEngine;

public class SoundIndicatorSource
{
    public Transform Transform { get; }
    public IndicatorType Type { get; }
    public IndicatorImportance Importance { get; }
    public float LifeSpan { get; }
    public float IndicatorAnchorY { get; }
    public bool IsIndicatorActive { get; private set; }
    public bool IsIndicatorVisible { get; private set; }

    private float _activationTime;
    [CanBeNull] private SoundIndicator _indicator;
    
    public SoundIndicatorSource(Transform transform, IndicatorType type, IndicatorImportance importance, float lifeSpan, float indicatorAnchorY)
    {
        Transform = transform;
        Type = type;
        Importance = importance;
        LifeSpan = lifeSpan;
        IndicatorAnchorY = indicatorAnchorY;
    }

    /// <summary>
    /// Copies the event's fields so the controller can compare it with an existing source before
    /// creating an indicator.
    /// </summary>
    public SoundIndicatorSource(ShowSoundIndicatorEvent eventData)
    {
        Transform = eventData.Transform;
        Type = eventData.IndicatorType;
        Importance = eventData.IndicatorImportance;
        LifeSpan = eventData.LifeSpan;
        IndicatorAnchorY = eventData.IndicatorAnchorY;
    }

    public void SetIndicator(SoundIndicator indicator)
    {
        _indicator = indicator;
    }

    public void UpdateIndicator()
    {
        if (_indicator == null)
        {
            return;
        }
        _indicator.UpdateIndicator();
    }
    
    public void DeactivateIndicator()
    {
        if (_indicator == null)
        {
            return;
        }
        // Resetting the activation time to 0 makes ShouldIndicatorBeAlive report false once
        // Time.time reaches LifeSpan.
        IsIndicatorActive = false;
        _indicator.DestroyIndicator();
        _activationTime = 0f;
    }
    
    public void ShowIndicator()
    {
        if (_indicator == null)
        {
            return;
        }
        IsIndicatorVisible = true;
        _indicator.ShowIndicator();
    }
    
    public void HideIndicator()
    {
        if (_indicator == null)
        {
            return;
        }
        IsIndicatorVisible = false;
        _indicator.HideIndicator();
    }
    
    public void RefreshIndicator()
    {
        // Restarts the lifespan from now; a 5s sound refreshed at any moment lives until that moment + 5s.
        _activationTime = Time.time;
    }

    public void ActivateIndicator()
    {
        if (_indicator == null)
        {
            return;
        }
        IsIndicatorActive = true;
        _activationTime = Time.time;
    }
    
    public bool ShouldIndicatorBeAlive()
    {
        // A source activated at 10 with LifeSpan 3 is alive until just before 13 and not alive
        // from 13 on.
        return _activationTime + LifeSpan > Time.time;
    }
}

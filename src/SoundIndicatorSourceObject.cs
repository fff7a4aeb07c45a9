/*
 * Fires show and hide sound-indicator signals for this object's transform through the Zenject
 * signal bus. Every ShowSoundIndicator overload builds the same event from the serialized defaults
 * and replaces only the fields passed as arguments. The anchor height always comes from the
 * serialized field, because no overload takes it. HideSoundIndicator sends only the transform, so
 * that is the only thing identifying which indicator to hide. Two private methods fire a default
 * event and a critical-importance one.
 */
using Zenject;
using UnityEngine;

public class SoundIndicatorSourceObject : MonoBehaviour
{
    [Inject] 
    private SignalBus _signalBus;
    
    [SerializeField] private IndicatorType _type;
    [SerializeField] private IndicatorImportance _importance;
    /// <summary>
    /// Lifetime sent with every show event unless an overload supplies its own value.
    /// </summary>
    [SerializeField] private float _lifeSpan;
    /// <summary>
    /// Vertical anchor value passed unchanged in every show event.
    /// </summary>
    [SerializeField] private float _IndicatorAnchorY = 1.0f; 
    
    /// <summary>
    /// Sends all inspector values, so calling it with no arguments gives the configured indicator.
    /// </summary>
    public void ShowSoundIndicator()
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = _importance, IndicatorType = _type, LifeSpan = _lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }
    
    #region  overloads
    /// <summary>
    /// Overrides importance only; the type and lifetime stay as serialized.
    /// </summary>
    public void ShowSoundIndicator(IndicatorImportance importance)
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = importance, IndicatorType = _type, LifeSpan = _lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }
    
    public void ShowSoundIndicator(IndicatorType type)
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = _importance, IndicatorType = type, LifeSpan = _lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }
    
    public void ShowSoundIndicator(IndicatorType type, IndicatorImportance importance)
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = importance, IndicatorType = type, LifeSpan = _lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }
    
    /// <summary>
    /// Overrides the lifetime only, for example a short 0.5 ping from an object whose default is
    /// longer.
    /// </summary>
    public void ShowSoundIndicator(float lifeSpan)
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = _importance, IndicatorType = _type, LifeSpan = lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }
    
    public void ShowSoundIndicator(IndicatorType type, float lifeSpan)
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = _importance, IndicatorType = type, LifeSpan = lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }
    
    public void ShowSoundIndicator(IndicatorImportance importance, float lifeSpan)
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = importance, IndicatorType = _type, LifeSpan = lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }

    /// <summary>
    /// Overrides everything except the anchor height, which stays serialized.
    /// </summary>
    public void ShowSoundIndicator(IndicatorType type, IndicatorImportance importance, float lifeSpan)
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = importance, IndicatorType = type, LifeSpan = lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }
    #endregion

    /// <summary>
    /// Carries no type or importance, so this one call covers any indicator shown for this
    /// transform.
    /// </summary>
    public void HideSoundIndicator()
    {
        _signalBus.Fire(new HideSoundIndicatorEvent()
        {
            Transform = transform
        });
    }
    
    #region Test methods
    /// <summary>
    /// Builds the same event as the parameterless ShowSoundIndicator.
    /// </summary>
    void FireEventOne()
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = _importance, IndicatorType = _type, LifeSpan = _lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }
    /// <summary>
    /// Forces Critical importance and ignores the serialized one; the other fields are unchanged.
    /// </summary>
    void FireEventTwo()
    {
        _signalBus.Fire(new ShowSoundIndicatorEvent()
        {
            Transform = transform, IndicatorImportance = IndicatorImportance.Critical, IndicatorType = _type, LifeSpan = _lifeSpan, IndicatorAnchorY = _IndicatorAnchorY
        });
    }
    #endregion
}

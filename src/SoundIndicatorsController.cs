/*
 * Owns all sound indicators, driven by SignalBus signals for show, hide, show/hide-all and
 * settings saved. Through its show signal it keeps one SoundIndicatorSource per Transform and
 * instantiates a SoundIndicator prefab under itself for each. Every frame it updates live sources
 * and removes expired ones. IsControllerActive mirrors the game setting and gates showing.
 * AreIndicatorsVisible is the desired visibility that each indicator is brought in line with
 * during the update. Subscriptions follow OnEnable/OnDisable, so signals are missed while the
 * component is disabled.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

[Serializable]
public class SoundIndicatorsController : MonoBehaviour
{
    public bool IsControllerActive { get; private set; }
    public bool AreIndicatorsVisible { get; private set; }

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DiContainer _diContainer;
    [Inject] private readonly GameSetting _gameSetting;
    [SerializeField] private Canvas _uiCanvas;
    [SerializeField] private SoundIndicator _soundIndicatorPrefab;
    [SerializeField] private SoundIndicatorIconsDatabase _soundIndicatorIconsDatabase;
    [SerializeField] private SoundIndicatorImagesDatabase _soundIndicatorImagesDatabase;

    private List<SoundIndicatorSource> _soundIndicatorSources = new List<SoundIndicatorSource>();

    private void Awake()
    {
    }
    
    private void Start()
    {
        // Reads the setting before ShowAllIndicators, which returns early while the controller is
        // inactive.
        ToggleEnableDisableController();
        ShowAllIndicators();
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<SaveSettingsEvent>(ToggleEnableDisableController);
        _signalBus.Subscribe<ShowSoundIndicatorEvent>(ShowIndicator);
        _signalBus.Subscribe<HideSoundIndicatorEvent>(DisableIndicatorFromEvent);
        _signalBus.Subscribe<ToggleShowHideAllSoundIndicatorsEvent>(ToggleShowHideIndicators);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<SaveSettingsEvent>(ToggleEnableDisableController);
        _signalBus.Unsubscribe<ShowSoundIndicatorEvent>(ShowIndicator);
        _signalBus.Unsubscribe<HideSoundIndicatorEvent>(DisableIndicatorFromEvent);
        _signalBus.Unsubscribe<ToggleShowHideAllSoundIndicatorsEvent>(ToggleShowHideIndicators);
    }

    private void Update()
    {
        UpdateAllIndicators();
    }

    public Sprite GetIcon(IndicatorType type)
    {
        // Find returns the first match, and ?. yields a null sprite when the type has no entry.
        return _soundIndicatorIconsDatabase.SoundIndicatorIcons.Find(x => x.Type == type)?.Icon;
    }
    
    public Sprite GetImage(IndicatorImportance importance)
    {
        return _soundIndicatorImagesDatabase.SoundIndicatorImages.Find(x => x.Importance == importance)?.Image;
    }
    
    /// <summary>
    /// Adds the source to the list of indicators and instantiates this indicator.
    /// </summary>
    public void AddSource(SoundIndicatorSource source)
    {
        // Instantiating through the DiContainer fills the indicator's [Inject] fields. Parenting
        // it under this transform is what lets DisableAllIndicators find it.
        SoundIndicator indicator = _diContainer.InstantiatePrefabForComponent<SoundIndicator>(_soundIndicatorPrefab, transform);
        indicator.InitializeSoundIndicator(source, _uiCanvas);
        source.SetIndicator(indicator);
        _soundIndicatorSources.Add(source);
        // Activation stamps the start time. Without it, ShouldIndicatorBeAlive compares against 0
        // and removes the source once Time.time exceeds its lifespan.
        source.ActivateIndicator();
    }
    
    /// <summary>
    /// Remove the source from the list of indicators.
    /// </summary>
    public void RemoveSource(SoundIndicatorSource source)
    {
        // Matches by Transform, so the removed entry is the listed one for that Transform, not
        // necessarily the object passed in.
        if (!TryGetIndicatorSourceFromList(source.Transform, out SoundIndicatorSource s))
            return;
        
        _soundIndicatorSources.Remove(s);
    }

    public void DisableAllIndicators()
    {
        // Sources are dropped without DeactivateIndicator. The indicators go only through Destroy
        // on each child, which Unity carries out at the end of the frame.
        _soundIndicatorSources.Clear();
        foreach (Transform child in transform)
            Destroy(child.gameObject);
    }

    private void HideAllIndicators()
    {
        AreIndicatorsVisible = false;

        // The flag is stored even when the list is empty, so sources added later stay hidden.
        if (_soundIndicatorSources.Count <= 0)
        {
            return;
        }
        
        foreach (SoundIndicatorSource source in _soundIndicatorSources)
        {
            source.HideIndicator();
        }
    }
    
    private void ShowAllIndicators()
    {
        // An inactive controller leaves AreIndicatorsVisible unchanged.
        if (!IsControllerActive)
        {
            return;
        }
        
        AreIndicatorsVisible = true;
        
        if (_soundIndicatorSources.Count <= 0)
        {
            return;
        }

        foreach (SoundIndicatorSource source in _soundIndicatorSources)
        {
            source.ShowIndicator();
        }
    }
    
    /// <summary>
    /// Deactivates and removes indicator from list.
    /// </summary>
    public void DisableIndicator(SoundIndicatorSource source)
    {
        if (!TryGetIndicatorSourceFromList(source.Transform, out SoundIndicatorSource s))
        {
            return;
        }

        // Destroys the indicator before dropping the entry; RemoveSource repeats the Transform
        // lookup.
        s.DeactivateIndicator();
        RemoveSource(s);
    }
    
    /// <summary>
    /// Deactivates and removes indicator from list.
    /// </summary>
    public void DisableIndicator(Transform sourceTransform)
    {
        if (!TryGetIndicatorSourceFromList(sourceTransform, out SoundIndicatorSource s))
        {
            return;
        }
        
        s.DeactivateIndicator();
        RemoveSource(s);
    }

    private bool TryGetIndicatorSourceFromList(Transform source, out SoundIndicatorSource outSource)
    { 
        outSource = _soundIndicatorSources.Find(x => x.Transform == source);
        return outSource != null;
    }
    
    private void ShowIndicator(ShowSoundIndicatorEvent eventData)
    {
        SoundIndicatorSource source = new SoundIndicatorSource(eventData);
        // Indicator is already active
        // Let's check which one is more important. If incoming one has the same importance, the existing one gets refreshed 
        // If it is more important, the existing one gets disabled and a new one is added.
        if (TryGetIndicatorSourceFromList(source.Transform, out SoundIndicatorSource s))
        {
            CompareAndHandleSourcesByImportance(source, s);
        }
        // No active indicator -- add one
        else
        {
            AddSource(source);
        }
    }

    private void CompareAndHandleSourcesByImportance(SoundIndicatorSource newSource, SoundIndicatorSource oldSource)
    {
        // Enum values are compared. A less important incoming source is discarded with no effect.
        // An equal one is also discarded after restarting the existing source's own LifeSpan.
        if (newSource.Importance >= oldSource.Importance)
        {
            if (newSource.Importance == oldSource.Importance)
            {
                oldSource.RefreshIndicator();
            }
            else
            {
                DisableIndicator(oldSource);
                AddSource(newSource);
            }
        }
    }
    
    private void DisableIndicatorFromEvent(HideSoundIndicatorEvent eventData)
    {
        DisableIndicator(eventData.Transform);
    }

    private void ToggleShowHideIndicators(ToggleShowHideAllSoundIndicatorsEvent eventData)
    {
        // Show/hide-all signals are ignored while the setting is off, so AreIndicatorsVisible
        // keeps its last value.
        if (!IsControllerActive)
        {
            return;
        }
        if (eventData.AreIndicatorsVisible)
        {
            ShowAllIndicators();
        }
        else
        {
            HideAllIndicators();
        }
    }

    private void ToggleEnableDisableController()
    {
        // Only stores the flag; indicators already on screen are neither hidden nor removed here.
        IsControllerActive = _gameSetting.CurrentSetting.SoundIndicators;
    }

    private void UpdateAllIndicators()
    {
        if (_soundIndicatorSources.Count <= 0)
        {
            return;
        }
        
        // Iterates backwards because DisableIndicator removes entries during the loop, and a
        // forward loop would skip the element after each removal.
        for (int i = _soundIndicatorSources.Count - 1; i >= 0; i--)
        {
            SoundIndicatorSource source = _soundIndicatorSources[i];
            if (source == null)
            {
                continue;
            }
            // A source activated at 4 s with LifeSpan 2 is updated every frame until 6 s, then
            // destroyed and removed.
            if (source.ShouldIndicatorBeAlive())
            {
                source.UpdateIndicator();
                CheckIndicatorVisibility(source);
            }
            else
            {
                DisableIndicator(source);
            }
        }
    }
    
    private void CheckIndicatorVisibility(SoundIndicatorSource source)
    {
        // If this Indicator is not visible while the other ones are, then make it visible
        if (AreIndicatorsVisible && !source.IsIndicatorVisible)
        {
            source.ShowIndicator();
        }
        
        // If this Indicator is visible while others are not, then hide it
        if (!AreIndicatorsVisible && source.IsIndicatorVisible)
        {
            source.HideIndicator();
        }
    }
}

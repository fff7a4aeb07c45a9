/*
 * Runs the build mode toggles for furnished buildings and demolishing. Each toggle change is
 * forwarded as a SignalBus event, and demolishing also switches the animator state. Dragging a
 * placeable temporarily disables both toggles, and a lock event can take the furnished toggle out
 * of use and swap its label. The lock flag is written into save data on SaveGameEvent and restored
 * on FirstLoadGameEvent.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ToggleBuildModeStateButtons : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private ToggleGroup _toggleGroup;
    [SerializeField] private Toggle _furnishedBuildingsToggle;
    [SerializeField] private Toggle _demolishToggle;
    [SerializeField] private Localize _furnishedBuildingsLocalize;
    
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly SaveLoadGameManager _saveLoadManager = null;
    
    private bool _furnishedLocked;

    private void OnEnable()
    {
        _furnishedBuildingsToggle.onValueChanged.AddListener( (bool enable) => {
            SetFurnishedBuildings(enable);
        });
        
        _demolishToggle.onValueChanged.AddListener((bool enable) => {
            SetDemolishState(enable);
        });
        _signalBus.Subscribe<BuildModeChangedEvent>(OnBuildModeChanged);
        _signalBus.Subscribe<ToggleLockFurnishedBuildingsEvent>(ToggleLockFurnished);
        // Both handlers receive every PlaceableDragEvent, and each ignores the drag phase it does
        // not handle.
        _signalBus.Subscribe<PlaceableDragEvent>(OnStartDrag);
        _signalBus.Subscribe<PlaceableDragEvent>(OnEndDrag);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<FirstLoadGameEvent>(Load);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuildModeChangedEvent>(OnBuildModeChanged);
        _signalBus.Unsubscribe<ToggleLockFurnishedBuildingsEvent>(ToggleLockFurnished);
        _signalBus.Unsubscribe<PlaceableDragEvent>(OnStartDrag);
        _signalBus.Unsubscribe<PlaceableDragEvent>(OnEndDrag);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
    }

    private void OnStartDrag(PlaceableDragEvent myEvent)
    {
        if(myEvent.IsBeingDragged == false)
            return;
        
        // If demolish was on, switching it off fires the toggle's onValueChanged, which sends
        // Demolishing = false and plays "Show Normal" before both toggles are made
        // non-interactive.
        _demolishToggle.isOn = false;
        _furnishedBuildingsToggle.interactable = false;
        _demolishToggle.interactable = false;
    }
    
    private void OnEndDrag(PlaceableDragEvent myEvent)
    {
        if(myEvent.IsBeingDragged)
            return;
        
        // The furnished toggle becomes interactive again only when no lock is active, so the end
        // of a drag cannot undo a lock.
        _furnishedBuildingsToggle.interactable = !_furnishedLocked;
        _demolishToggle.interactable = true;
    }

    public void SetDemolishState(bool set)
    {
        _signalBus.Fire(new ToggleDemolishingEvent()
        {
            Demolishing = set
        });
        
        if(set)
            _animator.Play("Show Demolishing");
        else
            _animator.Play("Show Normal");
    }

    public void SetFurnishedBuildings(bool enable)
    {
        _signalBus.Fire(new ToggleFurnishedBuildingsEvent()
        {
            Enable = enable
        });
    }

    private void SetState(BuildModeState state)
    {
        if (_signalBus != null)
        {
            _signalBus.Fire(new BuildModeChangedEvent()
            {
                Mode = state
            });
        }
    }

    private void OnBuildModeChanged(BuildModeChangedEvent buildModeChangedEvent)
    {
        
    }

    private void ToggleLockFurnished(ToggleLockFurnishedBuildingsEvent myEvent)
    {
        ToggleLockFurnished(myEvent.Lock);
    }

    private void ToggleLockFurnished(bool block)
    {
        _furnishedLocked = block;
        // Locking removes the furnished toggle from the toggle group and blocks interaction, and
        // unlocking puts it back into the group.
        _furnishedBuildingsToggle.group = block ? null : _toggleGroup;
        _furnishedBuildingsToggle.interactable = !block;
        // The label's localization term switches between the locked and normal descriptions.
        _furnishedBuildingsLocalize.SetTerm(block ? TranslationKeys.FurnishedBuildingsDescriptionLocked : TranslationKeys.FurnishedBuildingsDescription);
    }

    private void Save()
    {
        // Only the lock flag is stored; the toggles' on/off values are not saved here.
        _saveLoadManager.SaveData.FurnishedBuildingToggleLock = _furnishedLocked;
    }

    private void Load()
    {
        // Loading goes through ToggleLockFurnished, so the group, interactivity and label all
        // match the restored flag.
        ToggleLockFurnished(_saveLoadManager.SaveData.FurnishedBuildingToggleLock);
    }
}

/*
 * Drives the build-mode category panels and tracks which modules are locked. SignalBus handlers
 * subscribed in OnEnable do the work: entering Buildings mode opens the main category after a
 * short delay, category signals switch panels, toggle signals add or remove module IDs, and save
 * and first-load signals copy the locked list to and from the save data. SwitchTo keeps a current
 * and previous category, shows the chosen child CategoryObject while hiding the others, then a
 * coroutine resizes the shared content area one frame later to fit that category's active
 * children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class BuildModeCategoryManager : MonoBehaviour
{
    /// <summary>
    /// LockModuleOfID adds an ID only when absent and removes it only when present; Save writes the
    /// list out as ints and Load appends saved IDs to it.
    /// </summary>
    public List<ItemID> LockedModulesList { get; private set; } = new();
    /// <summary>
    /// Set by ToggleMissionHint to the ID whose buy button should be highlighted, or
    /// ItemID.UNASSIGNED when highlighting is off.
    /// </summary>
    public ItemID ToggledHighlightBuyButton;
    
    /// <summary>
    /// Top-level categories; AbleToBackToMainCategory checks membership here to decide whether a
    /// back step is allowed.
    /// </summary>
    [SerializeField] private List<CategoryObject> _mainCategories = new();
    [SerializeField] private Animator _backButton;
    [SerializeField] private CategoryObject _mainCategory;
    [SerializeField] private RectTransform _mainContent;
    /// <summary>
    /// Width of one panel and the gap after it, used by LateContentSizeRefresh to size
    /// _mainContent.
    /// </summary>
    [SerializeField] private float _onePanelWidth = 145f;
    [SerializeField] private float _paddingSize = 15f;

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;

    private string _show = "Show";
    private string _hide = "Hide";
    
    /// <summary>
    /// SwitchTo moves the current category here before replacing it, which is what a null SwitchTo
    /// returns to.
    /// </summary>
    private CategoryObject _previousCategory;
    private CategoryObject _currCategory;
    private CategoryObject[] _categoryObjects;

    private void Start()
    {
        // Called without includeInactive, so only active CategoryObjects under this object are
        // collected.
        _categoryObjects = GetComponentsInChildren<CategoryObject>();
    }

    private void OnEnable()
    {
        // Each subscription here is matched by an Unsubscribe in OnDisable, so a disabled manager
        // receives no signals.
        _signalBus.Subscribe<BuildModeChangedEvent>(BuildModeChanged);
        _signalBus.Subscribe<BuildModeCategoryChangedEvent>(SwitchToCategory);
        _signalBus.Subscribe<ToggleModulesEvent>(LockModuleOfID);
        _signalBus.Subscribe<ToggleHighlightBuyButtonEvent>(ToggleMissionHint);

        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<FirstLoadGameEvent>(Load);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuildModeChangedEvent>(BuildModeChanged);
        _signalBus.Unsubscribe<BuildModeCategoryChangedEvent>(SwitchToCategory);
        _signalBus.Unsubscribe<ToggleModulesEvent>(LockModuleOfID);
        _signalBus.Unsubscribe<ToggleHighlightBuyButtonEvent>(ToggleMissionHint);
        
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
    }

    private void BuildModeChanged(BuildModeChangedEvent myEvent)
    {
        if (myEvent.Mode == BuildModeState.Buildings)
        {
            // EnableCategory is invoked by name after 0.1 seconds of scaled time.
            Invoke("EnableCategory", 0.1f);
        }
    }

    private void LockModuleOfID(ToggleModulesEvent lockUnlockEvent)
    {
        // A duplicate lock request and an unlock of an ID not in the list both return without
        // change.
        if (lockUnlockEvent.Lock == true)
        {
            if (LockedModulesList.Contains(lockUnlockEvent.ID)) return;

            LockedModulesList.Add(lockUnlockEvent.ID);
        }
        else
        {
            if (LockedModulesList.Contains(lockUnlockEvent.ID) == false) return;

            LockedModulesList.Remove(lockUnlockEvent.ID);
        }
    }

    public void SwitchToCategory(BuildModeCategoryChangedEvent myEvent)
    {
        SwitchTo(myEvent.Category);
    }
    
    private void EnableCategory()
    {
        SwitchTo(_mainCategory);
    }

    public void SwitchTo(CategoryObject category = null)
    {
        // A null category means go back: this is only allowed when the previous category is a main
        // one and the current one is not, and the previous category becomes the target.
        if(category == null)
        {
            if (AbleToBackToMainCategory() == false) return;

            category = _previousCategory;
        }
        
        // After a back step, previous is the sub-category just left and current is a main one, so
        // AbleToBackToMainCategory returns false.
        _previousCategory = _currCategory;
        _currCategory = category;
        
        for(int i = 0; i < _categoryObjects.Length; i++)
        {
            CategoryObject iTarget = _categoryObjects[i];
            // Only the matching category is shown with its button made non-interactable; every
            // other one is hidden and made interactable again.
            if (iTarget.CompareCategory(category) == false)
            {
                iTarget.SetInteractivenes(true);
                iTarget.Hide();
            }
            else
            {
                iTarget.SetInteractivenes(false);
                iTarget.Show();
                StartCoroutine(LateContentSizeRefresh(iTarget));
            }
        }

        // The back button's Enabled parameter reflects whether a back step is possible after this
        // switch.
        _backButton.SetBool("Enabled", AbleToBackToMainCategory());
    }

    private IEnumerator LateContentSizeRefresh(CategoryObject categoryObject)
    {
        // Waits one frame before measuring the category's children.
        yield return null;
        
        // Each active child takes one panel width plus padding, with one extra padding at the end;
        // with the defaults and 3 active children the width is 3 * (145 + 15) + 15 = 495.
        var newWidth = CountActiveChildren(categoryObject.Content) * (_onePanelWidth + _paddingSize) + _paddingSize;
        _mainContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
    }

    private static int CountActiveChildren(Transform transform)
    {
        var childAmount = 0;
        foreach (Transform childTransfrom in transform)
        {
            // activeSelf counts a child that is switched on itself, even if an ancestor is
            // inactive.
            if (childTransfrom.gameObject.activeSelf == true) childAmount++;
        }

        return childAmount;
    }
    
    private void ToggleMissionHint(ToggleHighlightBuyButtonEvent myEvent)
    {
        // Turning the highlight off clears it whatever ID the event carries.
        ToggledHighlightBuyButton = myEvent.EnableHighlight ? myEvent.ID : ItemID.UNASSIGNED;
    }

    private bool AbleToBackToMainCategory()
    {
        // Example: previous in the main list and current not in it gives true; if current is also
        // a main category, false.
        if (_mainCategories.Contains(_previousCategory) == false) return false;
        if (_mainCategories.Contains(_currCategory) == true) return false;

        return true;
    }

    private void Save()
    {
        var listLenght = LockedModulesList.Count;
        int[] save = new int[listLenght];

        for (var i = 0; i < listLenght; i++)
        {
            save[i] = (int)LockedModulesList[i];
        }

        // Replaces whatever ModulesLocked array the save data held with a fresh copy of the list.
        _saveLoadGameManager.SaveData.ModulesLocked = save;
    }
    
    private void Load()
    {
        // Returns with nothing restored when the save holds no array; otherwise saved IDs are
        // added to whatever the list already holds.
        if (_saveLoadGameManager.SaveData.ModulesLocked == null) return;

        foreach (int moduleLocked in _saveLoadGameManager.SaveData.ModulesLocked)
        {
            LockedModulesList.Add((ItemID)moduleLocked);
        }
    }
}

/*
 * Grants a Steam achievement once the player has bought at least one item from each of six
 * categories. Every purchase seen through a PassActionEvent sets a category flag on a progress
 * object. Each event then checks all six flags. On a save event the progress object is written to
 * the save data, and on the first load event it is replaced from there.
 */
using System;
using Zenject;
using UnityEngine;

public class ShopaholicAchievement : MonoBehaviour
{
    [SerializeField] private string _achievementName = "Shopaholic";

    private ShopaholicAchievementSave _save = new ShopaholicAchievementSave();

    [Inject]
    private readonly SaveLoadGameManager _saveLoadGameManager;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(Bought);
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<FirstLoadGameEvent>(Load);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(Bought);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
    }

    /// <summary>
    /// Events that are not Buy actions are ignored. Item types missing from the switch set no flag
    /// but still reach the check below.
    /// </summary>
    private void Bought(PassActionEvent myEvent)
    {
        if (myEvent.Action != PlayerAction.Buy)
        {
            return;
        }

        switch (myEvent.ItemType)
        {
            case ItemType.Other:
                _save.Other = true;
                break;
            // Accessories count toward the Other flag, so either kind of purchase fills it.
            case ItemType.Accessorie:
                _save.Other = true;
                break;
            case ItemType.Medical:
                _save.Medicine = true;
                break;
            case ItemType.Toy:
                _save.Toys = true;
                break;
            case ItemType.Food:
                _save.Food = true;
                break;
            case ItemType.Higiene:
                _save.Higiene = true;
                break;
            case ItemType.Decoration:
                _save.Decorations = true;
                break;

        }
        // All six flags must be true. For example, with five already set, buying a Decoration item
        // makes the achievement call, and every later purchase makes it again.
        if (_save.Food == false)
        {
            return;
        }
        if (_save.Medicine == false)
        {
            return;
        }
        if (_save.Other == false)
        {
            return;
        }
        if (_save.Toys == false)
        {
            return;
        }
        if (_save.Higiene == false)
        {
            return;
        }
        if (_save.Decorations == false)
        {
            return;
        }
        _steamCommunicator.SetAchievement(_achievementName);
    }

    private void Save()
    {
        _saveLoadGameManager.SaveData.ShopaholicSave = _save ;
    }

    private void Load()
    {
        // Replaces the whole progress object with the saved one, or starts fresh if none was saved.
        _save = _saveLoadGameManager.SaveData.ShopaholicSave ?? new ShopaholicAchievementSave();
    }
}

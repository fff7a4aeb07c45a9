/*
 * Runs the end of the prologue when PrologueFinishedEvent arrives during the prologue. It fires
 * events that announce completion, clear and lock animal intake, and lock the whole shop, humans,
 * funds, modules and missions. It also enables throwing out and reports the PrologueFinished
 * action. It then unhides the inspector-listed shop items and unlocks the listed modules. The
 * component stays enabled only in the prologue.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class Prologue : MonoBehaviour
{
    [Inject] private readonly GameplaySettings _gameplaySetting;
    [Inject] private readonly SignalBus _signalBus;

    [SerializeField] private List<ItemID> _itemsToShowInShop = new List<ItemID>();
    [SerializeField] private List<ItemID> _modulesToShowInBuildMode = new List<ItemID>();
    
    private void Awake()
    {
        // In the full game the component is disabled here, so it stays unsubscribed.
        enabled = _gameplaySetting.IsPrologue;
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<PrologueFinishedEvent>(PrologueFinished);
    }

    private void OnDisable()
    {
        // TryUnsubscribe tolerates the case where no subscription was made.
        _signalBus.TryUnsubscribe<PrologueFinishedEvent>(PrologueFinished);
    }

    private void PrologueFinished()
    {
        if (!_gameplaySetting.IsPrologue)
        {
            return;
        }

        _signalBus.Fire<MissionNotificationEvent>(new MissionNotificationEvent(TranslationKeys.AllTasksCompleted));
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten));
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent(){ID = ItemID.LOCK_EVERYTHING});
        _signalBus.Fire(new ToggleHumansEvent(){Lock = true});
        _signalBus.Fire(new ToggleLockFundsProcessEvent(){Lock = true});
        _signalBus.Fire(new ToggleThrowingOutEvent(){Enable = true});
        _signalBus.Fire(new ToggleModulesEvent(){Lock = true, ID = ItemID.LOCK_EVERYTHING});
        _signalBus.Fire(new ToggleMissionsEvent(){Pause = true});
        _signalBus.Fire(new PassActionEvent(){Action = PlayerAction.PrologueFinished});
        
        // Unlocking runs after the blanket LOCK_EVERYTHING events, so the listed items and modules
        // end up shown.
        UnlockItemsForPrologue();
        UnlockModulesForPrologue();
    }

    private void UnlockItemsForPrologue()
    {
        foreach (ItemID itemToShow in _itemsToShowInShop)
        {
            _signalBus.Fire(new ShowHideItemsByIDInShopEvent(){ID = itemToShow, Show = true});    
        }
    }
    private void UnlockModulesForPrologue()
    {
        foreach (ItemID moduleToShow in _modulesToShowInBuildMode)
        {
            // Modules are unlocked through the same module toggle event that locked them.
            _signalBus.Fire(new ToggleModulesEvent(){Lock = false, ID = moduleToShow});    
        }
    }
}

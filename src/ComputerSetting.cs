/*
 * Keeps the computer's lock flags for email answers, email deletion and putting animals up for
 * adoption, plus a shop filter list of per-item lock states. Each setting changes only through
 * SignalBus events handled while the component is enabled, and other code reads the public fields
 * and GetFilteredItem. On SaveGameEvent the flags and filter are written into the save manager's
 * SaveData, and on FirstLoadGameEvent they are read back, with the filter stored as two parallel
 * int arrays of item IDs and lock states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ComputerSetting : MonoBehaviour
{
    public bool EmailAnswerLocked;
    public bool BlockedDeletingEmails;
    public bool BlockPuttingToAdopt;

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;

    /// <summary>
    /// An empty list means no filtering. A LOCK_EVERYTHING entry locks every item that has no entry
    /// of its own, and per-item entries hold Lock or ForceToUnlock.
    /// </summary>
    public List<FilteredItem> Filter = new List<FilteredItem>();

    private void OnEnable()
    {
        _signalBus.Subscribe<ShowHideItemsByIDInShopEvent>(SetShopFilter);
        _signalBus.Subscribe<ToggleLockEmailAnswersEvent>(LockEmailAnswer);
        _signalBus.Subscribe<ToggleLockEmailDeleteEvent>(BlockingDeleteEmails);
        _signalBus.Subscribe<ToggleLockPuttingToAdoptEvent>(BlockingPuttingToAdopt);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
        _signalBus.Subscribe<FirstLoadGameEvent>(LoadGame);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<ShowHideItemsByIDInShopEvent>(SetShopFilter);
        _signalBus.Unsubscribe<ToggleLockEmailAnswersEvent>(LockEmailAnswer);
        _signalBus.Unsubscribe<ToggleLockEmailDeleteEvent>(BlockingDeleteEmails);
        _signalBus.Unsubscribe<ToggleLockPuttingToAdoptEvent>(BlockingPuttingToAdopt);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(LoadGame);
    }
    /// <summary>
    /// Writes the filter as two arrays kept in the same order, so index i of each describes one
    /// entry; a filter of (A, Lock) and (B, ForceToUnlock) gives the int values of A, B in one
    /// array and of Lock, ForceToUnlock in the other.
    /// </summary>
    private void SaveGame()
    {
        List<int> shopFilterIDsAsInt = new List<int>();
        List<int> shopFilterLcokStatesAsInt = new List<int>();

        for (int i = 0; i < Filter.Count; i++)
        {
            shopFilterIDsAsInt.Add((int)Filter[i].ID);
            shopFilterLcokStatesAsInt.Add((int)Filter[i].LockState);
        }

        _saveLoadGameManager.SaveData.ShopFilter.Indexs = shopFilterIDsAsInt.ToArray();
        _saveLoadGameManager.SaveData.ShopFilter.LockStates = shopFilterLcokStatesAsInt.ToArray();
        _saveLoadGameManager.SaveData.ComputerSettings.BlockedDeletingEmails = BlockedDeletingEmails;
        _saveLoadGameManager.SaveData.ComputerSettings.EmailAnswerLocked = EmailAnswerLocked;
        _saveLoadGameManager.SaveData.ComputerSettings.BlockPuttingToAdopt = BlockPuttingToAdopt;
    }
    /// <summary>
    /// Clears the filter first so loaded entries don't pile onto ones already present, and restores
    /// the three flags before the early return so a save with no filter still brings them back.
    /// </summary>
    private void LoadGame()
    {
        Filter.Clear();

        BlockedDeletingEmails = _saveLoadGameManager.SaveData.ComputerSettings.BlockedDeletingEmails;
        EmailAnswerLocked = _saveLoadGameManager.SaveData.ComputerSettings.EmailAnswerLocked;
        BlockPuttingToAdopt = _saveLoadGameManager.SaveData.ComputerSettings.BlockPuttingToAdopt;

        ShopFilter save = _saveLoadGameManager.SaveData.ShopFilter;

        if (save.Indexs == null || save.Indexs.Length == 0)
        {
            return;
        }

        for (int i = 0; i < save.Indexs.Length; i++)
        {
            // Rebuilds each entry from the same index in both arrays, casting the ints back to
            // ItemID and LockState.
            Filter.Add(new FilteredItem((ItemID)save.Indexs[i], (LockState)save.LockStates[i]));
        }
    }
    private void SetShopFilter(ShowHideItemsByIDInShopEvent myEvent)
    {
        // UNASSIGNED carries no request and leaves the filter untouched.
        if (myEvent.ID == ItemID.UNASSIGNED)
        {
            return;
        }

        if (myEvent.ID == ItemID.UNLOCK_EVERYTHING)
        {
            Filter.Clear();
            return;
        }
        // Replaces the whole filter with the single LOCK_EVERYTHING marker; the shop checks only
        // that it is present, not its lock state.
        if(myEvent.ID == ItemID.LOCK_EVERYTHING)
        {
            Filter.Clear();
            Filter.Add(new FilteredItem(ItemID.LOCK_EVERYTHING, LockState.None));
            return;
        }

        FilteredItem item;

        // Showing sets ForceToUnlock and hiding sets Lock; an existing entry for the ID is changed
        // in place, so this path keeps at most one entry per ID.
        if (myEvent.Show)
        {
            item = GetFilteredItem(myEvent.ID);

            if (item == null)
            {
                Filter.Add(new FilteredItem(myEvent.ID, LockState.ForceToUnlock));
            }
            else
            {
                item.LockState = LockState.ForceToUnlock;
            }
        }
        else
        {
            item = GetFilteredItem(myEvent.ID);

            if (item == null)
            {
                Filter.Add(new FilteredItem(myEvent.ID, LockState.Lock));
            }
            else
            {
                item.LockState = LockState.Lock;
            }
        }
    }
    public FilteredItem GetFilteredItem(ItemID id)
    {
        return Filter.Find(item => item.ID == id);
    }
    private void LockEmailAnswer(ToggleLockEmailAnswersEvent myEvent)
    {
        EmailAnswerLocked = myEvent.Toggle;
    }
    private void BlockingDeleteEmails(ToggleLockEmailDeleteEvent myEvent)
    {
        BlockedDeletingEmails = myEvent.Lock;
    }
    private void BlockingPuttingToAdopt(ToggleLockPuttingToAdoptEvent myEvent)
    {
        BlockPuttingToAdopt = myEvent.Lock;
    }
}

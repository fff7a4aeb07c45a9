/*
 * Keeps a list of bought expand-ticket ids per shelter, adding to it on BuyExpandTicketEvent,
 * writing it into save data on SaveGameEvent and reading it back on LoadingCompletedEvent.
 * Injection gives each ShelterName value an empty list first, so lookups for those values find a
 * list. Saving writes an array of arrays indexed by shelter value, and loading falls back to the
 * older flat BoughtTickets field when the newer one is null or empty.
 */
using Game.EventBusSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class ExpandTicketsDatabase : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;

    private Dictionary<ShelterName, List<int>> _boughtExpandTicketsIDs = new ();

    [Inject]
    private void Initialize()
    {
        // Casting the index to ShelterName covers each enum value only when the values run 0
        // through count-1.
        for (int i = 0; i < Enum.GetNames(typeof(ShelterName)).Length; i++)
        {
            _boughtExpandTicketsIDs.Add((ShelterName)i, new List<int>());
        }
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<BuyExpandTicketEvent>(TicketBought);
        _signalBus.Subscribe<LoadingCompletedEvent>(Load);
        _signalBus.Subscribe<SaveGameEvent>(Save);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuyExpandTicketEvent>(TicketBought);
        _signalBus.Unsubscribe<LoadingCompletedEvent>(Load);
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
    }

    public List<int> GetBoughtTicketIDs(ShelterName shelterName)
    {
        return _boughtExpandTicketsIDs[shelterName];
    }

    public int AmountOfBoughtTickets(ShelterName shelterName)
    {
        return _boughtExpandTicketsIDs[shelterName].Count;
    }

    private void TicketBought(BuyExpandTicketEvent myEvent)
    {
        // A repeated purchase of the same id is ignored, so each id appears once.
        if(_boughtExpandTicketsIDs[myEvent.ShelterName].Contains(myEvent.TicketID))
        {
            return;
        }
        _boughtExpandTicketsIDs[myEvent.ShelterName].Add(myEvent.TicketID);
    }

    private void Save()
    {
        List<int[]> boughtTicketsIDs = new List<int[]>();
        for (int i = 0; i < _boughtExpandTicketsIDs.Count; i++)
        {
            // The array position equals the enum value: slot 0 holds the ids of shelter 0.
            boughtTicketsIDs.Add(_boughtExpandTicketsIDs[(ShelterName)i].ToArray());
        }

        _saveLoadGameManager.SaveData.BoughtTicketsNew = boughtTicketsIDs.ToArray();
    }

    private void Load()
    {
        if(_saveLoadGameManager.SaveData.BoughtTicketsNew == null || _saveLoadGameManager.SaveData.BoughtTicketsNew.Length == 0)
        {
            // The older format stores one flat list, which goes to Main only; other shelters keep
            // their current lists.
            _boughtExpandTicketsIDs[ShelterName.Main] = _saveLoadGameManager.SaveData.BoughtTickets.ToList();
            return;
        }

        for (int i = 0; i < _saveLoadGameManager.SaveData.BoughtTicketsNew.Length; i++)
        {
            // Shelters past the saved array's length keep their current lists.
            _boughtExpandTicketsIDs[(ShelterName)i] = _saveLoadGameManager.SaveData.BoughtTicketsNew[i].ToList();
        }
    }
}

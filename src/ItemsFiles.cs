/*
 * Serializable item database with two indexes. _itemsIds, rebuilt by Initialize, mirrors
 * _itemsPrefabs position for position, and _items maps each item type to its list of Item entries.
 * Lookups call Initialize lazily when their index is empty, so callers need no setup call.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.Serialization;
using System;

[System.Serializable]
public class ItemsFiles
{
    /// <summary>
    /// Order matters: GetPrefab finds a prefab by the position of its ID in _itemsIds.
    /// </summary>
    [SerializeField] private List<GameObject> _itemsPrefabs = new List<GameObject>();

    [SerializeField] List<Item> _medicines = new List<Item>();
    [SerializeField] List<Item> _food = new List<Item>();
    [SerializeField] List<Item> _accessories = new List<Item>();
    [SerializeField] List<Item> _cleaning = new List<Item>();
    [SerializeField] List<Item> _toys = new List<Item>();
    [SerializeField] List<Item> _higiene = new List<Item>();
    [SerializeField] List<Item> _decorations = new List<Item>();
    [SerializeField] List<Item> _modules = new List<Item>();
    [SerializeField] List<Item> _other = new List<Item>();
    [SerializeField] List<Item> _pictureFrames = new List<Item>();

    [SerializeField] private List<Item> _horses = new List<Item>();

    [SerializeField] private GameObject _smallDronePrefab;
    [SerializeField] private GameObject _bigDronePrefab;

    public GameObject SmallDronePrefab => _smallDronePrefab;
    public GameObject BigDronePrefab => _bigDronePrefab;

    /// <summary>
    /// Holds references to the serialized lists rather than copies, so changes to a list show
    /// through the dictionary.
    /// </summary>
    private Dictionary<ItemType, List<Item>> _items = new Dictionary<ItemType, List<Item>>();
    private List<ItemID> _itemsIds = new List<ItemID>();

    public List<GameObject> ItemsPrefabs { get { return _itemsPrefabs; } }
    public List<ItemID> ItemsIDs { get { return _itemsIds; } }

    public void Initialize()
    {

        // Clearing first lets Initialize run again without Dictionary.Add throwing on keys that
        // are already present.
        _itemsIds.Clear();
        _items.Clear();
        foreach (GameObject item in _itemsPrefabs)
        {
            // A prefab without ItemInfo gets a placeholder ID so later IDs keep their prefab
            // index in GetPrefab.
            if (item.GetComponent<ItemInfo>() == null) { Debug.LogError(item.gameObject.name + " need iteminfo"); _itemsIds.Add(default(ItemID)); continue; }
            // Contains is true only when the ID list is not empty, so this GetPrefab call does not
            // re-enter Initialize; the duplicate is reported but still added, and GetPrefab keeps
            // returning the first prefab with that ID.
            if (_itemsIds.Contains(item.GetComponent<ItemInfo>().ID) && GetPrefab(item.GetComponent<ItemInfo>().ID) != null)
            {
                Debug.LogException(new System.Exception(string.Format("<b>{0}</b> tries to add already existing ID: <b>{1}</b> to the item database that was already added by <b>{2}</b>.", item.GetComponent<ItemInfo>().name, item.GetComponent<ItemInfo>().ID, GetPrefab(item.GetComponent<ItemInfo>().ID).name)));
            }
            _itemsIds.Add(item.GetComponent<ItemInfo>().ID);
        }


        _items.Add(ItemType.Medical, _medicines);
        _items.Add(ItemType.Food, _food);
        _items.Add(ItemType.Other, _other);
        _items.Add(ItemType.Accessorie, _accessories);
        _items.Add(ItemType.Toy, _toys);
        _items.Add(ItemType.Higiene, _higiene);
        _items.Add(ItemType.Decoration, _decorations);
        _items.Add(ItemType.CleaningTool, _cleaning);
        _items.Add(ItemType.Module, _modules);
        _items.Add(ItemType.PictureFrame, _pictureFrames);
    }

    public Item GetItem(ItemID id)
    {
        if (_itemsIds.Count == 0) { Initialize(); }

        // Linear search over every registered type list; returns the first entry with a matching
        // ID, or null.
        foreach (ItemType type in _items.Keys)
        {
            foreach (Item item in _items[type])
            {
                if (item.Id == id) { return item; }
            }
        }

        return null;
    }

    public GameObject GetPrefab(ItemID id)
    {
        if (_itemsIds.Count == 0) { Initialize(); }

        for (int i = 0; i < ItemsIDs.Count; i++)
        {
            // Relies on the parallel lists, where the ID at i belongs to the prefab at i; the
            // ItemInfo check skips placeholder IDs.
            if (_itemsIds[i] == id && _itemsPrefabs[i].GetComponent<ItemInfo>() != null) { return _itemsPrefabs[i]; }
        }

        Debug.LogError(string.Format("Can't find {0} in item database", id));
        return null;
    }

    public List<Item> GetListOfAllItemsOfType(ItemType type)
    {
        if (_items.Count == 0) { Initialize(); }

        // None yields null; a type that is not one of the ten registered above makes the
        // dictionary indexer throw KeyNotFoundException.
        if (type == ItemType.None) { return null; }

        return _items[type];
    }
}

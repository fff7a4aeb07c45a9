/*
 * Records placed buildings as item ID, string key and transform, and forgets one by its key.
 * LoadGame destroys every recorded building object and empties the record.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class BuildingDatabase : IInitializable, System.IDisposable
{
    private class BuildingEntry
    {
        public ItemID ItemID;
        public string Key;
        public Transform Transform;
    }
    
    private List<BuildingEntry> _buildings = new List<BuildingEntry>();
    
    public void Add(ItemID itemID, string key, Transform transform)
    {
        _buildings.Add(new BuildingEntry
        {
            ItemID = itemID,
            Key = key,
            Transform = transform
        });
    }

    public void Initialize()
    {
    }

    public void Dispose()
    {
    }
    
    public void Remove(string key)
    {
        // SingleOrDefault throws when two entries share a key. A missing key leaves the list
        // unchanged.
        var building = _buildings.Where(r => r.Key == key).SingleOrDefault();

        if (building == null) return;
        
        _buildings.Remove(building);
    }
    
    private void LoadGame()
    {
        for (var i = 0; i < _buildings.Count; i++)
        {
            // Destroys each building's GameObject before the entries are cleared.
            Object.Destroy(_buildings[i].Transform.gameObject);
        }
        
        _buildings.Clear();
    }
}

/*
 * Keeps a per-type registry of the items in the scene, fed by AddItem and RemoveItem, and uses it
 * both to persist items and to answer nearest-item queries for animal AI. On a save event, each
 * registered item that can be saved becomes an ItemOnSceneSaveInfo record with its ID, DLC,
 * position, rotation and the values its ItemInfo reports. On a load event, current items are
 * destroyed unless flagged to survive, and each permitted record is re-instantiated from its
 * prefab through the Zenject container and given its stored values. The queries filter entries by
 * type, ID, location and usability, then pick the nearest one whose NavMesh path is not partial.
 */
using Obi;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class ItemsOnSceneDataBase : MonoBehaviour
{
    [Inject] private readonly SaveLoadGameManager _saveLoadManager;
    [Inject] private readonly ItemsFiles _itemsDatabase;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DiContainer _container;
    [Inject] private readonly PlayerHandle _playerHandle;
    [Inject] private readonly Equipment _equipment;
    [Inject] private readonly DLCManager _dlcManager;
    [Inject] private readonly ExpandSystemController _expandSystemController;

    /// <summary>
    /// Registered items grouped by ItemType. AddItem creates a type's list on its first entry and
    /// RemoveItem deletes the key once its list empties, so the queries check ContainsKey before
    /// reading a list.
    /// </summary>
    private Dictionary<ItemType, List<ItemOnScene>> _items = new Dictionary<ItemType, List<ItemOnScene>>();

    /// <summary>
    /// One registry entry as built by AddItem: the item's Transform, type, ID and DLC, the ItemInfo
    /// found on that Transform, and an optional IUsableByAnimal action that stays null when AddItem
    /// is called without one.
    /// </summary>
    class ItemOnScene
    {
        // General Info
        public ItemType Type;
        public IUsableByAnimal Action;
        public Transform Transform;

        // Item Info
        public ItemID Id;
        public DLCName DLC;
        public ItemInfo ItemInfo;

        // Data Info
        public bool Held;
    }

    /// <summary>
    /// Runs on every enable, and the two subscriptions are paired with the unsubscriptions in
    /// OnDisable.
    /// </summary>
    void OnEnable()
    {
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);

        _itemsDatabase.Initialize();
    }

    /// <summary>
    /// Removes the same two handlers OnEnable added, so a disabled instance stops reacting to save
    /// and load signals.
    /// </summary>
    void OnDisable()
    {
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
    }

    /// <summary>
    /// Rebuilds the scene's items from SaveData in three stages: signal held objects to drop,
    /// destroy registered items not marked DontDestroyOnGameLoaded, then instantiate each saved
    /// record that passes the horse-area, DLC and disabled filters. Equipment is notified only
    /// after every record has been processed.
    /// </summary>
    private void LoadGame()
    {
        _signalBus.Fire(new ForceToDropObjectEvent());
        foreach (ItemType type in _items.Keys)
        {
            if (_items[type].Count != 0)
            {
                foreach (ItemOnScene item in _items[type])
                {
                    //Checking if game loads before the items are loaded
                    if (!item.Transform)
                    {
                        // break leaves only this type's list, so the remaining entries of this
                        // type are not destroyed while other types are still processed.
                        break;
                    }
                    if (!item.ItemInfo.DontDestroyOnGameLoaded)
                    {
                        // Unity carries out Destroy at the end of the frame, so these objects
                        // still exist while the saved items below are instantiated.
                        Destroy(item.Transform.gameObject);
                    }
                }
            }
        }
        foreach(ItemOnSceneSaveInfo itemData in _saveLoadManager.SaveData.ItemsOnScene)
        {
            if(!AllowedToLoad(itemData))
            {
                continue;
            }

            // A record is skipped only when both conditions hold. For example,
            // AllowToLoadWithoutThis true loads the item whether or not the DLC is available;
            // false with an available DLC also loads it; false with an unavailable DLC skips it.
            if(!_dlcManager.GetDLC((DLCName)itemData.DLC).AllowToLoadWithoutThis && !_dlcManager.IsDLCAvailable((DLCName)itemData.DLC))
            {
                continue;
            }

            // SaveLoadInfo is the form LoadObjectValues reads; the serialized wrapper types are
            // unwrapped into plain Vector3 and Quaternion values here.
            SaveLoadInfo saveInfo = new SaveLoadInfo();
            saveInfo.Int_1 = itemData.Int_1;
            saveInfo.Int_2 = itemData.Int_2;
            saveInfo.Int_3 = itemData.Int_3;
            saveInfo.String_1 = itemData.String_1;
            saveInfo.String_2 = itemData.String_2;
            saveInfo.Vector3_1 = itemData.Vector3_1.Vector3;
            saveInfo.Quaternion_1 = itemData.Quaternion_1.Quaternion;
            saveInfo.FloatArray_1 = itemData.FloatArray_1;
            saveInfo.Disabled = itemData.Disabled;

            // A record saved as disabled is recreated only when its EQIndex is not -1; with
            // EQIndex -1 nothing is instantiated for it.
            if (saveInfo.Disabled == 1 && itemData.EQIndex == -1)
            {
                continue;
            }
            // Optional arrays stay null in saveInfo when the record has none; otherwise the
            // Vector3 and Quaternion arrays are rebuilt element by element from their wrappers and
            // the string and int arrays are copied into new arrays.
            if(itemData.Vector3Array_1 != null)
            {
                saveInfo.Vector3Array_1 = new Vector3[itemData.Vector3Array_1.Length];
                for(int i = 0; i < itemData.Vector3Array_1.Length; i++)
                {
                    saveInfo.Vector3Array_1[i] = itemData.Vector3Array_1[i].Vector3;
                }
            }
            if (itemData.QuaternionArray_1 != null)
            {
                saveInfo.QuaternionArray_1 = new Quaternion[itemData.QuaternionArray_1.Length];
                for (int i = 0; i < itemData.QuaternionArray_1.Length; i++)
                {
                    saveInfo.QuaternionArray_1[i] = itemData.QuaternionArray_1[i].Quaternion;
                }
            }
            if (itemData.StringArray_1 != null)
            {
                saveInfo.StringArray_1 = new string[itemData.StringArray_1.Length];
                Array.Copy(itemData.StringArray_1, saveInfo.StringArray_1, itemData.StringArray_1.Length);
            }
            if (itemData.StringArray_2 != null)
            {
                saveInfo.StringArray_2 = new string[itemData.StringArray_2.Length];
                Array.Copy(itemData.StringArray_2, saveInfo.StringArray_2, itemData.StringArray_2.Length);
            }
            if (itemData.IntArray_1 != null)
            {
                saveInfo.IntArray_1 = new int[itemData.IntArray_1.Length];
                Array.Copy(itemData.IntArray_1, saveInfo.IntArray_1, itemData.IntArray_1.Length);
            }
            if (itemData.IntArray_2 != null)
            {
                saveInfo.IntArray_2 = new int[itemData.IntArray_2.Length];
                Array.Copy(itemData.IntArray_2, saveInfo.IntArray_2, itemData.IntArray_2.Length);
            }

            GameObject itemPrefab = _itemsDatabase.GetPrefab((ItemID)itemData.Id);

            // A missing prefab is logged as an exception without throwing, and the loop continues
            // with the next record.
            if (itemPrefab == null)
            {
                Debug.LogException(new Exception($"There is no prefab to load for: {(ItemID)itemData.Id}"));
                continue;
            }

            // Instantiating through the DiContainer lets Zenject inject the new object's
            // dependencies; the null parent places it at the scene root at its saved position and
            // rotation.
            GameObject itemObj = _container.InstantiatePrefab(itemPrefab, itemData.Pos.Vector3, itemData.Rot.Quaternion, null);

            ItemInfo itemInfo = itemObj.GetComponent<ItemInfo>();

            itemInfo.EQIndex = itemData.EQIndex;
            itemInfo.BuildingKey = itemData.BuildingKey;

            itemInfo.LoadObjectValues(saveInfo);

            // Deactivation comes after the saved values have been loaded into the new object.
            if(saveInfo.Disabled == 1)
            {
                itemObj.SetActive(false);
            }

            // An object whose ItemInfo reports it cannot be saved is destroyed again right after
            // being created.
            if (!itemInfo.CanBeSaved)
            {
                Destroy(itemObj);
            }
        }
        // Called once after the whole loop, also when no record was loaded.
        _equipment.AllItemsLoaded();
    }

    /// <summary>
    /// In a horse save every record passes. Otherwise a record whose saved position lies inside the
    /// Horses expand area is rejected, and if that area does not exist every record passes.
    /// </summary>
    bool AllowedToLoad(ItemOnSceneSaveInfo info)
    {
        if(_saveLoadManager.SaveData.IsHorseSave)
        {
            return true;
        }
        // For Horses
        NewExpandArea horseExpandArea = _expandSystemController.GetExpandArea(ShelterName.Horses);
        if (horseExpandArea != null && horseExpandArea.IsWithinBounds(info.Pos.Vector3))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Walks every registered entry, builds one ItemOnSceneSaveInfo per saveable item and replaces
    /// SaveData.ItemsOnScene with the collected array.
    /// </summary>
    private void SaveGame()
    {
        List<ItemOnSceneSaveInfo> dataList = new List<ItemOnSceneSaveInfo>();
        foreach (ItemType type in _items.Keys)
        {
            if(_items[type].Count == 0)
            {
                continue;
            }
            foreach (ItemOnScene item in _items[type])
            {
                // The Transform of a destroyed object compares equal to null under Unity's
                // equality, so entries whose objects are gone are skipped here but stay in the
                // registry.
                if (item == null || item.Transform == null)
                {
                    continue;
                }
                ItemInfo itemInfo = item.Transform.GetComponent<ItemInfo>();

                if (!itemInfo.CanBeSaved)
                {
                    continue;
                }

                // SaveObject may return null; the record then carries only type, ID, DLC, EQIndex,
                // BuildingKey, position, rotation and the held flag.
                SaveLoadInfo info = itemInfo.SaveObject();

                ItemOnSceneSaveInfo data = new ItemOnSceneSaveInfo();

                // The type is stored by enum name while ID and DLC are stored as ints, which
                // LoadGame casts back to ItemID and DLCName.
                data.TypeOfItem = type.ToString();
                data.Id = (int)item.Id;
                data.DLC = (int)item.DLC;

                data.EQIndex = itemInfo.EQIndex;
                data.BuildingKey = itemInfo.BuildingKey;

                if (info != null)
                {
                    data.Int_1 = info.Int_1;
                    data.Int_2 = info.Int_2;
                    data.Int_3 = info.Int_3;
                    data.String_1 = info.String_1;
                    data.String_2 = info.String_2;
                    data.Vector3_1.Vector3 = info.Vector3_1;
                    data.Quaternion_1.Quaternion = info.Quaternion_1;
                    data.Disabled = info.Disabled;
                    // Empty Vector3 and Quaternion arrays are not written, unlike the float,
                    // string and int arrays, which are copied whenever they are non-null, even at
                    // length zero.
                    if (info.Vector3Array_1 != null && info.Vector3Array_1.Length != 0)
                    {
                        data.Vector3Array_1 = new ExtraSaveType.SaveVector3[info.Vector3Array_1.Length];
                        for(int i = 0; i < info.Vector3Array_1.Length; i++)
                        {
                            data.Vector3Array_1[i] = new ExtraSaveType.SaveVector3();
                            data.Vector3Array_1[i].Vector3 = info.Vector3Array_1[i];
                        }
                    }
                    if (info.QuaternionArray_1 != null && info.QuaternionArray_1.Length != 0)
                    {
                        data.QuaternionArray_1 = new ExtraSaveType.SaveQuaternion[info.QuaternionArray_1.Length];
                        for (int i = 0; i < info.QuaternionArray_1.Length; i++)
                        {
                            data.QuaternionArray_1[i] = new ExtraSaveType.SaveQuaternion();
                            data.QuaternionArray_1[i].Quaternion = info.QuaternionArray_1[i];
                        }
                    }
                    if(info.FloatArray_1 != null)
                    {
                        data.FloatArray_1 = new float[info.FloatArray_1.Length];
                        Array.Copy(info.FloatArray_1, data.FloatArray_1, info.FloatArray_1.Length);
                    }
                    if (info.StringArray_1 != null)
                    {
                        data.StringArray_1 = new string[info.StringArray_1.Length];
                        Array.Copy(info.StringArray_1, data.StringArray_1, info.StringArray_1.Length);
                    }
                    if (info.StringArray_2 != null)
                    {
                        data.StringArray_2 = new string[info.StringArray_2.Length];
                        Array.Copy(info.StringArray_2, data.StringArray_2, info.StringArray_2.Length);
                    }
                    if (info.IntArray_1 != null)
                    {
                        data.IntArray_1 = new int[info.IntArray_1.Length];
                        Array.Copy(info.IntArray_1, data.IntArray_1, info.IntArray_1.Length);
                    }
                    if (info.IntArray_2 != null)
                    {
                        data.IntArray_2 = new int[info.IntArray_2.Length];
                        Array.Copy(info.IntArray_2, data.IntArray_2, info.IntArray_2.Length);
                    }
                }
                // Position and rotation come from the live Transform rather than from SaveObject;
                // LoadGame uses them to place the instantiated prefab.
                data.Pos.Vector3 = item.Transform.position;
                data.Rot.Quaternion = item.Transform.rotation;
                dataList.Add(data);

                Interactable interactable = item.Transform.GetComponent<Interactable>();

                // An object without an Interactable component is recorded as not held.
                data.Held = interactable && interactable.IsHeld();
            }
        }
        _saveLoadManager.SaveData.ItemsOnScene = new ItemOnSceneSaveInfo[dataList.Count];
        // Within each type, records follow the order in which the items were registered.
        _saveLoadManager.SaveData.ItemsOnScene = dataList.ToArray();
    }

    /// <summary>
    /// Returns the action of the nearest entry with exactly this type and ID that shares the
    /// animal's location and object of location, is neither UnableToUse nor CurrentlyUsed, and
    /// whose path from the agent is not partial. A path is computed only for entries closer than
    /// the current best, and the best distance moves only on success: with candidates at squared
    /// distances 4 (partial path) and 9 (usable), the one at 9 is returned.
    /// </summary>
    public IUsableByAnimal GetClosestObj(Vector3 pos, ItemType type, ItemID ID, NavMeshAgent agent, LocationChecker animalLocation)
    {
        if (!_items.ContainsKey(type)) { return null; }
        if (_items[type].Count == 0) { return null; }
        float dist = Mathf.Infinity;
        IUsableByAnimal usable = null;
        foreach (ItemOnScene item in _items[type])
        {
            if (item.Id == ID)
            {
                if (animalLocation.CurrentLocation != item.ItemInfo.LocationChecker.CurrentLocation) { continue; }
                if (animalLocation.ObjectOfLocation != item.ItemInfo.LocationChecker.ObjectOfLocation) { continue; }
                Vector3 distVector = pos - item.Transform.position;
                // Squared distances order candidates the same as true distances without taking a
                // square root.
                if (distVector.sqrMagnitude < dist)
                {
                    NavMeshPath canReachPoint = new NavMeshPath();
                    agent.CalculatePath(item.Transform.position, canReachPoint);
                    if (canReachPoint.status != NavMeshPathStatus.PathPartial && !item.Action.UnableToUse && !item.Action.CurrentlyUsed)
                    {
                        usable = item.Action;
                        dist = distVector.sqrMagnitude;
                    }
                }
            }
        }
        return usable;
    }

    /// <summary>
    /// Collects every matching action that passes the location, path, usability and CanStartAction
    /// checks and returns them nearest first. Null is returned when the animal, its behaviour
    /// controller or its agent is missing, or the type has no entries; otherwise the result is a
    /// list that may be empty.
    /// </summary>
    public List<IUsableByAnimal> GetAllowedActions(AnimalInfo animal, ItemType type, List<ItemID> ID)
    {
        if (animal == null) { return null; }
        if (animal.AnimalBehaviourController == null) { return null; }
        if (animal.AnimalBehaviourController.GetAgent() == null) { return null; }
        if (!_items.ContainsKey(type)) { return null; }
        if (_items[type].Count == 0) { return null; }
        Dictionary<IUsableByAnimal, float> allowedActions = new Dictionary<IUsableByAnimal, float> ();
        foreach (ItemOnScene item in _items[type])
        {
            if (item == null || item.Transform == null) { continue; }
            if (!ID.Contains(item.Id))
            {
                continue;
            }
            if (animal.LocationChecker.CurrentLocation != item.ItemInfo.LocationChecker.CurrentLocation) { continue; }
            if (animal.LocationChecker.ObjectOfLocation != item.ItemInfo.LocationChecker.ObjectOfLocation) { continue; }
            NavMeshPath canReachPoint = new NavMeshPath();
            animal.AnimalBehaviourController.GetAgent().CalculatePath(item.Transform.position, canReachPoint);
            if (canReachPoint.status == NavMeshPathStatus.PathPartial)
            {
                continue;
            }
            if (item.Action == null)
            {
                continue;
            }
            if (item.Action.UnableToUse || item.Action.CurrentlyUsed)
            {
                continue;
            }
            if (!animal.AnimalAI.CanStartAction(item.Action))
            {
                continue;
            }
            float dist = (animal.transform.position - item.Transform.position).magnitude;
            // Dictionary.Add throws ArgumentException if two matching entries share the same
            // Action instance. Unlike the other queries, this uses true distance measured from
            // animal.transform.
            allowedActions.Add(item.Action, dist);
        }
        // OrderBy sorts ascending, so actions at distances 3, 1 and 2 come back in the order 1, 2,
        // 3.
        return allowedActions.OrderBy(x => x.Value).Select(x => x.Key).ToList();
    }

    /// <summary>
    /// Returns the nearest qualifying bowl in the animal's location, or null if none qualifies.
    /// </summary>
    public IUsableByAnimal GetClosestFoodBowl(AnimalType animalType, Vector3 pos, ItemType type, NavMeshAgent agent, LocationChecker animalLocation)
    {
        if (!_items.ContainsKey(type)) { return null; }

        // The two helper lists group animals differently: a Kitten needs a puppy/kitten bowl whose
        // FoodBowl holds one of the cat foods, while a Cat needs a regular or mega bowl holding
        // cat food. For any other animal type both lists are empty and the method returns null.
        List<ItemID> ID = FoodBowls(animalType);
        List<FoodType> foodType = FoodTypes(animalType);
        float dist = Mathf.Infinity;
        IUsableByAnimal usable = null;
        foreach (ItemOnScene item in _items[type])
        {
            if(!ID.Contains(item.Id))
            {
                continue;
            }
            // A matching bowl ID without a FoodBowl component is logged as an error and skipped.
            if (!item.ItemInfo.TryGetComponent<FoodBowl>(out FoodBowl foodBowl))
            {
                Debug.LogError($"There is no {typeof(FoodBowl)} in {item.Id}");
                continue;
            }
            if (!foodType.Contains(foodBowl.FoodType))
            {
                continue;
            }
            if (animalLocation.CurrentLocation != item.ItemInfo.LocationChecker.CurrentLocation)
            {
                continue;
            }
            if (animalLocation.ObjectOfLocation != item.ItemInfo.LocationChecker.ObjectOfLocation)
            {
                continue;
            }
            // Only strictly farther bowls are skipped, so a bowl at the same squared distance as
            // the current best still gets a path check and, if usable, replaces it.
            if ((pos - item.Transform.position).sqrMagnitude > dist)
            {
                continue;
            }
            NavMeshPath canReachPoint = new NavMeshPath();
            agent.CalculatePath(item.Transform.position, canReachPoint);
            if (canReachPoint.status != NavMeshPathStatus.PathPartial && !item.Action.UnableToUse && !item.Action.CurrentlyUsed)
            {
                usable = item.Action;
                dist = (pos - item.Transform.position).sqrMagnitude;
            }
        }
        return usable;
    }

    /// <summary>
    /// Returns the Transform of the nearest entry with this type and ID in the animal's location
    /// whose path is not partial and which the player is not holding. The registered Action is not
    /// checked; CurrentlyUsed is tested only when ignoreUsedObjects is true, through an
    /// IUsableByAnimal component on the ItemInfo's GameObject.
    /// </summary>
    public Transform GetClosestObjTransform(Vector3 pos, ItemType type, ItemID ID, NavMeshAgent agent, LocationChecker animalLocation, bool ignoreUsedObjects = false)
    {
        if (!_items.ContainsKey(type)) { return null; }
        if (_items[type].Count == 0) { return null; }
        float dist = Mathf.Infinity;
        Transform closestObj = null;
        foreach (ItemOnScene item in _items[type])
        {
            if (item.Id != ID) { continue; }
            if(ignoreUsedObjects && item.ItemInfo.gameObject.TryGetComponent(out IUsableByAnimal usableByAnimal) && usableByAnimal.CurrentlyUsed)
            {
                continue;
            }
            if (animalLocation.CurrentLocation != item.ItemInfo.LocationChecker.CurrentLocation)
            {
                continue;
            }
            if (animalLocation.ObjectOfLocation != item.ItemInfo.LocationChecker.ObjectOfLocation)
            {
                continue;
            }
            Vector3 distVector = pos - item.Transform.position;
            if (distVector.sqrMagnitude < dist)
            {
                NavMeshPath canReachPoint = new NavMeshPath();
                agent.CalculatePath(item.Transform.position, canReachPoint);
                if (canReachPoint.status == NavMeshPathStatus.PathPartial)
                {
                    continue;
                }
                // An item held by the player is skipped even when it is the nearest one.
                if (_playerHandle.HeldInteractable() == item.Transform.gameObject)
                {
                    continue;
                }
                closestObj = item.Transform;
                dist = distVector.sqrMagnitude;
            }
        }
        return closestObj;
    }

    /// <summary>
    /// The same nearest search as GetClosestObj but over every ID of the type, returning the
    /// ItemInfo's GameObject; entries whose Transform is null or destroyed are skipped.
    /// </summary>
    public GameObject GetClosestObjOfType(Vector3 pos, ItemType type, NavMeshAgent agent, LocationChecker animalLocation)
    {
        if (!_items.ContainsKey(type)) { return null; }
        if (_items[type] == null) { return null; }
        if (_items[type].Count == 0) { return null; }
        float dist = Mathf.Infinity;
        GameObject closestObj = null;
        foreach (ItemOnScene item in _items[type])
        {
            if (item.Transform == null)
            {
                continue;
            }
            if (animalLocation.CurrentLocation != item.ItemInfo.LocationChecker.CurrentLocation)
            {
                continue;
            }
            if (animalLocation.ObjectOfLocation != item.ItemInfo.LocationChecker.ObjectOfLocation)
            {
                continue;
            }
            Vector3 distVector = pos - item.Transform.position;
            if (distVector.sqrMagnitude < dist)
            {
                NavMeshPath canReachPoint = new NavMeshPath();
                agent.CalculatePath(item.Transform.position, canReachPoint);
                if (canReachPoint.status != NavMeshPathStatus.PathPartial && !item.Action.UnableToUse && !item.Action.CurrentlyUsed)
                {
                    closestObj = item.ItemInfo.gameObject;
                    dist = distVector.sqrMagnitude;
                }
            }
        }
        return closestObj;
    }

    /// <summary>
    /// Searches only Toy entries whose ItemInfo ID is a spring toy and returns the IUsableByAnimal
    /// component on the nearest usable one rather than the registered Action. A missing argument or
    /// registry piece yields null.
    /// </summary>
    public IUsableByAnimal GetSpringCatToy(Vector3 pos, NavMeshAgent agent, LocationChecker animalLocation)
    {
        if(animalLocation == null) { return null; }
        if (agent == null) { return null; }
        if (_items == null) { return null; }
        if (!_items.ContainsKey(ItemType.Toy)) { return null; }
        if (_items[ItemType.Toy].Count == 0) { return null; }
        float dist = Mathf.Infinity;
        GameObject closestObj = null;
        foreach (ItemOnScene item in _items[ItemType.Toy])
        {
            if (item == null || item.ItemInfo == null) { continue; }
            if (!IsItemASpring(item.ItemInfo.ID))
            {
                continue;
            }
            if (item.ItemInfo.LocationChecker == null) { continue; }
            if (item.Transform == null) { continue; }
            // This is the animal's own object of location, so when it is null every entry is
            // skipped and the result is null.
            if (animalLocation.ObjectOfLocation == null) { continue; }
            if (animalLocation.ObjectOfLocation != item.ItemInfo.LocationChecker.ObjectOfLocation)
            {
                continue;
            }
            if (animalLocation.CurrentLocation != item.ItemInfo.LocationChecker.CurrentLocation)
            {
                continue;
            }
            Vector3 distVector = pos - item.Transform.position;
            if (distVector.sqrMagnitude < dist)
            {
                NavMeshPath canReachPoint = new NavMeshPath();
                agent.CalculatePath(item.Transform.position, canReachPoint);
                if (canReachPoint.status != NavMeshPathStatus.PathPartial && item.Action != null && !item.Action.UnableToUse && !item.Action.CurrentlyUsed)
                {
                    closestObj = item.ItemInfo.gameObject;
                    dist = distVector.sqrMagnitude;
                }
            }
        }
        if (closestObj == null)
        {
            return null;
        }
        // GetComponent returns null if the chosen object has no IUsableByAnimal component.
        return closestObj.GetComponent<IUsableByAnimal>();
    }

    /// <summary>
    /// True for exactly four toy IDs; every other ID returns false.
    /// </summary>
    private bool IsItemASpring(ItemID id)
    {
        switch (id)
        {
            case ItemID.Toys_Cat_SpringBall:
                return true;
            case ItemID.Toys_Cat_SpringBallWithFeathers:
                return true;
            case ItemID.Toys_Cat_SpringMouse:
                return true;
            case ItemID.Toys_Cat_SpringMouseWithFeathers:
                return true;
            default: return false;
        }
    }

    /// <summary>
    /// Registers the Transform under its type, creating the type's list on first use. Nothing
    /// checks for an existing entry, so registering the same Transform twice yields two entries and
    /// RemoveItem removes one per call. ItemInfo is read from obj at registration time.
    /// </summary>
    public void AddItem(Transform obj, ItemType type, ItemID id, DLCName dlc, IUsableByAnimal action = null)
    {
        if (!_items.ContainsKey(type))
        {
            List<ItemOnScene> list = new List<ItemOnScene>();
            ItemOnScene item = new ItemOnScene();
            item.Transform = obj;
            item.Type = type;
            item.Id = id;
            item.DLC = dlc;
            item.Action = action;
            item.ItemInfo = obj.GetComponent<ItemInfo>();
            list.Add(item);
            _items.Add(type, list);
            return;
        }
        ItemOnScene item2 = new ItemOnScene();
        item2.Transform = obj;
        item2.Type = type;
        item2.Id = id;
        item2.DLC = dlc;
        item2.Action = action;
        item2.ItemInfo = obj.GetComponent<ItemInfo>();
        _items[type].Add(item2);
    }

    /// <summary>
    /// Removes the first entry of the given type whose Transform is obj; an unknown type or
    /// unmatched Transform leaves the registry unchanged.
    /// </summary>
    public void RemoveItem(Transform obj, ItemType type)
    {
        if (!_items.ContainsKey(type))
        {
            return;
        }
        ItemOnScene itemToRemove = null;
        foreach (ItemOnScene item in _items[type])
        {
            if (item.Transform == obj)
            {
                itemToRemove = item;
                break;
            }
        }
        if (itemToRemove == null)
        {
            return;
        }
        if (!_items[type].Contains(itemToRemove))
        {
            return;
        }
        _items[type].Remove(itemToRemove);
        // When the last entry of a type goes, its key goes too, so a later AddItem recreates the
        // list.
        if (_items[type].Count > 0)
        {
            return;
        }
        _items.Remove(type);
    }

    /// <summary>
    /// Matches by ID across all types without checking the Transform, so an entry whose object was
    /// destroyed but not removed still counts.
    /// </summary>
    public bool CheckIfItemExistOnScene(ItemID ID)
    {
        foreach (ItemType type in _items.Keys)
        {
            foreach (ItemOnScene item in _items[type])
            {
                if (item.Id == ID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public List<GameObject> GetAllItemsByID(ItemID ID)
    {
        List<GameObject> items = new List<GameObject>();

        foreach (ItemType type in _items.Keys)
        {
            foreach(ItemOnScene item in _items[type])
            {
                // Only existing, activeSelf objects not under an EditorOnly-tagged root are
                // returned; activeSelf ignores whether the parents are active.
                if (item.Id == ID &&
                    item.Transform != null &&
                    item.Transform.gameObject.activeSelf &&
                    !CheckIfEditorOnly(item.Transform.gameObject))
                {
                    items.Add(item.Transform.gameObject);
                }
            }
        }

        return items;
    }

    /// <summary>
    /// Recurses up to the topmost ancestor and tests only that root's tag. For A under B under C,
    /// the call on A recurses to B, whose parent C has no parent, so the result is C's tag check;
    /// the tags of A and B are ignored, and an object with no parent returns false.
    /// </summary>
    private bool CheckIfEditorOnly(GameObject ob)
    {
        if (ob.transform.parent != null)
        {
            Transform parent = ob.transform.parent;
            if (parent.parent != null)
            {
                return CheckIfEditorOnly(parent.gameObject);
            }
            else
            {
                return parent.CompareTag("EditorOnly");
            }
        }
        return false;
    }


    /// <summary>
    /// Cat and Kitten share the three cat food levels, Dog and Puppy the three dog food levels,
    /// Horse gets HorseFood; any other type gets an empty list.
    /// </summary>
    private List<FoodType> FoodTypes(AnimalType animalType)
    {
        List<FoodType> foodTypes = new List<FoodType>();
        if (animalType == AnimalType.Cat || animalType == AnimalType.Kitten)
        {
            foodTypes.Add(FoodType.CatFoodLvl1);
            foodTypes.Add(FoodType.CatFoodLvl2);
            foodTypes.Add(FoodType.CatFoodLvl3);
        }
        else if (animalType == AnimalType.Dog || animalType == AnimalType.Puppy)
        {
            foodTypes.Add(FoodType.DogFoodLvl1);
            foodTypes.Add(FoodType.DogFoodLvl2);
            foodTypes.Add(FoodType.DogFoodLvl3);
        }
        else if (animalType == AnimalType.Horse)
        {
            foodTypes.Add(FoodType.HorseFood);
        }
        return foodTypes;
    }

    /// <summary>
    /// Dog and Cat share the regular and mega bowls, Kitten and Puppy share the two puppy/kitten
    /// bowls, and Horse gets Other_HorseFeedHay; any other type gets an empty list.
    /// </summary>
    private List<ItemID> FoodBowls(AnimalType animalType)
    {
        List<ItemID> foodBowls = new List<ItemID>();
        if (animalType == AnimalType.Dog || animalType == AnimalType.Cat)
        {
            foodBowls.Add(ItemID.Accessories_FoodBowl);
            foodBowls.Add(ItemID.Accessories_MegaFoodBowl);
        }
        else if (animalType == AnimalType.Kitten || animalType == AnimalType.Puppy)
        {
            foodBowls.Add(ItemID.Accessories_FoodBowlPuppyKittenlvl1);
            foodBowls.Add(ItemID.Accessories_FoodBowlPuppyKittenlvl2);
        }
        else if (animalType == AnimalType.Horse)
        {
            foodBowls.Add(ItemID.Other_HorseFeedHay);
        }
        return foodBowls;
    }
}

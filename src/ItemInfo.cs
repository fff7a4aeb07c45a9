/*
 * Holds the data for one placeable world item (type, cost, level, ID, DLC, shelter flags) and
 * links the object to shared systems. On the first call that has the injected database, the item
 * registers itself there, finds its ISaveLoad component and makes sure a LocationChecker child
 * exists; OnDestroy removes it again. Saving and loading pass through here, which handles static
 * and disabled objects and hands the rest to the ISaveLoad component.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

/// <summary>
/// Taak der ItemInfo class is het bijhouden van alle informatie die samenhangt met
/// een object dat in de wereld kan staan. Welke type het is, hoeveel het kost, welk ID het 
/// heeft.
/// </summary>
public class ItemInfo : MonoBehaviour
{

    public float DistanceToNavigationPoint;
    [HideInInspector]
    public string BuildingKey;
    
    [SerializeField] private LocationChecker locationChecker;
    [SerializeField] private ModuleFunctionType _function;
    [FormerlySerializedAs("ID")]
    [SerializeField] private ItemID _id;
    [SerializeField] private bool _maxLevel = false;
    [SerializeField] private int _reputationUnlockLevel;
    [SerializeField] private bool _isStatic;
    [SerializeField] private bool _inUse;
    [SerializeField] private bool _ableToAssignToBuilding = true;
    
    [SerializeField] 
    [FormerlySerializedAs("Type")]
    private ItemType _type = ItemType.Other;
    
    [SerializeField] private int _cost = 100;
    [SerializeField] private int _level = 1;
    [SerializeField] private int _availableStackAmount = 1;
    [SerializeField] private DestinedShelter destinedDestinedShelter;
    [SerializeField] private bool dontDestroyOnGameLoaded;
    
    /// <summary>
    /// Equipment slot the item is restored into on load; -1 means none, and only other values fire
    /// the equipment event.
    /// </summary>
    public int EQIndex = -1;
    public bool CanBeStoredInEquipment = true;
    public bool CanBeSaved = true;

    [Inject] private readonly ItemsOnSceneDataBase _itemsOnSceneDataBase;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DiContainer _diContainer;
    
    private ISaveLoad _saveLoadScript;
    
    public LocationChecker LocationChecker => locationChecker;
    public ItemType Type => _type;
    public ModuleFunctionType Function => _function;
    public ItemID ID => _id;
    [field: SerializeField] public DLCName DLC { get; private set; }
    public int Cost => _cost;
    public bool MaxLevel => _maxLevel;
    public int Level => _level;
    public int ReputationUnlockLevel => _reputationUnlockLevel;

    public bool IsStatic
    {
        get => _isStatic;
        set => _isStatic = value;
    }

    public bool InUse
    {
        get => _inUse;
        set => _inUse = value;
    }

    public int AvailableStackAmount => _availableStackAmount;

    public bool AbleToAssignToBuilding
    {
        get => _ableToAssignToBuilding;
        set => _ableToAssignToBuilding = value;
    }

    public DestinedShelter DestinedShelter => destinedDestinedShelter;
    public bool DontDestroyOnGameLoaded => dontDestroyOnGameLoaded;

    private bool _initalized;

    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Called from both Awake and Zenject injection. If Awake runs before the database is injected,
    /// this logs an error and returns without setting the flag, so the later injected call can
    /// still register the item; after that, repeat calls return at once.
    /// </summary>
    [Inject]
    public void Initialize()
    {
        if (_initalized)
        {
            return;
        }

        if (_itemsOnSceneDataBase == null)
        {
            Debug.LogError("Object of name " + name + " couldn't added themself to database");
            return;
        }
        
        _initalized = true;
        
        // Items with the ANY ID are never added to the scene database.
        if (ID != ItemID.ANY)
        {
            AddObjToDatabase();
        }

        _saveLoadScript = GetComponent<ISaveLoad>();
        // Without an assigned checker, one is loaded from Resources and created through the
        // DiContainer as a child at the item's pose, so its own dependencies get injected. A
        // missing prefab or component leaves the field null.
        if (locationChecker == null)
        {
            var locationCheckerGO = Resources.Load("Location Checker") as GameObject;
            if (locationCheckerGO == null)
            {
                return;
            }

            locationChecker = _diContainer.InstantiatePrefab(locationCheckerGO, transform.position,
                transform.rotation, transform).GetComponent<LocationChecker>();
            if (locationChecker == null)
            {
                return;
            }

            locationChecker.CanBeAssignedAsChild = _ableToAssignToBuilding;
        }
    }
    

    private void OnValidate()
    {
        // In the editor, an ID of 0 or either lock/unlock marker is replaced by the value equal to
        // the number of ItemID names minus one. For example, 12 names give (ItemID)11.
        if(ID == 0 ||ID == ItemID.LOCK_EVERYTHING || ID == ItemID.UNLOCK_EVERYTHING)
            _id = (ItemID)(System.Enum.GetNames(typeof(ItemID)).Length - 1);
    }

    private void OnDestroy()
    {
        RemoveObjFromDatabase();
    }

    /// <summary>
    /// Static items ignore loaded data. An item with a slot is announced to equipment before its
    /// data reaches the ISaveLoad component.
    /// </summary>
    public void LoadObjectValues(SaveLoadInfo _info)
    {
        if (_isStatic)
        {
            return;
        }

        if (EQIndex != -1)
        {
            _signalBus.Fire(new LoadToEquipmentItemEvent
            {
                ID = _id,
                Index = EQIndex,
                Interactable = GetComponent<Interactable>()
            });
        }
        

        if (_saveLoadScript == null)
        {
            return;
        } 

        _saveLoadScript.LoadInfo(_info);
    }

    /// <summary>
    /// Disabled is 1 for an inactive object and 0 for an active one. Without a save script, a
    /// record holding only that flag is returned even for static items, because the static check
    /// comes later.
    /// </summary>
    public SaveLoadInfo SaveObject()
    {
        if (_saveLoadScript == null)
        {
            return new SaveLoadInfo
            {
                Disabled = gameObject.activeSelf ? 0 : 1
            };
        }

        if(_isStatic)
        {
            return null;
        }

        var info = _saveLoadScript.PassSaveInfo();
        // A script with nothing to save passes no info, which is saved as such.
        if (info == null)
        {
            return null;
        }

        info.Disabled = gameObject.activeSelf ? 0 : 1;
        return info;
    }

    /// <summary>
    /// DestinedShelter is a flag set, so one item can match both shelters; other shelter names give
    /// false.
    /// </summary>
    public bool IsInDestinedShelter(ShelterName targetShelter)
    {
        return targetShelter switch
        {
            ShelterName.Main => DestinedShelter.HasFlag(DestinedShelter.MainShelter),
            ShelterName.Horses => DestinedShelter.HasFlag(DestinedShelter.HorseShelter),
            _ => false
        };
    }

    void AddObjToDatabase()
    {
        if (_itemsOnSceneDataBase == null)
        {
            return;
        }
        _itemsOnSceneDataBase.AddItem(transform, Type, ID, DLC, GetComponent<IUsableByAnimal>());
    }

    void RemoveObjFromDatabase()
    {
        if (_itemsOnSceneDataBase == null)
        {
            return;
        }
        
        _itemsOnSceneDataBase.RemoveItem(transform, Type);
    }
}

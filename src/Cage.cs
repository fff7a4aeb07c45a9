/*
 * Runs one animal cage: it holds at most as many animals as it has status cards in
 * _animalStatuses, and each animal takes one empty card. Animals come in through AssignAnimal,
 * which is reached from PutAnimalInside, BindAnimalToWashingModule and the deferred LateLoad after
 * a load. They leave through DisconnectAnimal. Both paths keep the assigned list, the cards and
 * the persisted key list in step, then log the result. GetInfo and LoadInfo save and restore the
 * animal keys together with the dirt splat map of the sibling CageDirtiness. IsDirtyInPlace reads
 * that dirt texture under a world position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using UnityEngine.AI;
using Knife.Dimension_Switch.Scripts;

public class Cage : MonoBehaviour, IRegisterItem
{
    /// <summary>
    /// One entry per animal slot; the list's count is the cage capacity used by IsFull,
    /// GetFreeSlots and AssignAnimal.
    /// </summary>
    [SerializeField] private List<AnimalStatusesPassive> _animalStatuses = new List<AnimalStatusesPassive>();
    [field: SerializeField] public ModuleFunctionType FunctionType { get; private set; }
    /// <summary>
    /// Needs at least four points; GetRandomPoint treats 0–1 and 2–3 as two opposite edges of the
    /// floor area.
    /// </summary>
    [SerializeField] private Transform[] _sizePoints;
    [SerializeField] private AudioSource _audioSource;

    [Inject] private readonly MyAnimalsDataBase _myAnimalsDataBase;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AudioClipDataBase _clipDataBase;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly DiContainer _container;
    [Inject] private readonly Logger _logger;
    [Inject] private readonly PlayerInfo _playerInfo;

    /// <summary>
    /// Animals currently in the cage; expected to match the number of occupied cards, which both
    /// assign and disconnect check.
    /// </summary>
    protected List<AnimalInfo> _assignedAnimals = new List<AnimalInfo>();
    /// <summary>
    /// Keys written to saves by GetInfo and restored by LoadInfo; AssignAnimal adds a key only when
    /// it is absent, so keys stay unique.
    /// </summary>
    private List<string> _animalKeys = new List<string>();
    private SaveLoadInfo _saveLoadInfo = new SaveLoadInfo();
    private Dictionary<ItemType, List<IRegisterItem.ItemInside>> _items = new Dictionary<ItemType, List<IRegisterItem.ItemInside>>();
    private CageDirtiness _cageDirtiness;
    public Dictionary<ItemType, List<IRegisterItem.ItemInside>> Items { get { return _items; } set => _items = value; }

    public ItemInfo Info { get; private set; }

    public DoorBuildingManager DoorManager { get; private set; }

    /// <summary>
    /// True once every card has an animal; zero cards with zero animals also counts as full.
    /// </summary>
    public bool IsFull { get { return AssignedAnimals.Count == _animalStatuses.Count; } }
    public bool IsReserved { get { return AssignedAnimals.Count > 0; } }

    /// <summary>
    /// Depends on DoorManager, which exists only after the injection method has run.
    /// </summary>
    public bool IsOpened { get { return DoorManager.AnyDoorOpened; } }

    public bool IsEmpty { get { return AssignedAnimals.Count == 0; } }
    public List<AnimalInfo> AssignedAnimals { get => _assignedAnimals; }

    /// <summary>
    /// Zenject calls this on injection; DoorManager must exist before OnEnable calls it, and
    /// _cageDirtiness must be cached before GetInfo or LoadInfo run.
    /// </summary>
    [Inject]
    private void Initialize()
    {
        DoorManager = new DoorBuildingManager();
        _container.QueueForInject(DoorManager);
        _cageDirtiness = GetComponent<CageDirtiness>();
    }

    private void Awake()
    {

    }

    /// <summary>
    /// Clears every card at start so no animal is shown until one is assigned; null entries are
    /// logged and skipped.
    /// </summary>
    private void Start()
    {
        foreach (AnimalStatusesPassive el in _animalStatuses)
        {
            if(el == null)
            {
                Debug.LogError($"{typeof(AnimalStatusesPassive)} is null in {typeof(Cage)}");
                continue;
            }

            el.SetAnimal(null);
        }
    }

    protected virtual void OnEnable()
    {
        DoorManager.OnEnable();
        _signalBus.Fire(new RegisterCageEvent { Cage = this });
    }

    protected virtual void OnDisable()
    {
        DoorManager.OnDisable();
        // Zenject's TryFire does not throw when the signal is not declared, unlike the Fire used
        // on enable.
        _signalBus.TryFire(new UnregisterCageEvent { Cage = this });
    }

    public void InsertItemInfo(ItemInfo info) => Info = info;
    

    /// <summary>
    /// Returns at once for an empty cage; otherwise the card is found by matching the animal's
    /// InternalState, not by reference to the animal.
    /// </summary>
    public void DisconnectAnimal(AnimalInfo animal)
    {
        if (AssignedAnimals.Count == 0) { return; }
        _animalStatuses.Find(e => e.GetAnimalInternalState() == animal.InternalState).SetAnimal(null);
        _animalKeys.Remove(animal.Key);
        // Keeps the local save record's key array matching the key list after removal.
        _saveLoadInfo.StringArray_1 = _animalKeys.ToArray();
        AssignedAnimals.Remove(animal);
        string str = $"Animal has been DISCONNECTED from the cage {transform.position}";

        // Log location prefers the object named by the location checker and falls back to a parent
        // Building.
        if (Info.LocationChecker != null)
        {
            if (Info.LocationChecker.ObjectOfLocation != null)
            {
                str += $" at: \"{Info.LocationChecker.ObjectOfLocation.name}\" ";
            }
            else if (GetComponentInParent<Building>() != null)
            {
                str += $" at: \"{GetComponentInParent<Building>().name}\" ";
            }
        }

        if (animal != null)
        {
            str += $" (Animal: {animal.Type} named \"{animal.Name}\") " +
            $"Currrent number of animals in this cage: {AssignedAnimals.Count}, Number of animals' cards on cage: {_animalStatuses.Where(el => !el.IsCageEmpty()).Count()}";
        }
        _logger.Log(LogType.Log, nameof(Cage), this, str);
        // Consistency check: a mismatch between assigned animals and occupied cards is reported as
        // an exception carrying the log text, but execution continues.
        if (AssignedAnimals.Count != _animalStatuses.Where(el => !el.IsCageEmpty()).Count())
        {
            Debug.LogException(new Exception(str));
        }
    }

    /// <summary>
    /// Picks a random point on each of two edges, then a random point between them; with all three
    /// randoms at 0.5 the result is the centre of the four points.
    /// </summary>
    public Vector3 GetRandomPoint()
    {
        Vector3 leftPoint = Vector3.Lerp(_sizePoints[0].position, _sizePoints[1].position, UnityEngine.Random.value);
        Vector3 rightPoint = Vector3.Lerp(_sizePoints[2].position, _sizePoints[3].position, UnityEngine.Random.value);
        return Vector3.Lerp(leftPoint, rightPoint, UnityEngine.Random.value);
    }



    /// <summary>
    /// Fills the caller's record: animal keys into StringArray_1 and the dirt splat map into
    /// FloatArray_1.
    /// </summary>
    public void GetInfo(SaveLoadInfo info)
    {
        info.StringArray_1 = _animalKeys.ToArray();
        info.FloatArray_1 = _cageDirtiness.Dirt.GetSplatMapArray();
    }

    /// <summary>
    /// Replaces the key list and passes the same record to the dirt; turning keys into animals is
    /// delayed 0.1 s through Invoke, and skipped when there are no keys.
    /// </summary>
    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {

        _animalKeys.Clear();
        _animalKeys.AddRange(saveLoadInfo.StringArray_1);
        _cageDirtiness.Dirt.LoadInfo(saveLoadInfo);

        if (_animalKeys.Count == 0) { return; }
        Invoke(nameof(LateLoad), 0.1f);

    }

    /// <summary>
    /// Each key is resolved through the animal database and assigned with sound muted. Unknown keys
    /// yield null, which AssignAnimal ignores. The key list is not changed during the loop, because
    /// every key is already present.
    /// </summary>
    private void LateLoad()
    {
        foreach (string key in _animalKeys)
        {
            AssignAnimal(_myAnimalsDataBase.GetAnimalByKey(key), true);

            // Warps every assigned animal to the cage origin, once per loaded key.
            if (_gameplaySettings.ResetAnimalsPosition)
            {
                for (int i = 0; i < AssignedAnimals.Count; i++)
                {
                    AssignedAnimals[i].GetComponent<NavMeshAgent>().Warp(transform.position);
                }
            }
        }

    }

    /// <summary>
    /// Guard order is null, then full, then already assigned, then no empty card; any failure
    /// leaves every list untouched.
    /// </summary>
    private void AssignAnimal(AnimalInfo animal, bool muteSound = false)
    {
        if (animal == null)
        {
            return;
        }

        if (AssignedAnimals.Count == _animalStatuses.Count)
        {
            return;
        }

        if (AssignedAnimals.Contains(animal))
        {
            return;
        }

        AnimalStatusesPassive chosenStatus = _animalStatuses.Find(e => e.IsCageEmpty());
        if (chosenStatus == null) { return; }

        AssignedAnimals.Add(animal);
        // An animal placed in a cage starts with its impatience reset.
        animal.InternalState.ResetImpatience();
        if (muteSound == false)
        {
            _audioSource.clip = _clipDataBase.GetClip(SoundID.UI_Inject_Animal_To_Cage);
            _audioSource.Play();

        }
        // Links both ways: the animal records this cage and the free card records the animal.
        animal.AnimalCageInfo.SetCage(this);
        chosenStatus.SetAnimal(animal);

        if (!_animalKeys.Contains(animal.Key))
        {
            _animalKeys.Add(animal.Key);
        }

        _saveLoadInfo.StringArray_1 = _animalKeys.ToArray();
        string str = $"Animal has been CONNECTED to the cage {transform.position}";

        if (Info.LocationChecker.ObjectOfLocation != null)
        {
            str += $" at: \"{Info.LocationChecker.ObjectOfLocation.name}\" ";
        }
        else if (GetComponentInParent<Building>() != null)
        {
            str += $" at: \"{GetComponentInParent<Building>().name}\" ";
        }

        if (animal != null)
        {
            str += $" (Animal: {animal.Type} named \"{animal.Name}\") " +
            $"Currrent number of animals in this cage: {AssignedAnimals.Count}, Number of animals' cards on cage: {_animalStatuses.Where(el => !el.IsCageEmpty()).Count()}";
        }
        if (AssignedAnimals.Count != _animalStatuses.Where(el => !el.IsCageEmpty()).Count())
        {
            Debug.LogException(new Exception(str));
        }
        _logger.Log(LogType.Log, nameof(Cage), this, str,"","AssignAnimal");
    }


    /// <summary>
    /// Capacity minus assigned, clamped at zero; for example 3 cards and 1 animal gives 2.
    /// </summary>
    public int GetFreeSlots()
    {
        int result = _animalStatuses.Count - AssignedAnimals.Count;
        if (result < 0) { result = 0; }
        return result;
    }



    /// <summary>
    /// True when a slot is free or when the animal is already inside; a full cage asked about one
    /// of its own animals returns true even though AssignAnimal would then add nothing.
    /// </summary>
    public bool AbleToPutAnimal(AnimalInfo animal)
    {
        if (AssignedAnimals.Count < _animalStatuses.Count)
        {
            return true;
        }

        if (AssignedAnimals.Contains(animal))
        {
            return true;
        }

        return false;
    }
    public void PutAnimalInside(AnimalInfo animal)
    {
        AssignAnimal(animal);
    }

    public void BindAnimalToWashingModule(AnimalInfo animal)
    {
        AssignAnimal(animal);
    }


    public IUsableByAnimal GetClosestObj(Vector3 pos, ItemType type, ItemID ID, NavMeshAgent agent) => null;

    public void AddItem(Transform obj, ItemType type, ItemID id, IUsableByAnimal action = null) { }

    public void RemoveItem(Transform obj, ItemType type) { }

    public bool CheckIfItemExist(ItemID ID) => false;

    public List<GameObject> GetAllItemsByID(ItemID ID) => new List<GameObject>();

    [ContextMenu("Check Dirt")]
    public void CheckDirt()
    {
        print(IsDirtyInPlace(_playerInfo.transform.position));
    }

    /// <summary>
    /// Casts 2 units down from height 1, so only surfaces between y 1 and y -1 are found, with up
    /// to 10 hits. It samples the green channel of the dirt render texture at the hit's UV and
    /// compares it with the threshold (default 0.2).
    /// </summary>
    public bool IsDirtyInPlace(Vector3 pos, float dirtyTreshold = 0.2f)
    {
        // The ray height is fixed, so the caller's y is ignored.
        pos.y = 1;
        var ray = new Ray(pos, Vector3.down);
        var hits = new RaycastHit[10];
        Physics.RaycastNonAlloc(ray, hits, 2f);
        // Unused slots in the hit array have a null collider, so they are filtered out along with
        // triggers and colliders without DirtInCage.
        var output = hits.ToList().Where(h =>  h.collider != null 
        && !h.collider.isTrigger && h.collider.GetComponent<DirtInCage>());

        if (!output.Any())
            return false;

        var hit = output.First();
        var dirt = hit.collider.GetComponent<DirtInCage>();
        var tex2D = new Texture2D(dirt.DirtSplatMap.width, dirt.DirtSplatMap.height);

        // Copy your texture onto a readable Texture2D
        RenderTexture.active = dirt.DirtSplatMap;
        // ReadPixels copies from the active RenderTexture, which is why the dirt map is made
        // active first and the active texture reset afterwards.
        tex2D.ReadPixels(new Rect(0, 0, tex2D.width, tex2D.height), 0, 0);
        tex2D.Apply();
        var color = tex2D.GetPixelBilinear(hit.textureCoord.x, hit.textureCoord.y);
        RenderTexture.active = null;
        // The temporary texture is created on every call and destroyed here.
        Destroy(tex2D);

        // With reversed counting, a green value below the threshold means dirty; otherwise a green
        // value above it does.
        if (dirt.DirtCounter.CountReversedColor)
            return color.g < dirtyTreshold;
        else
            return color.g > dirtyTreshold;
    }
}

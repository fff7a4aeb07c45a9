/*
 * Keeps the in-memory list of the player's animals as AdoptedAnimalInfo entries and moves it to
 * and from the save data. On SecondLoadGameEvent it instantiates one prefab per saved
 * AnimalSaveInfo and restores needs, perks and appearance at once. Wounds, breaks and diseases are
 * restored a frame later in a coroutine. It then fires OnAllAnimalsLoaded and
 * AnimalsDatabaseLoaded. On SaveGameEvent it rebuilds the AnimalSave array from the list. Removal
 * goes through DestroyAnimalEvent, fired either directly or one real-time second after
 * AnimalTakenAwayEvent, and the query methods below read the same list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using Zenject;

public class MyAnimalsDataBase : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoadManager;
    [Inject] private readonly AnimalsFiles _animalFiles;
    [Inject] private readonly HumansDatabase _humansDatabase;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly AdoptionManager _adoptionManager;
    [Inject] private readonly PlayerAdoptionsManager _playerAdoptions;
    /// <summary>
    /// SaveGame and GetTutorialAnimal skip entries whose AnimalInfo is null, while the counting and
    /// key-lookup methods below expect every entry to have one.
    /// </summary>
    private List<AdoptedAnimalInfo> _myAnimalInfos = new List<AdoptedAnimalInfo>();

    /// <summary>
    /// Non-null while a delayed destruction is pending. OnAnimalTakenAway ignores further events
    /// until it is cleared, so a second animal taken away within that second is not scheduled by
    /// this path.
    /// </summary>
    private Coroutine _destroyCoroutine;

    /// <summary>
    /// Evaluates the settings curve at the current list count. With 3 animals in the list, it
    /// returns the curve's value at x = 3.
    /// </summary>
    public float DynamicDifficultyAdjustment => _gameplaySettings.DifficultyPropotionalToAnimalNumber.Evaluate(GetAnimalsCount());

    private void OnEnable()
    {
        // Handlers are only live between OnEnable and OnDisable, which pair every Subscribe with
        // an Unsubscribe.
        _signalBus.Subscribe<AnimalTakenAwayEvent>(OnAnimalTakenAway);
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Subscribe<DestroyAnimalEvent>(DestroyAnimal);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalTakenAwayEvent>(OnAnimalTakenAway);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Unsubscribe<DestroyAnimalEvent>(DestroyAnimal);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
    }
    
    private void OnAnimalTakenAway(AnimalTakenAwayEvent takenAwayEvent)
    {
        if (_destroyCoroutine != null)
            return;
        _destroyCoroutine = StartCoroutine(DestroyAnimal(takenAwayEvent.Animal));
    }

    private IEnumerator DestroyAnimal(AnimalInfo animal)
    {
        // Real-time wait, so the one second also elapses when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1f);
        // Only AnimalInfo is set, so the DestroyAnimalEvent handler below finds the list entry by
        // searching for it.
        _signalBus.Fire(new DestroyAnimalEvent { AnimalInfo = animal});
        // Cleared after firing so the next take-away can schedule its own delay.
        _destroyCoroutine = null;
    }

    private void LoadGame(SecondLoadGameEvent myEvent)
    {
        foreach (var animalData in _saveLoadManager.SaveData.AnimalSave)
            LoadAnimal(animalData);
        // Fired once the loop returns, while each animal's PastLoadAnimal coroutine still has work
        // left for later frames.
        _signalBus.Fire(new OnAllAnimalsLoaded());
        // Passes the save file name on. PhotosDatabase loads photos from it, after the animals
        // exist.
        _signalBus.Fire(new AnimalsDatabaseLoaded() { FileName = myEvent.FileName });
    }

    /// <summary>
    /// Picks the prefab from AnimalsFiles by the saved type name, with Id as the index into that
    /// type's collection. It instantiates the prefab at the saved position and rotation and returns
    /// the AnimalInfo before PastLoadAnimal has run. A type string matching none of the five names
    /// leaves animalObject null.
    /// </summary>
    public AnimalInfo LoadAnimal(AnimalSaveInfo animalSaveInfo)
    {
        GameObject animalObject = null;
        // Types are saved as enum names, so they are compared against AnimalType.X.ToString().
        if (animalSaveInfo.AnimalType == AnimalType.Dog.ToString())
            animalObject = _animalFiles.Dogs[animalSaveInfo.Id].ModelPrefab;
        else if (animalSaveInfo.AnimalType == AnimalType.Cat.ToString())
            animalObject = _animalFiles.Cats[animalSaveInfo.Id].ModelPrefab;
        else if (animalSaveInfo.AnimalType == AnimalType.Puppy.ToString())
            animalObject = _animalFiles.PuppiesAll[animalSaveInfo.Id].ModelPrefab;
        else if (animalSaveInfo.AnimalType == AnimalType.Kitten.ToString())
            animalObject = _animalFiles.KittiesAll[animalSaveInfo.Id].ModelPrefab;
        else if (animalSaveInfo.AnimalType == AnimalType.Horse.ToString())
            animalObject = _animalFiles.HorsesAll[animalSaveInfo.Id].ModelPrefab;
        var animalInfo = Instantiate(animalObject, animalSaveInfo.Pos.Vector3, animalSaveInfo.Rot.Quaternion)
            .GetComponent<AnimalInfo>();
        animalInfo.MyAdoptedAnimalInfo.Id = animalSaveInfo.Id;
        var internalState = animalInfo.InternalState;
        // Enum.Parse throws when the saved string is not an AnimalType name.
        var type = (AnimalType)System.Enum.Parse(typeof(AnimalType), animalSaveInfo.AnimalType);
        // Texture and mask ids come from the save, while BreedID comes from the instantiated
        // prefab.
        var lerpingIDs = new LerpingIDs()
        {
            MainTextureID = animalSaveInfo.MainTextureID,
            MasksID = animalSaveInfo.MasksIDs,
            MaskTextureID = animalSaveInfo.MasksTexturesIDs,
            Variation = animalSaveInfo.Variation,
            BreedID = (int)animalInfo.Breed
        };
        // Perks are re-added with their remaining time before Initialize runs.
        for (int i = 0; i < animalSaveInfo.PerksIDs.Length; i++)
            animalInfo.Parameters.AddPerkByID(animalSaveInfo.PerksIDs[i].ID, animalSaveInfo.PerksIDs[i].TimeReaming);
            
        animalInfo.Initialize(type, animalSaveInfo.Name, animalInfo.MyAdoptedAnimalInfo.Id, animalSaveInfo.Key, lerpingIDs);
        animalInfo.HasCustomPlayersHistory = animalSaveInfo.HasCustomPlayerHistory;
        animalInfo.AdoptionHistory = animalSaveInfo.AdoptionHistory;
        // Saved horse appearance is applied only to horses whose prefab has a HorseAppearance
        // component.
        if (animalSaveInfo.AnimalType == AnimalType.Horse.ToString() && animalInfo.HorseAppearance != null)
            animalInfo.HorseAppearance.SetAppearanceFromIDs(animalSaveInfo.SaveHorseAppearance.ToHorseAppearanceIDs);

        // The SetState calls sit between StartLoadingNeeds and NeedsLoaded.
        internalState.StartLoadingNeeds();
        internalState.SetState(animalSaveInfo.Health, AnimalNeedType.Health);
        internalState.SetState(animalSaveInfo.Thirst, AnimalNeedType.Thirst);
        internalState.SetState(animalSaveInfo.Hunger, AnimalNeedType.Hunger);
        internalState.SetState(animalSaveInfo.Bladder, AnimalNeedType.Bladder);
        // The single Hygiene value is used only when no per-part hygiene parameters were saved.
        // Otherwise HygieneController.LoadData restores them below.
        if (animalSaveInfo.HygieneParameters == null || animalSaveInfo.HygieneParameters.Count == 0)
        {
            internalState.SetState(animalSaveInfo.Hygiene, AnimalNeedType.Hygiene);
        }
        internalState.SetState(animalSaveInfo.Fun, AnimalNeedType.Fun);
        internalState.SetState(animalSaveInfo.GeneralStatus, AnimalNeedType.GeneralStatus);
        internalState.LoadAnimalStatusesModifiers(animalSaveInfo.AnimalStatusesModifiers);
        internalState.SetStartGeneralStatus(animalSaveInfo.StartGeneralStatus);
        internalState.NeedsLoaded();
        animalInfo.HygieneController.LoadData(animalSaveInfo.HygieneParameters);
        // The agent stays off during loading. PastLoadAnimal turns it back on two frames later
        // only when StationID is 0.
        animalInfo.AnimalBehaviourController.ToggleAgent(false);
        // Only animals saved as adopted by the player are handed to PlayerAdoptionsManager.
        if (animalSaveInfo.SavePlayerAdoptionInfo != null && animalSaveInfo.SavePlayerAdoptionInfo.IsAdopted)
        {
            animalInfo.PlayerOwnAdoptionInfo = animalSaveInfo.SavePlayerAdoptionInfo;
            _playerAdoptions.AddLoadedAdoptedAnimal(animalInfo);
        }

        StartCoroutine(PastLoadAnimal(animalSaveInfo, animalInfo));

        return animalInfo;
    }

    private IEnumerator PastLoadAnimal(AnimalSaveInfo animal, AnimalInfo animalObject)
    {
        // The instantiated object has been through its first frame before wounds, breaks and
        // diseases are loaded.
        yield return new WaitForEndOfFrame();
        animalObject.InternalState.SetMaxInteractionRepeat(animal.MaxInteractionRepeats);
        animalObject.Wounds.Initialize(false, false);
        animalObject.Breaks.Initialize(false);
        animalObject.Wounds.LoadWounds(animal.Wounds, animal.StuckItems);
        animalObject.Breaks.Load(animal.BreaksIDs, animal.BandagedIDs);
        animalObject.DiseasesController.LoadDiseases(animal.Diseases);
        animalObject.IconID = animal.IconID;
        
        // One more frame passes before the agent is re-enabled. An animal with a non-zero
        // StationID keeps its agent disabled.
        yield return null;
        if (animal.StationID == 0)
        {
            animalObject.AnimalBehaviourController.ToggleAgent(true);
        }
    }

    /// <summary>
    /// Builds a fresh array from the list, so AnimalSave always reflects the list at save time.
    /// Entries whose AnimalInfo is null, such as destroyed Unity objects, are left out.
    /// </summary>
    private void SaveGame()
    {
        List<AnimalSaveInfo> animalSaveInfos = new List<AnimalSaveInfo>();
        for (int i = 0; i < _myAnimalInfos.Count; i++)
        {
            var animalInfo = _myAnimalInfos[i].AnimalInfo;
            if (animalInfo == null)
                continue;
            var animalSaveInfo = new AnimalSaveInfo(animalInfo, animalInfo.PrefabId);
            animalSaveInfos.Add(animalSaveInfo);
        }
        _saveLoadManager.SaveData.AnimalSave = null;
        _saveLoadManager.SaveData.AnimalSave = animalSaveInfos.ToArray();
    }
    
    /// <summary>
    /// Resolves the entry either from the event's Animal or by searching the list for its
    /// AnimalInfo. It disables the AI, destroys any equipment and destroys the GameObject. Humans
    /// tied to the animal's key are removed first.
    /// </summary>
    private void DestroyAnimal(DestroyAnimalEvent animal)
    {
        var animalInfo = animal.Animal;
        _humansDatabase.RemoveAllHumansWithAnimal(animal.AnimalInfo.Key);
        if (animalInfo == null && animal.AnimalInfo == null) return;
        if (animalInfo == null)
        {
            foreach (var a in _myAnimalInfos)
                if (a.AnimalInfo == animal.AnimalInfo)
                {
                    animalInfo = a;
                    break;
                }
        }

        animalInfo.AnimalInfo.AnimalAI.EnableAI(false);
        animalInfo.AnimalInfo.AnimalAI.enabled = false;
        DestroyAnimalsEquipment(animalInfo.AnimalInfo);
        // An entry not in the list only has its object destroyed. No list change and no update
        // event follow.
        if (_myAnimalInfos.Contains(animalInfo) == false)
        {
            Destroy(animalInfo.AnimalInfo.gameObject);
            return;
        }
        var id = _myAnimalInfos.IndexOf(animalInfo);
        Destroy(_myAnimalInfos[id].AnimalInfo.gameObject);
        _myAnimalInfos.RemoveAt(id);
        _signalBus.Fire<UpdateListsOfAdoptedAnimalsEvent>();
    }

    private void DestroyAnimalsEquipment(AnimalInfo animal)
    {
        var equipment = animal.AnimalEquipment;
        // Equipment is optional, and an animal without it has nothing extra to destroy.
        if (equipment == null)
            return;
        
        equipment.DestroyAll();
    }

    /// <summary>
    /// Registers an animal already in the scene, and an animal whose entry is already listed is
    /// ignored. It creates the entry if missing and links the entry and the AnimalInfo both ways.
    /// Only unnamed dogs and cats get a random name, so other types keep an empty name.
    /// </summary>
    public void AddNewAnimalFromScene(AnimalInfo animal)
    {
        if (animal.MyAdoptedAnimalInfo != null && _myAnimalInfos.Contains(animal.MyAdoptedAnimalInfo))
            return;
        if (animal.MyAdoptedAnimalInfo == null)
            animal.MyAdoptedAnimalInfo = new AdoptedAnimalInfo();
        if (animal.Type == AnimalType.Dog && animal.Name.Length == 0)
            animal.Initialize(animal.Type,
                GetPetName.GetRandomAnimalNameByType(AnimalType.Dog), animal.MyAdoptedAnimalInfo.Id);
        if (animal.Type == AnimalType.Cat && animal.Name.Length == 0)
            animal.Initialize(animal.Type,
                GetPetName.GetRandomAnimalNameByType(AnimalType.Cat), animal.MyAdoptedAnimalInfo.Id);
        animal.MyAdoptedAnimalInfo.AnimalInfo = animal;
        _myAnimalInfos.Add(animal.MyAdoptedAnimalInfo);
        _signalBus.Fire<UpdateListsOfAdoptedAnimalsEvent>();
    }
    
    /// <summary>
    /// The entry's AnimalInfo must be set, because it receives the back-link to the entry.
    /// </summary>
    public void AddAnimalToDataBase(AdoptedAnimalInfo adoptedAnimalInfo)
    {
        if (_myAnimalInfos.Contains(adoptedAnimalInfo))
            return;
        adoptedAnimalInfo.AnimalInfo.MyAdoptedAnimalInfo = adoptedAnimalInfo;
        _myAnimalInfos.Add(adoptedAnimalInfo);
        _signalBus.Fire<UpdateListsOfAdoptedAnimalsEvent>();
    }

    /// <summary>
    /// Returns the nearest other listed animal that is not sick and shares both CurrentLocation and
    /// ObjectOfLocation. It must also offer an AI action whose exact type is T, so subclasses of T
    /// do not match. Returns null when none qualifies.
    /// </summary>
    public AnimalInfo FindAnimalToPlayWith<T>(AnimalInfo animalInfo)
    {
        bool FoundDesiredAction(AnimalInfo animal)
        {
            foreach (var action in animal.AnimalAI.GetActions())
                if (action.GetType() == typeof(T))
                    return true;
            return false;
        }
        
        AnimalInfo foundAnimal = null;
        // Squared distances keep the same ordering as real distances without a square root.
        var minDistance = float.PositiveInfinity; //distance squared
        foreach (var animal in GetAnimals())
        {
            if (animal.AnimalInfo == animalInfo)
                continue;
            // A different-type animal is skipped only when its AI is disabled. Same-type animals
            // pass whatever their AI state.
            if (animal.AnimalInfo.Type != animalInfo.Type &&
                animal.AnimalInfo.AnimalAI.AiEnabled == false)
                continue;
            if (animal.AnimalInfo.AnimalAI.IsSick())
                continue;
            if (animal.AnimalInfo.LocationChecker.CurrentLocation != animalInfo.LocationChecker.CurrentLocation)
                continue;
            if (animal.AnimalInfo.LocationChecker.ObjectOfLocation != animalInfo.LocationChecker.ObjectOfLocation)
                continue;

            if (!FoundDesiredAction(animal.AnimalInfo))
                continue;
            var distance = (animal.AnimalInfo.gameObject.transform.position - animalInfo.gameObject.transform.position)
                .sqrMagnitude;
            if (distance < minDistance)
            {
                minDistance = distance;
                foundAnimal = animal.AnimalInfo;
            }
        }

        return foundAnimal;
    }

    /// <summary>
    /// Returns the live list, so changes made by callers change the database itself.
    /// </summary>
    public List<AdoptedAnimalInfo> GetAnimals()
    {
        return _myAnimalInfos;
    }

    public AnimalInfo GetTutorialAnimal()
    {
        // The first dog or cat in list order, or null when there is none.
        return _myAnimalInfos.FirstOrDefault(a => a.AnimalInfo != null && (a.AnimalInfo.Type == AnimalType.Dog || a.AnimalInfo.Type == AnimalType.Cat))?.AnimalInfo;
    }

    public int GetAnimalsCount()
    {
        return _myAnimalInfos.Count;
    }
    
    /// <summary>
    /// Returns -1 when no AdoptionManager was injected. Otherwise it adds animals in the middle of
    /// adoption to the listed ones: 2 listed dogs plus 1 being adopted gives 3.
    /// </summary>
    public int GetAnimalsOfTypeCount(AnimalType type)
    {
        if (_adoptionManager == null)
            return -1;
        int animalsCount = 0;
        foreach (var animal in _myAnimalInfos)
        {
            if (animal.AnimalInfo.Type == type)
                animalsCount++;
        }
        
        animalsCount += _adoptionManager.GetNumberOfAnimalsDuringAdoption(type);
        return animalsCount;
    }

    public int GetSickAnimalsCount()
    {
        int sickCount = 0;
        for (int i = 0; i < _myAnimalInfos.Count; i++)
            if (_myAnimalInfos[i].AnimalInfo.DiseasesController.IsSick())
                sickCount++;

        return sickCount;
    }

    /// <summary>
    /// Linear search that returns the first animal with a matching Key, or null.
    /// </summary>
    public AnimalInfo GetAnimalByKey(string key)
    {
        for (int i = 0; i < _myAnimalInfos.Count; i++)
        {
            if (_myAnimalInfos[i].AnimalInfo.Key == key)
                return _myAnimalInfos[i].AnimalInfo;
        }

        return null;
    }

    /// <summary>
    /// Registers every scene AnimalInfo not yet in the list. Each addition fires its own update
    /// event through AddNewAnimalFromScene.
    /// </summary>
    public void FindAnimalsOnScene()
    {
        var animals = FindObjectsOfType<AnimalInfo>();
        if (animals == null || animals.Length == 0)
            return;
        for (int i = 0; i < animals.Length; i++)
        {
            AdoptedAnimalInfo finded = null;
            if (_myAnimalInfos.Count > 0)
                finded = _myAnimalInfos.Find(x=>x.AnimalInfo == animals[i]);
            if (finded == null)
                AddNewAnimalFromScene(animals[i]);
        }
    }
}

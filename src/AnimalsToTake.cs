/*
 * Keeps the live list of animals offered for adoption and fills, ages and saves it. Ten frames
 * after Start it seeds four or five random animals if the list is still empty. It then schedules
 * GenerateAnimalsRepeatedly, which adds one pet and one horse-side animal per interval and
 * reschedules itself. Every frame, Update counts down each entry's Timer, drops expired entries
 * and tops the list up when horses or pets run out. _lockedAnimalTypes is the shared filter that
 * keeps types out of random generation; signals lock and unlock types, force or remove entries,
 * and drive save and load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

public class AnimalsToTake : MonoBehaviour
{
    /// <summary>
    /// Used only for the ID ranges in GenerateAnimalOfType; icon IDs come from _animalsFiles, which
    /// has the same type.
    /// </summary>
    [Inject] private readonly AnimalsFiles _animalsDataBase;
    [Inject] private readonly SaveLoadGameManager _saveLoadManager;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AnimalSetting _animalSetting;
    [Inject] private readonly ShelterDatabase _shelterDatabase;
    [Inject] private readonly AnimalsToTakeInDifficulty _difficultySettings;
    [Inject] private readonly ReputationManager _reputation;
    [Inject] private readonly AnimalsFiles _animalsFiles;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly DLCManager _dlcManager;
    
    /// <summary>
    /// Each entry stores its type as the AnimalType name string and a Timer in seconds. Because
    /// Unity serializes this list, entries present at start make LateStart skip random seeding.
    /// </summary>
    [SerializeField] private List<AnimalToTakeInfo> _animalsToAdopt = new List<AnimalToTakeInfo>();
    
    private float _listCheckInterval = 1f;
    private float _checkTimeLeft = 1f;

    private AnimalTypeRandomizer _animalTypeRandomizer;
    
    /// <summary>
    /// Types listed here are passed to the randomizer as excluded. Locking appends with AddRange,
    /// so a type can appear more than once.
    /// </summary>
    private List<AnimalType> _lockedAnimalTypes = new List<AnimalType>();
    
    private void Awake()
    {
        // Created in Awake so GetRandomAnimal has a randomizer; without one, GetRandomAnimal logs
        // and returns null.
        _animalTypeRandomizer = new AnimalTypeRandomizer(_dlcManager, _shelterDatabase);
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Subscribe<AddSpecifiedAnimalToTakeEvent>(ForceSpecifiedAnimal);
        _signalBus.Subscribe<ToggleLockRandomAnimalsToTakeEvent>(ToggleLockGenerateAnimals);
        _signalBus.Subscribe<RemoveAllAnimalsToTakeEvent>(RemoveAnimalsToTake);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<AddSpecifiedAnimalToTakeEvent>(ForceSpecifiedAnimal);
        _signalBus.Unsubscribe<ToggleLockRandomAnimalsToTakeEvent>(ToggleLockGenerateAnimals);
        _signalBus.Unsubscribe<RemoveAllAnimalsToTakeEvent>(RemoveAnimalsToTake);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
    }

    private void Start()
    {
        StartCoroutine(LateStart());
    }

    private IEnumerator LateStart()
    {
        // If a load fills the list during these ten frames, the empty check below skips random
        // seeding.
        for (int i = 0; i < 10; i++)
        {
            yield return null;    
        }

        if (_animalsToAdopt.Count == 0)
        {
            LoadAnimalsRandomly();
        }
        
        // The first wave waits a delay drawn between the x and y of NewAnimalsThreshold; later
        // waves reuse the same range.
        Invoke(nameof(GenerateAnimalsRepeatedly), 
            UnityEngine.Random.Range(_animalSetting.NewAnimalsThreshold.x, _animalSetting.NewAnimalsThreshold.y));
    }

    private void Update()
    {
        // Timers run first, so an entry that expires this frame no longer counts in the top-up
        // check.
        CalculateTimeOut();
        CheckIfThereIsNoAnimals();
    }
    
    private void LoadGame()
    {
        // An array of saved locks takes precedence. If only the boolean flag is set, all four pet
        // types are locked. Otherwise nothing is locked.
        AnimalType[] locked = new AnimalType[0];
        if (_saveLoadManager.SaveData.AnimalTypesToAdoptRandomizingLocked != null)
        {
            locked = _saveLoadManager.SaveData.AnimalTypesToAdoptRandomizingLocked;
        }
        else if (_saveLoadManager.SaveData.AnimalsToAdoptRandomizingLocked)
        {
            locked = new[] {AnimalType.Cat, AnimalType.Dog, AnimalType.Kitten, AnimalType.Puppy,};
        }
        
        // These unlock events reach ToggleLockGenerateAnimals, which generates animals. The lock
        // list it edits is replaced a few lines below.
        if(_saveLoadManager.SaveData.Version == 10 && _gameplaySettings.AnimalOnStart == AnimalType.None)
        {
            _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, new AnimalType[] 
                {AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten}));
            _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, new AnimalType[]
                {AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten}));
        }

        _lockedAnimalTypes = locked.ToList();
        
        // Without a mission save, no type stays locked, whatever the saved locks say.
        if (_saveLoadManager.SaveData.MissionSave == null)
        {
            _lockedAnimalTypes.Clear();
        }
        
        // A non-empty saved list replaces the current one entirely. An empty one falls back to
        // random seeding.
        if (_saveLoadManager.SaveData.AnimalsToAdopt.Length > 0)
        {
            ClearListOfAnimals();
            _animalsToAdopt = new List<AnimalToTakeInfo>(_saveLoadManager.SaveData.AnimalsToAdopt);

            // Walks backwards so that removing an entry does not skip the next one.
            for (int i = _animalsToAdopt.Count - 1; i >= 0; i--)
            {
                if (_animalsToAdopt[i].Type == nameof(AnimalType.None))
                {
                    Debug.LogError("Animal of tyle 'None' detected in loaded data. Removing.");
                    _animalsToAdopt.Remove(_animalsToAdopt[i]);
                }
            }
            
            _signalBus.Fire(new UpdateListsOfAnimalsToAdoptInDevicesEvent());
        }
        else
        {
            LoadAnimalsRandomly();
        }
    }

    private void SaveGame()
    {
        _saveLoadManager.SaveData.AnimalsToAdopt = new AnimalToTakeInfo[_animalsToAdopt.Count];
        _saveLoadManager.SaveData.AnimalsToAdopt = _animalsToAdopt.ToArray();
        // Read back as AnimalTypesToAdoptRandomizingLocked in LoadGame.
        _saveLoadManager.SaveData.AnimalTypesToAdoptRandomizingLocked = _lockedAnimalTypes.ToArray();
    }
    
    private void CheckIfThereIsNoAnimals()
    {
        // Horses are matched by comparing the stored type string with the enum name.
        int horsesCount = _animalsToAdopt.Where(animal => animal.Type == AnimalType.Horse.ToString()).Count();
        
        // This runs every frame while no horse is listed, so SpawnHorse's chance roll repeats each
        // frame. With a chance of 0.01, a horse appears after about 100 frames on average.
        if (_lockedAnimalTypes.Contains(AnimalType.Horse) == false 
            && horsesCount == 0)
            SpawnHorse();
        
        // The delayed refill needs no pet type locked, no non-horse entry and no refill already
        // pending. The IsInvoking guard stops refills from stacking. The integer Range gives a
        // whole-second delay from 10 to 14.
        if (_lockedAnimalTypes.Contains(AnimalType.Dog) == false
            && _lockedAnimalTypes.Contains(AnimalType.Cat) == false
            && _lockedAnimalTypes.Contains(AnimalType.Kitten) == false
            && _lockedAnimalTypes.Contains(AnimalType.Puppy) == false
            && _animalsToAdopt.Count - horsesCount == 0
            && IsInvoking(nameof(CreateAnimalIfEmpty)) == false)
            Invoke(nameof(CreateAnimalIfEmpty), UnityEngine.Random.Range(10, 15));
    }

    private void CreateAnimalIfEmpty()
    {
        // Reads the locks when the delayed call fires, so a lock set during the wait still
        // applies.
        GenerateAnimal(_lockedAnimalTypes);
    }
    
    private void RemoveAnimalsToTake(RemoveAllAnimalsToTakeEvent myEvent)
    {
        RemoveAnimalsToTake(myEvent.Types);
    }
    
    /// <summary>
    /// Matches on type-name strings. Each removal goes through RemoveAnimal, so one update event
    /// fires per removed entry.
    /// </summary>
    private void RemoveAnimalsToTake(List<AnimalType> types)
    {
        List<String> typesOfAnimals = types.Select(type => type.ToString()).ToList();
       
        for (int i = _animalsToAdopt.Count - 1; i > - 1; i--)
        {
            AnimalToTakeInfo animal = _animalsToAdopt[i];
            if(typesOfAnimals.Contains(animal.Type))
            {
                RemoveAnimal(animal);
            }
        }
    }
    
    /// <summary>
    /// Locking removes matching entries without any update event. Unlocking generates a batch now
    /// and another batch 20 seconds later.
    /// </summary>
    private void ToggleLockGenerateAnimals(ToggleLockRandomAnimalsToTakeEvent myEvent)
    {
        if (myEvent.Lock)
        {
            _lockedAnimalTypes.AddRange(myEvent.Types);
            RemoveAnimalOfType(myEvent.Types);
        }
        else
        {
            myEvent.Types.ForEach(type => _lockedAnimalTypes.Remove(type));
            LoadAnimalsRandomly();
            Invoke(nameof(LoadAnimalsRandomly), 20f);
        }
    }

    /// <summary>
    /// Unlike RemoveAnimalsToTake, this fires no update event to devices.
    /// </summary>
    private void RemoveAnimalOfType(List<AnimalType> types)
    {
        List<string> typesName = types.Select(type => type.ToString()).ToList();
        for (int i = _animalsToAdopt.Count - 1; i > - 1; i--)
        {
            if (typesName.Contains(_animalsToAdopt[i].Type))
            {
                _animalsToAdopt.RemoveAt(i);
            }
        }
    }
    
    /// <summary>
    /// Each entry's Timer loses the frame's deltaTime. The reverse loop keeps indices valid when
    /// RemoveAnimal drops an entry whose Timer reached zero or below.
    /// </summary>
    private void CalculateTimeOut()
    {
        if(_animalsToAdopt.Count == 0) return;

        for (int i = _animalsToAdopt.Count - 1; i > - 1; i--)
        {
            AnimalToTakeInfo animal = _animalsToAdopt[i];
            
            animal.Timer -= Time.deltaTime;
            
            if (animal.Timer <= 0)
            {
                RemoveAnimal(animal);
            }
        }
    }

    private void LoadAnimalsRandomly()
    {
        // The integer Range excludes its maximum, so this makes 4 or 5 attempts. Fewer entries
        // appear when the randomizer yields None.
        int animalCountOnStart = UnityEngine.Random.Range(4, 6);
        for (int i = 0; i < animalCountOnStart; i++)
        {
            GenerateAnimal(_lockedAnimalTypes);
        }
    }

    /// <summary>
    /// Adds the given entry as is, with no lock check. The notification is always NewDog.
    /// </summary>
    private void ForceSpecifiedAnimal(AddSpecifiedAnimalToTakeEvent myEvent)
    {
        _animalsToAdopt.Add(myEvent.AnimalToTakeInfo);
        _signalBus.Fire(new SendNotificationEvent(NotificationType.NewDog));
        _signalBus.Fire(new UpdateListsOfAnimalsToAdoptInDevicesEvent());
    }

    /// <summary>
    /// A null lock array counts as empty. Returns null when the randomizer is missing or picks
    /// None; otherwise returns a fresh animal that is not added to the list.
    /// </summary>
    public AnimalToTakeInfo GetRandomAnimal(AnimalType[] lockedAnimals)
    {
        if (lockedAnimals == null)
            lockedAnimals = new AnimalType[0];
        
        if (_animalTypeRandomizer == null)
        {
            Debug.Log($"{typeof(AnimalTypeRandomizer)} is null, but you are trying to use it");
            return null;
        }

        AnimalType randType = _animalTypeRandomizer.RandomizeAnimalType(lockedTypes: lockedAnimals.ToList());

        if (randType == AnimalType.None)
        {
            return null;
        }
        
        return GenerateAnimalOfType(randType);
    }

    /// <summary>
    /// Returns true as soon as one entry is neither dirty, hurt nor sick. An empty list gives
    /// false.
    /// </summary>
    private bool HealthyAndCleanAnimalExist()
    {
        for (int i = 0; i < _animalsToAdopt.Count; i++)
        {
            AnimalToTakeInfo animal = _animalsToAdopt[i];

            if (animal.IsDirty == false && animal.IsHurt == false && animal.IsSick == false)
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// Returns the live list itself, so callers that change it change this component's state.
    /// </summary>
    public List<AnimalToTakeInfo> GetAnimals()
    {
        return _animalsToAdopt;
    }

    /// <summary>
    /// An entry not in the list is ignored and no update event fires.
    /// </summary>
    public void RemoveAnimal(AnimalToTakeInfo animal)
    {
        if (_animalsToAdopt.Contains(animal) == false)
        {
            return;
        }
        
        _animalsToAdopt.Remove(animal);
        _signalBus.Fire(new UpdateListsOfAnimalsToAdoptInDevicesEvent());
    }
    

    private void SpawnHorse()
    {
        // The DLC check comes first. Then Random.value in 0 to 1 must not exceed
        // NewHorseSpawnChance; for example, chance 0.3 and roll 0.45 spawns nothing.
        if(_dlcManager.IsDLCAvailable(DLCName.Horses) == false) return;
        
        if (UnityEngine.Random.value > _animalSetting.NewHorseSpawnChance)
        {
            return;
        }
        
        AnimalToTakeInfo newHorse = GenerateAnimalOfType(AnimalType.Horse);
        
        _animalsToAdopt.Add(newHorse);
        _signalBus.Fire(new UpdateListsOfAnimalsToAdoptInDevicesEvent());
    }
    
    AnimalToTakeInfo GenerateAnimalOfType(AnimalType type)
    {
        AnimalToTakeInfo animalToTake = new AnimalToTakeInfo();
        // Difficulty comes from the reputation of the horse shelter for horses and from the main
        // shelter's for every other type.
        ShelterName shelterName = type != AnimalType.Horse ? ShelterName.Main : ShelterName.Horses;

        AnimalsToTakeDifficultySetting difficulty =
            _difficultySettings.GetDifficulty(_reputation.GetReputationLevel(shelterName));

        // Checked before the new animal joins any list. When no healthy, clean animal is on offer,
        // this one is made fully healthy and clean.
        bool healthyAndCleanExist = HealthyAndCleanAnimalExist();

        animalToTake.Health = 100;
        animalToTake.Hunger = difficulty.RandomHunger;
        animalToTake.Thirst = difficulty.RandomThirst;
        animalToTake.Fun = difficulty.RandomFun;
        animalToTake.Bladder = difficulty.RandomBladder;
        animalToTake.Timer = difficulty.RandomTimeout;
        animalToTake.GeneralStatus = difficulty.RandomGeneralStatus;
        
        bool isHorse = type == AnimalType.Horse;
        
        if (healthyAndCleanExist)
        {
            animalToTake.Cleanliness = difficulty.RandomCleanliness;
            
            animalToTake.WoundChance = difficulty.RandomWoundChance;
            // Chances are percentages. Range(0, 100) yields 0 to 99, so a WoundChance of 25 hits
            // on 25 of 100 values.
            animalToTake.IsWounded = UnityEngine.Random.Range(0, 100) < animalToTake.WoundChance;
            // Horses and the disease block never get wounds, pounded items or broken limbs.
            if (_gameplaySettings.BlockAnimalDisease | isHorse)
                animalToTake.IsWounded = false;

            animalToTake.PoundChance = difficulty.RandomPoundChance;
            animalToTake.HasPoundedItem = UnityEngine.Random.Range(0, 100) < animalToTake.PoundChance;
            if (_gameplaySettings.BlockAnimalDisease | isHorse)
                animalToTake.HasPoundedItem = false;
            
            animalToTake.BreakChance = difficulty.RandomBreakChance;
            animalToTake.HasBrokenLimb = UnityEngine.Random.Range(0, 100) < animalToTake.BreakChance;
            if (_gameplaySettings.BlockAnimalDisease | isHorse)
                animalToTake.HasBrokenLimb = false;
            
            // Sickness comes from a separate health roll, while Health itself stays 100. The
            // disease block clears sickness, but horses can still be sick.
            animalToTake.IsDirty = animalToTake.Cleanliness < _animalSetting.MinHygiene;
            animalToTake.IsSick = difficulty.RandomHealth < _animalSetting.MinHealth;
            animalToTake.IsHurt = animalToTake.IsWounded || animalToTake.HasPoundedItem || animalToTake.HasBrokenLimb;
            
            if (_gameplaySettings.BlockAnimalDisease)
                animalToTake.IsSick = false;
        }
        else
        {
            animalToTake.Cleanliness = 100;
            animalToTake.IsWounded = false;
            animalToTake.HasPoundedItem = false;
            animalToTake.HasBrokenLimb = false;
            animalToTake.IsSick = false;
            animalToTake.IsDirty = false;
            animalToTake.IsHurt = false;
        }

        animalToTake.Type = type.ToString();
        
        // ID indexes the matching list in _animalsDataBase. Puppies take dog names and kittens
        // take cat names.
        if (type == AnimalType.Dog)
        {
            animalToTake.ID = UnityEngine.Random.Range(0, _animalsDataBase.Dogs.Count);
            animalToTake.Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Dog);
            animalToTake.IconID = _animalsFiles.GetRandomAnimalIconID(type);
        }
        else if (type == AnimalType.Cat)
        {
            animalToTake.ID = UnityEngine.Random.Range(0, _animalsDataBase.Cats.Count);
            animalToTake.Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Cat);
            animalToTake.IconID = _animalsFiles.GetRandomAnimalIconID(type);
        }
        else if (type == AnimalType.Puppy)
        {
            animalToTake.ID = UnityEngine.Random.Range(0, _animalsDataBase.PuppiesAll.Count);
            animalToTake.Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Dog);
            animalToTake.IconID = _animalsFiles.GetRandomAnimalIconID(type);
        }
        else if (type == AnimalType.Kitten)
        {
            animalToTake.ID = UnityEngine.Random.Range(0, _animalsDataBase.KittiesAll.Count);
            animalToTake.Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Cat);
            animalToTake.IconID = _animalsFiles.GetRandomAnimalIconID(type);
        }
        else if (type == AnimalType.Horse)
        {
            animalToTake.ID = UnityEngine.Random.Range(0, _animalsDataBase.HorsesAll.Count);
            animalToTake.Name = GetPetName.GetRandomAnimalNameByType(AnimalType.Horse);
            animalToTake.IconID = _animalsFiles.GetRandomAnimalIconID(type);
        }
        else
        {
            // An unexpected type is still returned, with ID, Name and IconID left unset.
            Debug.LogError($"{typeof(AnimalType)} should not be '{type}'.");
        }
        
        animalToTake.ToTakeHistoryKey = TranslationKeys.RandomToTakeHistoryKey();
        return animalToTake;
    }

    private void GenerateAnimalsRepeatedly()
    {
        // Both lists copy the current locks. The first also excludes horses and the second also
        // excludes the four pet types, so each wave rolls one animal from each side.
        List<AnimalType> locked = new List<AnimalType>(_lockedAnimalTypes);
        List<AnimalType> lockedPets = new List<AnimalType>(_lockedAnimalTypes);

        if (lockedPets.Contains(AnimalType.Dog) == false)
            lockedPets.Add(AnimalType.Dog);
        if (lockedPets.Contains(AnimalType.Cat) == false)
            lockedPets.Add(AnimalType.Cat);
        if (lockedPets.Contains(AnimalType.Puppy) == false)
            lockedPets.Add(AnimalType.Puppy);
        if (lockedPets.Contains(AnimalType.Kitten) == false)
            lockedPets.Add(AnimalType.Kitten);

        if (locked.Contains(AnimalType.Horse) == false)
            locked.Add(AnimalType.Horse);

        GenerateAnimal(locked);
        GenerateAnimal(lockedPets);
        // Reschedules itself, so waves keep coming at random intervals from the same range.
        Invoke(nameof(GenerateAnimalsRepeatedly), 
            UnityEngine.Random.Range(_animalSetting.NewAnimalsThreshold.x, _animalSetting.NewAnimalsThreshold.y));
    }

    private void GenerateAnimal(List<AnimalType> lockedAnimalTypes = null)
    {
        AnimalToTakeInfo newAnimal = GetRandomAnimal(lockedAnimalTypes?.ToArray());

        if (newAnimal == null)
        {
            return;
        }
        _animalsToAdopt.Add(newAnimal);
        // Only Cat gets NewCat; every other type, kittens and horses included, sends NewDog.
        _signalBus.Fire(new SendNotificationEvent(
            newAnimal.Type == AnimalType.Cat.ToString() ? NotificationType.NewCat : NotificationType.NewDog));
        _signalBus.Fire(new UpdateListsOfAnimalsToAdoptInDevicesEvent());
    }

    private void ClearListOfAnimals()
    {
        _animalsToAdopt.Clear();
    }

    /// <summary>
    /// Neither adopt method adds to the list. The animal goes out in PassAnimalToTakeInEvent, and
    /// here it may be null when no type can be picked.
    /// </summary>
    public void GenerateAndAdoptRandomAnimal()
    {
        _signalBus.Fire(new PassAnimalToTakeInEvent
        {
            AnimalToTake = GetRandomAnimal(_lockedAnimalTypes.ToArray())
        });
    }

    public void GenerateAndAdoptAnimalOfType(AnimalType type)
    {
        _signalBus.Fire(new PassAnimalToTakeInEvent
        {
            AnimalToTake = GenerateAnimalOfType(type)
        });
    }
}

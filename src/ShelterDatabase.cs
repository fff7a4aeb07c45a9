/*
 * Keeps the shelter's lists of placed modules and registered cages up to date from signal-bus
 * events, and answers counting and capacity queries from those lists. Placement, demolition and
 * cage register events edit the two lists. Save and load events copy the surgery, washing and
 * tablet flags to and from the save data. Capacity checks compare cage slot totals with animal
 * counts from the injected animal database. Unlock checks compare a level with the reputation
 * manager's level for a shelter. Handlers are subscribed in OnEnable and removed in OnDisable, so
 * the lists only change while the component is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ShelterDatabase : MonoBehaviour
{
    /// <summary>
    /// Filled at runtime by placement events on top of any inspector entries; the count and lookup
    /// queries below read it directly.
    /// </summary>
    [SerializeField] List<Placeable> _modules = new List<Placeable>();
    [SerializeField] List<Cage> _cages = new List<Cage>();
    
    [Inject] private readonly MyAnimalsDataBase _animals;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
    [Inject] private readonly DLCManager _dLCManager;
    [Inject] private readonly ReputationManager _reputationManager;

    private bool _surgeryAvailable;
    private bool _washingModuleAvailable;
    private bool _tabletAvailable;

    /// <summary>
    /// Running total changed by signed deltas from ChangeSyringesSamplersCountEvent and compared
    /// with the sick animal count in IsResearchAvailable.
    /// </summary>
    private int _syringesForBlood;

    /// <summary>
    /// Last level received through RefreshShelterReputationEvent; it is written to the save as
    /// UpgradeLevel.
    /// </summary>
    private int _reputationLevel = 0;

    public bool SurgeryAvailable { get { return _surgeryAvailable; } }
    public bool WashingModuleAvailable { get { return _washingModuleAvailable; } }
    public bool TabletAvailable { get { return _tabletAvailable; } }
    public List<Placeable> Modules { get => _modules; }

    /// <summary>
    /// Each subscription here has a matching Unsubscribe in OnDisable, so a disabled component
    /// stops reacting to events.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<SecondLoadGameEvent>(Load);
        _signalBus.Subscribe<PlaceableDragEvent>(TryToAddModule);
        _signalBus.Subscribe<DemolishEvent>(TryToDeleteModule);
        _signalBus.Subscribe<ChangeSyringesSamplersCountEvent>(ChangeSyringeSamplersCount);
        _signalBus.Subscribe<RefreshShelterReputationEvent>(RefreshReputationLevel);
        _signalBus.Subscribe<RegisterCageEvent>(AddCage);
        _signalBus.Subscribe<UnregisterCageEvent>(DeleteCage);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(Load);
        _signalBus.Unsubscribe<PlaceableDragEvent>(TryToAddModule);
        _signalBus.Unsubscribe<DemolishEvent>(TryToDeleteModule);
        _signalBus.Unsubscribe<ChangeSyringesSamplersCountEvent>(ChangeSyringeSamplersCount);
        _signalBus.Unsubscribe<RefreshShelterReputationEvent>(RefreshReputationLevel);
        _signalBus.Unsubscribe<RegisterCageEvent>(AddCage);
        _signalBus.Unsubscribe<UnregisterCageEvent>(DeleteCage);
    }

    /// <summary>
    /// Only a finished placement registers a module: canceled drags, drags still in progress, null
    /// placeables and placeables already listed all return before any event is fired. Each new
    /// module fires ModuleBuildEvent and PassActionEvent, and surgery and shower modules also set
    /// their flags.
    /// </summary>
    public void TryToAddModule(PlaceableDragEvent moduleDragEvent)
    {
        if (moduleDragEvent.IsCanceling)
            return;

        if (moduleDragEvent.IsBeingDragged)
            return;

        if (moduleDragEvent.Placable == null)
            return;

        if (_modules.Contains(moduleDragEvent.Placable))
            return;

        _modules.Add(moduleDragEvent.Placable);

        _signalBus.Fire(new ModuleBuildEvent() { Function = moduleDragEvent.Placable.Info.Function, Built = true });
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.ModulePlaced, Id = moduleDragEvent.Placable.Info.ID });

        if (moduleDragEvent.Placable.Info.Function == ModuleFunctionType.Surgery)
        {
            // Only the first surgery module fires VetBuildEvent; later ones return here after the
            // two general events have already been fired.
            if (_surgeryAvailable)
            return;

            _surgeryAvailable = true;
            _signalBus.Fire(new VetBuildEvent());
        }

        if (moduleDragEvent.Placable.Info.Function == ModuleFunctionType.Shower)
        {
            _washingModuleAvailable = true;
        }
    }

    /// <summary>
    /// Built = false is fired only when the removed module was the last of its function: with two
    /// showers, removing one fires nothing. The surgery and washing flags keep their values.
    /// </summary>
    public void TryToDeleteModule(DemolishEvent moduleDragEvent)
    {
        if (moduleDragEvent.Placable == null)
            return;

        if (!_modules.Contains(moduleDragEvent.Placable))
            return;

        _modules.Remove(moduleDragEvent.Placable);

        if (GetNumberOfModulesOfType(moduleDragEvent.Placable.Info.Function) == 0)
            _signalBus.Fire(new ModuleBuildEvent() { Function = moduleDragEvent.Placable.Info.Function, Built = false });
    }    
    
    /// <summary>
    /// Registering the same cage twice leaves one entry, so its slots are not counted twice.
    /// </summary>
    public void AddCage(RegisterCageEvent myEvent)
    {
        if (_cages.Contains(myEvent.Cage) == false)
        {
            _cages.Add(myEvent.Cage);
        }
    }

    public void DeleteCage(UnregisterCageEvent myEvent)
    {
        if (_cages.Contains(myEvent.Cage))
        {
            _cages.Remove(myEvent.Cage);
        }
    }

    /// <summary>
    /// Modules whose location checker has no Location count for every shelter; located modules
    /// count only when their ShelterName matches.
    /// </summary>
    public int GetNumberOfModulesOfType(ModuleFunctionType moduleType, ShelterName shelterName)
    {
        int modulesCount = 0;

        for (int i = 0; i < _modules.Count; i++)
        {
            if (_modules[i].Info.LocationChecker.Location != null)
                if (_modules[i].Info.LocationChecker.ShelterName != shelterName)
                    continue;

            if (_modules[i].Info.Function == moduleType)
            {
                modulesCount++;
            }
        }

        return modulesCount;
    }

    /// <summary>
    /// Counts modules of one function across all shelters; TryToDeleteModule calls it after removal
    /// to detect that the last one is gone.
    /// </summary>
    public int GetNumberOfModulesOfType(ModuleFunctionType moduleType)
    {
        int modulesCount = 0;

        for (int i = 0; i < _modules.Count; i++)
        {
            if (_modules[i].Info.Function == moduleType)
            {
                modulesCount++;
            }
        }

        return modulesCount;
    }

    /// <summary>
    /// Only modules that are Building instances are checked, and the level must match exactly.
    /// </summary>
    public bool DoesHaveBuilding(BuildingType buildingType, int level)
    {
        foreach (var item in Modules)
        {
            Building building = item as Building;
            if (building == null)
                continue;

            if (building.BuildingType == buildingType && building.Info.Level == level)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Sums the animal slots of the cages of a type, taken and free: two cat cages of one slot each
    /// return 2.
    /// </summary>
    public int  GetNumberOfCagesOfType(ModuleFunctionType moduleType)
    {
        int modulesCount = 0;

        for (int i = 0; i < _cages.Count; i++)
        {
            if (_cages[i].FunctionType == moduleType)
            {
                modulesCount += _cages[i].GetFreeSlots() + _cages[i].AssignedAnimals.Count;
            }
        }

        return modulesCount;
    }    
    
    /// <summary>
    /// Enough means the slots are at least equal to the animals of that kind. Default always counts
    /// as enough, and a function with no case here counts as not enough.
    /// </summary>
    public bool IsEnoughCagesForAnimals(ModuleFunctionType type)
    {
        switch (type)
        {
            case ModuleFunctionType.CatCage:
                return IsEnoughCagesForCat();               
            case ModuleFunctionType.DogCage:
                return IsEnoughCagesForDog();              
            case ModuleFunctionType.KittenCage:
                return IsEnoughCagesForKittien();         
            case ModuleFunctionType.PuppyCage:
                return IsEnoughCagesForPuppy();             
            case ModuleFunctionType.HorseStall:
                return IsEnoughCagesForHorse();
            case ModuleFunctionType.Default:
                return true;
            default:
                return false;
        }
    }    
    
    /// <summary>
    /// Taking an animal needs strictly more slots than animals: with 3 cat slots and 3 cats,
    /// IsEnoughCagesForAnimals is true but this returns false. None is always allowed, and types
    /// with no case are refused.
    /// </summary>
    public bool AbleToTakeAnimal(AnimalType type)
    {
        switch (type)
        {
            case AnimalType.Cat:
                return AbleToTakeCat();               
            case AnimalType.Dog:
                return AbleToTakeDog();              
            case AnimalType.Kitten:
                return AbleToTakeKitty();         
            case AnimalType.Puppy:
                return AbleToTakePuppy();
            case AnimalType.None:
                return true;
            case AnimalType.Horse:
                return AbleToTakeHorse();
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Returns the first cage in list order that is not reserved, or null when every cage is
    /// reserved or none is registered.
    /// </summary>
    public Cage GetRandomEmptyCage()
    {
        return _cages.Find(cage => !cage.IsReserved);
    }

    private bool IsEnoughCagesForCat()
    {              
            return GetNumberOfCagesOfType(ModuleFunctionType.CatCage) >= _animals.GetAnimalsOfTypeCount(AnimalType.Cat);
    } 
    
    private bool IsEnoughCagesForDog()
    {
        return GetNumberOfCagesOfType(ModuleFunctionType.DogCage) >= _animals.GetAnimalsOfTypeCount(AnimalType.Dog);
    }  
    
    private bool IsEnoughCagesForKittien()
    {
        return GetNumberOfCagesOfType(ModuleFunctionType.KittenCage) >= _animals.GetAnimalsOfTypeCount(AnimalType.Kitten);
    }    

    private bool IsEnoughCagesForPuppy()
    {
        return GetNumberOfCagesOfType(ModuleFunctionType.PuppyCage) >= _animals.GetAnimalsOfTypeCount(AnimalType.Puppy);
    }

    private bool IsEnoughCagesForHorse()
    {
        return GetNumberOfCagesOfType(ModuleFunctionType.HorseStall) >= _animals.GetAnimalsOfTypeCount(AnimalType.Horse);
    }

    private bool AbleToTakeCat()
    {
        return GetNumberOfCagesOfType(ModuleFunctionType.CatCage) > _animals.GetAnimalsOfTypeCount(AnimalType.Cat);
    }

    private bool AbleToTakeDog()
    {
        return GetNumberOfCagesOfType(ModuleFunctionType.DogCage) > _animals.GetAnimalsOfTypeCount(AnimalType.Dog);
    }

    private bool AbleToTakeKitty()
    {
        return GetNumberOfCagesOfType(ModuleFunctionType.KittenCage) > _animals.GetAnimalsOfTypeCount(AnimalType.Kitten);
    }

    private bool AbleToTakeHorse()
    {
        return GetNumberOfCagesOfType(ModuleFunctionType.HorseStall) > _animals.GetAnimalsOfTypeCount(AnimalType.Horse);
    }

    private bool AbleToTakePuppy()
    {
        return GetNumberOfCagesOfType(ModuleFunctionType.PuppyCage) > _animals.GetAnimalsOfTypeCount(AnimalType.Puppy);
    }

    /// <summary>
    /// The value is added as it comes, so a negative value lowers the count.
    /// </summary>
    private void ChangeSyringeSamplersCount(ChangeSyringesSamplersCountEvent myEvent)
    {
        _syringesForBlood += myEvent.Value;
    }

    /// <summary>
    /// Needs more syringes than sick animals: 2 syringes with 2 sick animals gives false, and 3
    /// gives true.
    /// </summary>
    public bool IsResearchAvailable()
    {
        return _syringesForBlood > _animals.GetSickAnimalsCount();
    }

    public int GetAmountOfBuildingsOfLevel(int level, bool includeMaxLevelBuilding = false)
    {
        int counter = 0;

        foreach (var item in Modules)
        {
            if (includeMaxLevelBuilding && item.Info.MaxLevel || item.Info.Level == level)
                counter++;
        }

        return counter;
    }
    
    /// <summary>
    /// Counts only modules whose item type is Building; decorations are counted separately below.
    /// </summary>
    public int GetAmountOfBuildings()
    {
        int counter = 0;

        foreach (var item in Modules)
        {
            if (item.Info.Type == ItemType.Building)
                counter++;
        }

        return counter;
    }
    public int GetAmountOfDecorations()
    {
        int counter = 0;

        foreach (var item in Modules)
        {
            if (item.Info.Type == ItemType.DecorationModule)
                counter++;
        }

        return counter;
    }

    /// <summary>
    /// The target is the number of BuildingType names, minus one when the Photographer DLC is
    /// missing. Default is added in advance, so it counts toward the target without a module: with
    /// six names and no DLC, the target of five is met by Default plus four distinct building
    /// types. Level 0 accepts any level; other levels also accept max-level buildings. Returns as
    /// soon as the target is reached.
    /// </summary>
    public bool DoesHaveAllBuildingsTypeOfLevel(int level = 0)
    {
        int buildingsTypeAmount = Enum.GetNames(typeof(BuildingType)).Length;

        if (!_dLCManager.IsDLCAvailable(DLCName.Photographer))
        {
            buildingsTypeAmount--;
        }

        List<BuildingType> buildingsTypeThatFound = new List<BuildingType>();

        buildingsTypeThatFound.Add(BuildingType.Default);

        foreach (var item in Modules)
        {
            Building building = item as Building;
            if (building == null)
                continue;

            if (level != 0 && building.Info.MaxLevel == false && building.Info.Level != level)            
                continue;            

            if (buildingsTypeThatFound.Contains(building.BuildingType))
                continue;

            buildingsTypeThatFound.Add(building.BuildingType);

            if (buildingsTypeThatFound.Count >= buildingsTypeAmount)            
                return true;            
        }

        return false;
    }

    /// <summary>
    /// Stores the three availability flags and the reputation level in the shared save data,
    /// replacing any earlier shelter entry.
    /// </summary>
    private void Save()
    {
        ShelterSaveInfo shelterSave = new ShelterSaveInfo()
        {
            SurgeryAvailable = _surgeryAvailable,
            WashModuleAvailable = _washingModuleAvailable,
            UpgradeLevel = _reputationLevel,
            TabletAvailable = _tabletAvailable
        };        
        
        _saveLoadGameManager.SaveData.ShelterSave = shelterSave;
    }

    /// <summary>
    /// With no shelter entry nothing changes. Otherwise the module list is emptied and the three
    /// flags are restored; _reputationLevel is not read here and is set only by
    /// RefreshShelterReputationEvent.
    /// </summary>
    private void Load()
    {
        if (_saveLoadGameManager.SaveData.ShelterSave == null)        
            return;
        

        _modules.Clear();

        _surgeryAvailable = _saveLoadGameManager.SaveData.ShelterSave.SurgeryAvailable;
        _washingModuleAvailable = _saveLoadGameManager.SaveData.ShelterSave.WashModuleAvailable;
        _tabletAvailable = _saveLoadGameManager.SaveData.ShelterSave.TabletAvailable;
    }

    private void RefreshReputationLevel(RefreshShelterReputationEvent myEvent)
    {
        _reputationLevel = myEvent.Level;
    }

    /// <summary>
    /// Reads the live level from the reputation manager, not the cached _reputationLevel.
    /// </summary>
    public int GetLevel(ShelterName shelterName)
    {
        return _reputationManager.GetReputationLevel(shelterName);
    }

    /// <summary>
    /// A null item is never available. Otherwise its ReputationUnlockLevel must be at most the
    /// shelter's level: unlock level 3 with shelter level 3 is available.
    /// </summary>
    public bool Available(ItemInfo item, ShelterName shelterName)
    {
        if (item == null)
            return false;

        return Available(item.ReputationUnlockLevel, shelterName);

    }    
    
    public bool Available(int level, ShelterName shelterName)
    {
        return level <= GetLevel(shelterName);      
    }

    /// <summary>
    /// Only sets the flag, which goes into the save data on the next save event.
    /// </summary>
    public void UnlockTablet()
    {
        _tabletAvailable = true;
    }
}

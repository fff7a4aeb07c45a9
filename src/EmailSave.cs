/*
 * Serializable save records for emails, humans, shelter expansion, missions, achievements and
 * settings, all gathered into the root SaveData object. Most classes only hold fields. EmailSave,
 * HumanSave, ExpandSystemSave and HealthExaminationInfo copy state from live game objects in their
 * constructors. EmailSave and HumanSave rebuild fresh objects through their ToEmail and ToHuman
 * getters. Many fields have initializers, so a new SaveData starts with non-null nested objects
 * and empty arrays where they are declared.
 */
using System;
using ExtraSaveType;

[Serializable]
public class EmailSave
{
    public string Topic;
    public string NameID;
    public string Content;
    public string AnswerText;
    public string Type;

    public string HumanKey;

    public bool Readed;
    public bool DoNotBlockAnswer;
    public bool Answered;

    public EmailAnswerSave Answer;
    public string[][] Parameters;

    /// <summary>
    /// Copies a live Email into save form. A null argument is replaced by a fresh Email, so the
    /// copying below always has an object to read from, and the record then holds whatever values a
    /// new Email has. Parameters comes from email.ParametersToArray() as a jagged string array.
    /// </summary>
    public EmailSave(Email email)
    {
        if(email == null)
            email = new Email();

        this.Topic = email.TopicID;
        this.NameID = email.NameKey;
        this.Content = email.ContentID;
        this.AnswerText = email.AnswerText;
        this.Readed = email.Read;
        this.DoNotBlockAnswer = email.DoNotBlockAnswer;
        this.Answered = email.Answered;
        this.HumanKey = email.HumansKey;
        this.Parameters = email.ParametersToArray();
    }
    /// <summary>
    /// Builds a new Email from the saved scalar fields on every get. It returns null when Topic is
    /// null or empty, so callers must handle a null result; for example, a record saved from an
    /// Email whose TopicID was empty restores as null rather than as an Email.
    /// </summary>
    public Email ToEmail
    {
        get
        {
            if(string.IsNullOrEmpty(Topic))
            {
                return null;
            }

            return new Email()
            {
                TopicID = Topic,
                NameKey = NameID,
                ContentID = Content,
                AnswerText = AnswerText,
                Read = Readed,
                DoNotBlockAnswer = DoNotBlockAnswer,
                Answered = Answered,
                HumansKey = HumanKey
            };
        }
    }
}

/// <summary>
/// Used for both SaveData.CleanlinessSave and SaveData.StudCleanlinessSave, so any field added here
/// is stored for both.
/// </summary>
[Serializable]
public class ShelterCleanlinessSave
{
    public float ControllTime;
    public float DelayTime;
}

[Serializable]
public class EmailAnswerSave
{
    public string Positive;
    public string Negative;

    public string TypeOfAnswer;
    public string HumanKey;

    public string HumanName;
    public string HumanDomain;
    public string AnswerTo;
    public string[] TopicParametersKeys;
    public string[] TopicParametersValues;
    public string[] ContentParametersKeys;
    public string[] ContentParametersValues;
}

[Serializable]
public class AdWithAnimalSave
{

    public string AnimalKey;

    public int Attractiveness;
    public string Description;
    public string PhotoOfAnimalKey;

    public float Timer;

    public int Interest;
    public float InterestTimer;
    public string AnimalsKey;
}

[Serializable]
public class HumanSave
{
    public int NameID;
    public int SurnameID;
    public int AnimalType;
    public string AnimalsKey;
    public string[] PositivePerks;
    public string[] NegativePerks;
    public float Happiness;
    public string Key;
    public string Domain;
    public float Timer;
    public int[] Condition;

    public bool IsMen;
    public int PortraitID;

    public bool VisitationPerformed;
    public float VisitationTimer;

    /// <summary>
    /// Snapshots a live Human, whose members are read directly, so the argument must be non-null.
    /// LifeTimer is stored as Timer. AnimalType is stored as the enum's underlying int, so
    /// renumbering or reordering AnimalType members changes what existing saves load as.
    /// </summary>
    public HumanSave(Human human)
    {
        NameID = human.NameID;
        SurnameID = human.SurnameID;
        Happiness = human.Happiness;
        Key = human.Key;
        Timer = human.LifeTimer;

        IsMen = human.IsMen;
        PortraitID = human.PortraitID;

        // Relies on the implicit bool conversion of human.Animal; with no animal the key is stored
        // as an empty string rather than null.
        AnimalsKey = human.Animal ? human.Animal.Key : "";

        VisitationTimer = human.VisitationTimer;
        VisitationPerformed = human.VizitationPerformed;
        AnimalType = (int)human.AnimalType;
    }


    /// <summary>
    /// Creates a new Human on each get. Timer goes back into LifeTimer, and the stored int is cast
    /// back to AnimalType, so a value with no matching enum member still casts without error.
    /// </summary>
    public Human ToHuman
    {
        get
        {
            return new Human()
            {
                NameID = NameID,
                SurnameID = SurnameID,
                Happiness = Happiness,
                Key = Key,
                LifeTimer = Timer,
                IsMen = IsMen,
                PortraitID = PortraitID,
                VizitationPerformed = VisitationPerformed,
                VisitationTimer = VisitationTimer,
                AnimalType = (AnimalType)this.AnimalType
            };
        }


    }
}

[Serializable]
public class ShelterSaveInfo
{
    public bool WashModuleAvailable;
    public bool SurgeryAvailable;

    public bool TabletAvailable;

    public int UpgradeLevel;
}

[Serializable]
public class MissionSave
{
    public string MissionType;
    public int MissionIndex;
    public int TaskIndex;
    public int[] DoneTasksIndex;
    public MissionSaveValues Values;
}
[Serializable]
public class MissionSaveValues
{
    public int Value1;
    public int Value2;
    public string Value3;
    public string Value4;
}
[Serializable]
public class EquipmentSaveData
{
    public int SelectedIndex;
    public int PrevIndex;
}

[Serializable]
public class BuildingSaveData
{
    public int ItemID;
    public string Key;
    public SaveVector3 Position;
    public SaveQuaternion Rotation;
}

[Serializable]
public class WoundsSaveSystem
{
    public int WoundObjID;
    public int WoundTransformID;

    public int State;
}

[Serializable]
public class DiseaseSave
{
    public int ID;
    public int AmountOfAppliedMeds;

    public bool NeedMed;
}

[Serializable]
public class NotificationHistorySave
{
    public SaveNotification[] Notifications;
}

/// <summary>
/// Expansion grid state for one shelter area; SaveData keeps a single instance plus an
/// ExpandAreasSave array, and each one names its area through ExpandAreaName.
/// </summary>
[Serializable]
public class ExpandSystemSave
{
    //grid offset
    //parcel size
    //grid size
    //expanded segments id's

    public ShelterName ExpandAreaName = ShelterName.Main;
    /// <summary>
    /// The constructor never assigns this, so it stays an empty array until it is set directly.
    /// </summary>
    public int[] ExpandedIds = new int[0];

    /// <summary>
    /// Created here because the constructor writes through GridOffset.Vector3 and
    /// ParcellSize.Vector2, which needs an existing object to avoid a null reference.
    /// </summary>
    public SaveVector3 GridOffset = new SaveVector3();

    public SaveVector2 ParcellSize = new SaveVector2();

    public int XGridSize = 10;

    public int YGridSize = 10;

    public int ReachedReputationLevel;

    public ParcellInfo[] Parcells = new ParcellInfo[0];

    public int BoughtTickets;

    /// <summary>
    /// Field initializers run before this body, so each argument replaces its default. A null
    /// parcells argument leaves Parcells null rather than the empty array.
    /// </summary>
    public ExpandSystemSave(ShelterName name,  int reputationLevel, ParcellInfo[] parcells, int Xsize, int Ysize, UnityEngine.Vector3 gridOffset, UnityEngine.Vector2 parcellSize, int boughtTickets)
    {
        ExpandAreaName = name;

        ReachedReputationLevel = reputationLevel;
        Parcells = parcells;

        XGridSize = Xsize;
        YGridSize = Ysize;

        GridOffset.Vector3 = gridOffset;
        ParcellSize.Vector2 = parcellSize;
        BoughtTickets = boughtTickets;
    }
}

/// <summary>
/// Every flag defaults to true. The similarly named GameplaySetting below leaves all its flags at
/// false, and SaveData holds one of each type in separate fields.
/// </summary>
[Serializable]
public class GamePlaySetting
{
    public bool LockedEnterBuildMode = true;
    public bool BlockExpandTerrain = true;
    public bool BlockTakeInOtherAnimalTypeThanChoosenOnStart = true;
    public bool BlockAnimalDisease = true;
}


[Serializable]
public class ShopaholicAchievementSave
{
    public bool Food;
    public bool Medicine;
    public bool Higiene;
    public bool Toys;
    public bool Decorations;
    public bool Other;
}
[Serializable]
public class AnimalKeysSave
{
    public string[] AnimalKeys;
}

[Serializable]
public class VetAchievementSave
{
    public bool WoundHealed;
    public bool TickPulledOut;
    public bool BreakBandaged;
}

[Serializable]
public class ShopFilter
{
    public int[] Indexs;
    public int[] LockStates;

}

/// <summary>
/// All toggles start false, and AnimalOnStart starts null, until they are assigned.
/// </summary>
[Serializable]
public class GameplaySetting
{
    public bool BlockAnimalDisease;
    public bool AnimalAlwaysHungryThirsty;
    public bool BlockDemolishing;
    public bool BlockExpandTerrain;
    public bool BlockTakeInOtherAnimalTypeThanChoosenOnStart;
    public bool BlockedEnterBuildMode;
    public bool ThrowingOutItems;
    public bool InfinityFillingAndSprinkling;
    public bool BlockCancelAd;
    public bool AchievementsAllowed;
    public bool AnimalAlwaysClean;
    public string AnimalOnStart;
    public bool ShowPopups;
    public bool RunMission;
    public bool FreePlay;
    public bool InfinteMoney;
    public bool MaxReputation;

}

[Serializable]
public class ComputerSettings
{
    public bool EmailAnswerLocked;
    public bool BlockedDeletingEmails;
    public bool BlockPuttingToAdopt; 
}

[Serializable]
public class AdoptionSettings
{
    public bool LockedHumans;

}

[Serializable]
public class HealthExaminationInfo
{
    public int AnimalType;
    public string AnimalName;
    public string AnimalsKey;
    public int[] AnimalsDiseases;
    public int[] Medicines;

    /// <summary>
    /// Timer to apply effect
    /// </summary>
    public float Timer = 10;
    public int SamplerType;

    /// <summary>
    /// Converts a SendHealthTestEvent into save form. The timer parameter defaults to 200, so
    /// instances built here start at 200 unless another value is passed, replacing the field's
    /// initial 10.
    /// </summary>
    public HealthExaminationInfo(SendHealthTestEvent sendHealtTestEvent, float timer = 200)
    {
        Timer = timer;
        AnimalType = (int)sendHealtTestEvent.animalType;
        AnimalName = sendHealtTestEvent.AnimalName;
        AnimalsKey = sendHealtTestEvent.AnimalsKey;
        SamplerType = (int) sendHealtTestEvent.SamplerType;

        // Each enum list is copied element by element into an int array sized to its Count. An
        // empty list yields an empty array; a list of two diseases yields a length-2 array holding
        // their underlying enum values in list order.
        AnimalsDiseases = new int[sendHealtTestEvent.ToCheckDiseases.Count];
        for(int i = 0; i < sendHealtTestEvent.ToCheckDiseases.Count; i++)
        {
            AnimalsDiseases[i] = (int) sendHealtTestEvent.ToCheckDiseases[i];
        }

        Medicines = new int[sendHealtTestEvent.MedicineNeeded.Count];
        for(int i = 0; i < sendHealtTestEvent.MedicineNeeded.Count; i++)
        {
            Medicines[i] = (int) sendHealtTestEvent.MedicineNeeded[i];
        }
    }
}

[Serializable] 
public class FrameOrderSave
{
    [Serializable]
    public class FrameOrderSaveInfo
    {
        public int FrameID;
        public string PhotoKey;
    }

    public FrameOrderSaveInfo[] FrameOrderList;
}

[Serializable]
public class ShownPopupSave
{
    public bool[] Shown;
}

[Serializable]
public class AnimalShelterName
{
    /// <summary>
    /// Starts as an empty string, so a fresh record never has a null name.
    /// </summary>
    public string Name = "";   
}

[Serializable]
public class HUDSettingsSave
{
    public bool UsesTabletByDefault = true;
}

/// <summary>
/// Root object for one save. Fields with initializers start non-null; the reference-type fields
/// without one stay null until they are filled.
/// </summary>
[Serializable]
public class SaveData
{
    public int Version;
    public int CurrentScene;
    /// <summary>
    /// Starts as a one-element array holding 0, not as an empty array.
    /// </summary>
    public int[] Dlc = new int[1];
    public bool HorseSignDisabled;

    public AnimalSaveInfo[] AnimalSave;

    public ItemOnSceneSaveInfo[] ItemsOnScene;

    public SavedPackages[] Packages;
    public NotSentItems[] ItemsNotSent;

    public AnimalToTakeInfo[] AnimalsToAdopt;
    public AnimalToTakeInfo[] CurrentlyAdoptedAnimals;

    public AnimalType[] AnimalTypesToAdoptRandomizingLocked;
    public bool AnimalsToAdoptRandomizingLocked;

    public bool ExpandModeEnable;

    public FundsSaveInfo FundsSave;

    public ReputationSaveInfo RaputationSave;
    public ReputationSaveInfo RaputationSaveInfoMain;
    public ReputationSaveInfo RaputationSaveInfoHorses;

    /// <summary>
    /// Entries restore through ToEmail, which gives null for any entry saved without a Topic.
    /// </summary>
    public EmailSave[] EmailsSave;
    public AdWithAnimalSave[] AdsSave;

    /// <summary>
    /// Both human lists use the HumanSave record, so both restore through ToHuman.
    /// </summary>
    public HumanSave[] HumanSave;
    public HumanSave[] HumanWhileAdoptingSave;

    public ShelterSaveInfo ShelterSave;

    public ShelterCleanlinessSave CleanlinessSave;
    public ShelterCleanlinessSave StudCleanlinessSave;

    public ExpandSystemSave ExpandSystemSave;

    public ExpandSystemSave[] ExpandAreasSave;

    public bool CrocodileSpawned;
    public float TimeToTrySpawnCrocodile;

    public bool IsHorseSave;

    public MissionSave MissionSave;

    public PhotoInfoSave[] PhotoInfoSave;
    public EquipmentSaveData EquipmentSave;

    public BuildingSaveData[] Buildings;

    public bool FurnishedBuildingToggleLock;

    public float TimeInGame;
    public int AdoptedAnimals;
    public int TakenInAnimals;
    public int CleanlinessControlls;

    /// <summary>
    /// Each entry is built by the HealthExaminationInfo constructor, which sets its Timer.
    /// </summary>
    public HealthExaminationInfo[] HealthExamination;

    public HorseFreeRunSaveInfo HorseFreeRunSaveInfo = new HorseFreeRunSaveInfo();
    public ParkSaveInfo ParkSaveInfo = new ParkSaveInfo();

    public SaveVector3 PlayerPos = new SaveVector3();

    public SaveVector3 SmoothHoldPoint = new SaveVector3();

    public SaveQuaternion PlayerRotation = new SaveQuaternion();
    public SaveQuaternion PlayerCamRotation = new SaveQuaternion();
    public AdoptionSettings AdoptionSettings = new AdoptionSettings();
    public int[] BoughtTickets = new int[0];

    /// <summary>
    /// Jagged array: each entry is its own int array, and it starts with no entries.
    /// </summary>
    public int[][] BoughtTicketsNew = new int[0][];

    public AnimalToTakeInfo[] TakingInAnimals = new AnimalToTakeInfo[0];

    public HelperInfo[] HiredHelpersDogsCats;
    public HelperInfo[] HiredHelpersHorses;

    public int[] ModulesLocked = new int[0];
    public NotificationHistorySave NotificationHistorySave = new NotificationHistorySave();

    public GamePlaySetting GamePlaySetting = new GamePlaySetting();
    public AnimalShelterName AnimalShelterNameSave = new AnimalShelterName();

    public ShopaholicAchievementSave ShopaholicSave = new ShopaholicAchievementSave();
    public AnimalKeysSave PetAnimalsSave = new AnimalKeysSave();
    public AnimalKeysSave CatsPlayedWithLaserSave = new AnimalKeysSave();
    public VetAchievementSave VetAchievementSave = new VetAchievementSave();

    public ShopFilter ShopFilter = new ShopFilter();

    /// <summary>
    /// Next leaderboards index
    /// </summary>
    public int CurrentLeaderboard;
    public int CurrentHorseLeaderboard;

    public ComputerSettings ComputerSettings = new ComputerSettings();

    public GameplaySetting GameplaySetting = new GameplaySetting();

    public GameDifficultySetting GameDifficulty = new GameDifficultySetting();

    public PrologueSaveCounter PrologueSaveCounter = new PrologueSaveCounter();

    public FrameOrderSave FrameOrderSave = new FrameOrderSave();

    public ShownPopupSave PopupSave = new ShownPopupSave();
    public HUDSettingsSave HudSettingsSave = new HUDSettingsSave();
}

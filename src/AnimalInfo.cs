/*
 * Defines the animal classification enums and the per-animal component that gathers the animal's
 * injected subsystems behind read-only properties. Awake fills any unset body-point transforms
 * from the bone list and caches the skinned mesh. Initialize runs at most once: it assigns the
 * identity, registers the animal in the database when needed, and sets up parameters, shader and
 * horse appearance. Start calls Initialize with defaults, so a spawner that calls it first takes
 * precedence. The icon sprite is loaded lazily and cached.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using System;

#region MyEnums
/// <summary>
/// Icon lookup uses this value, and Initialize checks for Horse to decide whether to randomize the
/// horse's appearance.
/// </summary>
public enum AnimalType
{
  None,
  Dog,
  Cat,
  Bird,
  Frog,
  Snake,
  Lizard,
  Rat,
  Hedgehog,
  Rabbit,
  Horse,
  Fish,
  Kitten,
  Puppy,
}

public enum AnimalsBreed
{
  None,
  CavalierKingCharlesSpaniel,
  Dachshund,
  FrenchBulldog,
  GermanShepherd,
  Pug,
  Retriever,
  Rottweiler,
  Dalmatian,
  AmericanBulldog,
  Boxer,
  Corgi,
  CaneCorso,
  Poodle,
  BorderCollie,
  CreamCat,
  ScottishFold,
  GreyCat,
  Sphynx,
  Golden,
  Budgerigar,
  ToucanBird,
  GreenIguana,
  BurmilaCat,
  BlackJack,
  GoldVanish,
  BlackSoul,
  WhiteCalico,
  GreyMorato,
  AbysinnianCat,
  SiameseCat,
  AmbonianPython,
  BengalBurmilayCat,
  BengalCat,
  BlueBengalCat,
  BlueDogCane,
  BlueLotus,
  BlueMantasTang,
  BlueSmoke,
  BlueTabby,
  BrownSphynx,
  BurmilayCat,
  CaraCaraCat,
  ChameleoCreamCat,
  ChinchillaGoldCat,
  ChineseMilkSnake,
  ChowChowDoq,
  CoatsChameleon,
  Cream5Cat,
  SiberianHusky,
  DomesticRat,
  DwarfCatta,
  DwarfRexRex,
  EuropeanGiantSnail,
  EuropeanPetHedgehog,
  FancyCat,
  FantasyUnicorn,
  FireEyedChicken,
  FullBlackDoq,
  GhostShitringPet,
  GreekCat,
  GreenBarbTortoise,
  HartmannsHawk,
  ImperatorScorpion,
  JapanCat,
  GoldenRetriever,
  SmoothCollieDog,
  WestHighlandWhiteTerrierDog,
  LabradorDog,
  Lion,
  LizardAmblyrhynchusCristatus,
  LovoCat,
  MainCoonCat,
  MassaratsCat,
  NileRiverCrocodileCroc,
  NyanCat,
  OrangeCrownCockatiel,
  OrangeLactoCat,
  PersianCat,
  PintoCichla,
  Platy,
  PopielyCat,
  RedCat,
  RedShepherdDog,
  Rottweiler2,
  RussianBlueCat,
  SausageDog,
  SayaClownfish,
  Scottish,
  Shetland,
  ShiTzu,
  SibManx,
  SilverpointSiameseCat,
  SiyameseCat2,
  SkunkArara,
  SleeperGoby,
  SmigernyCat,
}

public enum AnimalMood
{
  None,
  Happy,
  Angry,
  Sad,
}

public enum AnimalGender
{
  Male,
  Female
}
#endregion

public class AnimalInfo : MonoBehaviour
{
  #region Fields
  public string Name;
  public bool HasCustomPlayersHistory;
  public string AdoptionHistory;
  public string MatchedToHumanKey;

  /// <summary>
  /// Cached sprite, filled lazily by Icon or refreshed by the IconID setter.
  /// </summary>
  private Sprite _icon;
  /// <summary>
  /// Writing this field directly does not refresh the cached sprite; IconID does. While the sprite
  /// is still unset, the first read of Icon replaces this value with a random ID.
  /// </summary>
  public int _iconID;
  /// <summary>
  /// Initialize compares this record's AnimalInfo with this component to decide whether to register
  /// the animal in the database.
  /// </summary>
  public AdoptedAnimalInfo MyAdoptedAnimalInfo;

  [Header("Animal Properties")]
  [SerializeField] private AnimalType _type;
  [SerializeField] private AnimalsBreed _breed;
  /// <summary>
  /// Keeps values that were serialized under the old field name.
  /// </summary>
  [FormerlySerializedAs("animalDecorationCollection")]
  [SerializeField] private AnimalDecorationType animalDecorationType;

  #region Injection fields

  [Inject] private readonly AnimalConditionController _animalConditionController;
  [Inject] private readonly AnimalBounds _animalBounds;
  [Inject] private readonly AnimalShaderController _shaderController;
  [Inject] private readonly AnimalBehaviourController _animalBehaviourController;
  [Inject] private readonly HealingAnimalTooltips _healingTooltips;
  [Inject] private readonly BubbleManager _bubbleManager;
  [Inject] private readonly BreakSystem _breaks;
  [Inject] private readonly WoundsSystem _wounds;
  [Inject] private readonly AnimalDiseasesController _diseasesController;
  [Inject] private readonly MyAnimalsDataBase _myAnimalsDatabase;
  [Inject] private readonly AnimalSetting _animalSetting;
  [Inject] private readonly AnimalInternalState _internalState;
  [Inject] private readonly AnimalCageInfo _animalCageInfo;
  [Inject] private readonly AnimalInteraction _interaction;
  [Inject] private readonly AnimalParameters _parameters;
  [Inject] private readonly BonesListAnimal _bones;
  [Inject] private readonly AnimalAI _animalAI;
  [Inject] private readonly AnimalVisualEffects _animalVisualEffect;
  [Inject] private readonly AnimalCravings _animalCraving;
  [Inject] private readonly AnimalsFiles _animalsFiles;
  [Inject] private readonly HygieneController _hygieneController;
  /// <summary>
  /// Optional bindings may be null; the WashAnimal, HorseAppearance and AnimalEquipment properties
  /// pass that null through.
  /// </summary>
  [InjectOptional] private readonly IWashAnimal _washAnimal;
  [InjectOptional] private readonly HorseAppearance _horseRandomize;
  [InjectOptional] private readonly AnimalEquipment _animalEquipment;
  [Inject] private readonly AnimalLODController _animalLODController;
  #endregion

  [Header("Body Points")]
  [SerializeField] private Transform _animatorPoint;

  /// <summary>
  /// These body points are not serialized, so Awake resolves them from the bone list.
  /// </summary>
  private Transform _leashPoint;

  private Transform _mouth;
  private Transform _eyes;
  private Transform _nose;

  private Transform _poopPoint;
  private Transform _eyeR;
  private Transform _eyeL;
  /// <summary>
  /// Serialized fallback; Awake replaces it whenever the bones provide an injection point.
  /// </summary>
  [SerializeField] private Transform _injection;
  [SerializeField] private Transform _cleanEars;

  [SerializeField] private Transform _centerPoint;
  [SerializeField] private Transform _bottomPoint;

  [SerializeField] private SkinnedMeshRenderer _toungueSkinnedMesh;
  [SerializeField] private LocationChecker _locationChecker;

  /// <summary>
  /// Awake reads the SkinnedMeshRenderer from this object, so it must be assigned in the prefab.
  /// </summary>
  [SerializeField] private GameObject _objectWithMeshCollider;
  private SkinnedMeshRenderer _skinnedMesh;
  /// <summary>
  /// Guards Initialize so that a second call, such as the one from Start after a spawner has
  /// already initialized the animal, returns at once.
  /// </summary>
  private bool _initialized;

  #endregion

  #region Properties
  /// <summary>
  /// Unique identifier: the key passed to Initialize, or a fresh GUID string when that key is null
  /// or empty.
  /// </summary>
  public string Key { get; private set; }
  public int PrefabId { get; set; }
  public AnimalType Type => _type;
  public AnimalsBreed Breed => _breed;
  public AnimalDecorationType AnimalDecorationType => animalDecorationType;
  public Transform AnimatorPoint => _animatorPoint;
  public Transform LeashPoint => _leashPoint;
  public Transform Mouth => _mouth;
  public Transform Eyes => _eyes;
  public Transform EyeR => _eyeR;
  public Transform EyeL => _eyeL;
  public Transform Injection => _injection;
  public Transform CleanEars => _cleanEars;
  public Transform Nose => _nose;
  public Transform PoopPoint => _poopPoint;
  public Transform CenterPoint => _centerPoint;
  public Transform BottomPoint =>  _bottomPoint; 
  public AnimalBounds AnimalBounds => _animalBounds; 
  
  public SkinnedMeshRenderer SkinnedMesh => _skinnedMesh;
  public SkinnedMeshRenderer ToungueSkinnedMesh => _toungueSkinnedMesh;

  public AnimalConditionController AnimalConditionController => _animalConditionController;
  public AnimalShaderController ShaderController => _shaderController;
  public AnimalBehaviourController AnimalBehaviourController => _animalBehaviourController;

  public HealingAnimalTooltips HealingTooltips => _healingTooltips;
  public BubbleManager BubbleManager => _bubbleManager;
  public BreakSystem Breaks => _breaks;
  public WoundsSystem Wounds => _wounds;
  public AnimalDiseasesController DiseasesController => _diseasesController;
  public MyAnimalsDataBase MyAnimalsDatabase => _myAnimalsDatabase;
  public AnimalSetting AnimalSetting => _animalSetting;
  public HygieneController HygieneController => _hygieneController;
  public IWashAnimal WashAnimal => _washAnimal;
  public AnimalInternalState InternalState => _internalState;
  public AnimalCageInfo AnimalCageInfo => _animalCageInfo;
  public AnimalInteraction Interaction => _interaction;
  public AnimalParameters Parameters => _parameters;

  public LocationChecker LocationChecker => _locationChecker;
  public BonesListAnimal Bones => _bones;
  public AnimalAI AnimalAI => _animalAI;
  public AnimalVisualEffects AnimalVisualEffect => _animalVisualEffect;
  public AnimalCravings AnimalCraving => _animalCraving;
  public HorseAppearance HorseAppearance => _horseRandomize;
  public AnimalLODController LODController => _animalLODController;
  public AnimalEquipment AnimalEquipment => _animalEquipment;
  /// <summary>
  /// On first access, a random icon ID is chosen for the current Type and its sprite is cached.
  /// Later reads return the cache until IconID is set.
  /// </summary>
  public Sprite Icon 
  { 
    get
    {
      if (_icon == null)
      {
        _iconID = _animalsFiles.GetRandomAnimalIconID(Type);
        _icon = _animalsFiles.GetAnimalIcon(Type, _iconID);
      }
      
      return _icon;
    }
  }

  public int IconID
  {
    get => _iconID;
    // Setting the ID reloads the sprite at once, so Icon then matches the chosen ID.
    set
    {
      _iconID = value;
      _icon = _animalsFiles.GetAnimalIcon(Type, _iconID);
    }
  }


  #endregion
  #region Unity lifecycle
  private void Awake()
  {
    // Unity's implicit bool check is false for both null and destroyed objects, so only unset
    // points are filled. Note that Eyes is taken from the left-eye bone, the same bone as EyeL.
    if (!_leashPoint)
      _leashPoint = _bones.GetCharacteristicBoneTransform(CharacteristicBoneName.LeashPoint);
    if (!_mouth)
      _mouth = _bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Mouth);
    if (!_eyes)
      _eyes = _bones.GetCharacteristicBoneTransform(CharacteristicBoneName.EyeL);
    if (!_nose)
      _nose = _bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Nose);
    if (!_poopPoint)
      _poopPoint = _bones.GetCharacteristicBoneTransform(CharacteristicBoneName.PoopPoint);
    if (!_eyeL)
      _eyeL = _bones.GetCharacteristicBoneTransform(CharacteristicBoneName.EyeL);
    if (!_eyeR)
      _eyeR = _bones.GetCharacteristicBoneTransform(CharacteristicBoneName.EyeR);

    // The bone-defined injection point takes precedence over the inspector value, which is kept
    // only when the bone lookup returns nothing.
    var injection = _bones.GetCharacteristicBoneTransform(CharacteristicBoneName.InjectionPoint);
    if (injection)
      _injection = injection;

    _skinnedMesh = _objectWithMeshCollider.GetComponent<SkinnedMeshRenderer>();
  }

  #endregion

  #region Methods
  /// <summary>
  /// Uses the serialized Type, the current Name and prefab ID 0; this has no effect if Initialize
  /// already ran.
  /// </summary>
  private void Start() => Initialize(Type, Name, 0);
  /// <summary>
  /// The order matters: the key and identity are set before database registration, and parameters
  /// are prepared before the shader is initialized. A key passed in keeps an existing identity;
  /// randomPerks set to false leaves the current parameter values unchanged.
  /// </summary>
  public void Initialize(AnimalType type, string name, int prefabId, string key = null, LerpingIDs lerpingIDs = null, bool randomPerks = true)
  {
    if (_initialized)
      return;

    _initialized = true;

    // For example, a null or empty key yields a new GUID string, while "abc" is kept as "abc".
    Key =  !string.IsNullOrEmpty(key) ? key : Guid.NewGuid().ToString();

    _type = type;
    Name = name;
    PrefabId = prefabId;

    // Registers the animal only when its adopted-animal record does not already point back to this
    // component, which avoids adding it twice.
    if (MyAdoptedAnimalInfo.AnimalInfo != this)
      _myAnimalsDatabase.AddNewAnimalFromScene(this);

    if (randomPerks)
      _parameters.Randomize();
    
    // Conditions are generated whether or not the perks were randomized.
    _parameters.GenerateConditions();
    _shaderController.Initialize(lerpingIDs);

    // Only horses that have the optional appearance component get a random look.
    if (type == AnimalType.Horse && _horseRandomize != null)
    {
      _horseRandomize.RandomizeAppearance();
    }
  }

  public bool AlreadyMatched()
  {
    // An animal counts as matched as soon as it holds any non-empty human key.
    return !string.IsNullOrEmpty(MatchedToHumanKey);
  }
  #endregion

  /// <summary>
  /// Every animal starts out marked as not adopted by the player.
  /// </summary>
  public PlayerAdoptionInfo PlayerOwnAdoptionInfo = new PlayerAdoptionInfo { IsAdopted = false };
}

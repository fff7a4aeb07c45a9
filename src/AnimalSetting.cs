/*
 * Holds inspector-tuned numbers and prefabs for animal needs, declines, disease, effects, adoption
 * perks and cravings, and turns some of them into per-type answers. Species lookups map Puppy to
 * the dog data and Kitten to the cat data, except GetAnimalCarving, which answers only for Dog and
 * Cat. Each need's effect on general state is its curve evaluated at the need percent, times that
 * need's strength and the shared multiplier. Two public flags can force the hunger and thirst
 * minimums to 99. Initialize, called by Zenject through IInitializable, clears both flags, so they
 * are false after initialization whatever was serialized.
 */
using System;
using Zenject;
using UnityEngine;
using Obi;
using Random = UnityEngine.Random;

[Serializable]
public class AnimalSetting : IInitializable
{
    /// <summary>
    /// Exposed unchanged through MinModifierValue and MaxModifierValue; nothing in this class
    /// clamps against them.
    /// </summary>
    [SerializeField] private float _minModifierValue = .1f;
    [SerializeField] private float _maxModifierValue = 2;
    /// <summary>
    /// Baseline minimums, read through the Min* properties; MinHunger and MinThirst are replaced by
    /// 99 while AnimalAlwaysHungryThirsty is set.
    /// </summary>
    [Header("Minimums")]
    [SerializeField] private float _minHunger = 30f;
    [SerializeField] private float _minThirst = 30f;
    [SerializeField] private float _minBladder = 30f;
    [SerializeField] private float _minHygiene = 30f;
    [SerializeField] private float _minHealth = 30f;
    [SerializeField] private float _minTrusting = 40f;

    [Header("Minimums DLC")]
    [SerializeField] private float _minRandomBladderKitty = 30f;
    [SerializeField] private float _maxRandomBladderKitty = 50f;
    [SerializeField] private float _minRandomBladderPuppy = 30f;
    [SerializeField] private float _maxRandomBladderPuppy = 50f;

    [Header("Declines")]
    [SerializeField] private AnimalStateDeclines _dogs;
    [SerializeField] private AnimalStateDeclines _cats;
    [SerializeField] private AnimalStateDeclines _horses;

    [Header("General State Contributing Factors")]
    [SerializeField] private float _generalStateTickInterval = 15f;
    /// <summary>
    /// Shared scale for all six Effect methods; it has no public getter, and nothing in this class
    /// writes it after deserialization.
    /// </summary>
    [SerializeField] private float _generalStateMultiplier = 1f;
    /// <summary>
    /// Every need curve has the same default keys: -3 at 0, 0 at 30 and 1 at 100. With strength
    /// 6.94 and multiplier 1, HungerEffect(0) = -3 × 6.94 = -20.82, HungerEffect(30) = 0 and
    /// HungerEffect(100) = 6.94, so values below 30 give a negative result and values above it a
    /// positive one.
    /// </summary>
    [SerializeField] private AnimationCurve _hungerCurve = new AnimationCurve(new Keyframe(0f, -3f), new Keyframe(30f, 0f), new Keyframe(100f, 1f));
    [SerializeField] private float _hungerStrength = 6.94f;
    [SerializeField] private AnimationCurve _thirstCurve = new AnimationCurve(new Keyframe(0f, -3f), new Keyframe(30f, 0f), new Keyframe(100f, 1f));
    [SerializeField] private float _thirstStrength = 6.94f;
    [SerializeField] private AnimationCurve _bladderCurve = new AnimationCurve(new Keyframe(0f, -3f), new Keyframe(30f, 0f), new Keyframe(100f, 1f));
    [SerializeField] private float _bladderStrength = 6.94f;
    [SerializeField] private AnimationCurve _hygieneCurve = new AnimationCurve(new Keyframe(0f, -3f), new Keyframe(30f, 0f), new Keyframe(100f, 1f));
    [SerializeField] private float _hygieneStrength = 6.94f;
    [SerializeField] private AnimationCurve _funCurve = new AnimationCurve(new Keyframe(0f, -3f), new Keyframe(30f, 0f), new Keyframe(100f, 1f));
    [SerializeField] private float _funStrength = 6.94f;
    [SerializeField] private AnimationCurve _healthCurve = new AnimationCurve(new Keyframe(0f, -3f), new Keyframe(30f, 0f), new Keyframe(100f, 1f));
    [SerializeField] private float _healthStrength = 6.94f;

    [Header("Disease & Health")]
    [SerializeField] private float _diseaseDrawFrequency = 900f;
    [SerializeField] private float _diseaseDrawPropability = .4f;
    [SerializeField] private float _sickThreshold = 60f;
    [SerializeField] private float _badStateHealthDecline = 0.5f;

    [Header("Effects")]
    [SerializeField] private GameObject _singleHeartEffect;
    [SerializeField] private GameObject _crossesEffect;
    [SerializeField] private GameObject _minusesEffect;
    [SerializeField] private GameObject _furEffect;
    [SerializeField] private GameObject _peeEffect;

    /// <summary>
    /// Get-only auto property whose initializer evaluates to 5 × 25 × 6 = 750.
    /// </summary>
    [field: SerializeField] public float TakeGeneralStatusAfterFight { get; } = 5 * 25f * 6;

    [Header("Other")]
    [SerializeField] private float _animalTakenByPlayerModifier = .7f;
    /// <summary>
    /// 7 * 60 gives 420 by default.
    /// </summary>
    [SerializeField] private float _depressionAfterTime = 7 * 60f;
    [SerializeField] private float _comfortAfterTime = 5f;
    [SerializeField] private int _adoptionMatchedPositivePerk = 40;
    [SerializeField] private int _adoptionMatchedNegativePerk = -40;
    [SerializeField] private int _adoptionNotMatchedPositivePerk = 20;
    [SerializeField] private int _adoptionNotMatchedNegativePerk = 0;
    [SerializeField] private Vector2 _dirtPerkThreshold = new Vector2(10, 30);
    [SerializeField] private Vector2 _criticalStateThreshold = new Vector2(10f, 20f);
    /// <summary>
    /// Default keys map satisfaction 0 and 80 to 0 and 100 to 100; both keys at 0 have flat
    /// tangents, so the curve stays 0 up to 80 and only satisfaction above 80 yields reputation.
    /// </summary>
    [SerializeField] private AnimationCurve _reputationBySatisfaction = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(80f, 0f), new Keyframe(100f, 100f));
    [SerializeField] private Vector2 _newAnimalsThreshold = new Vector2(120f, 300f);
    [SerializeField] private float _newHorseSpawnChance = .6f;

    [Header("Carvings")]
    [SerializeField] private Vector2 _maxTime = new Vector2(10, 15);
    [SerializeField] private float _maxTimeOfWhim = 60 * 3f;
    [SerializeField] private float _generalStatusBoostWithMatchingCraving = 100f;

    [field: SerializeField] public GameObject Flyes { get; private set; }
    [field: SerializeField] public GameObject Smell { get; private set; }
    [field: SerializeField] public GameObject Poop { get; private set; }
    [field: SerializeField] public GameObject HorsePoop { get; private set; }
    [field: SerializeField] public GameObject[] HorsePoopsSingle { get; private set; }
    [field: SerializeField] public GameObject SinglePoop { get; private set; }
    [field: SerializeField] public GameObject Pee { get; private set; }
    [field: SerializeField] public GameObject Puke { get; private set; }
    [field: SerializeField] public GameObject Diarrhea { get; private set; }
    [field: SerializeField] public GameObject Hairball { get; private set; }
    [field: SerializeField] public ParticleSystem FightSmoke { get; private set; }

    /// <summary>
    /// Craving pools per species; GetRandomAnimalWhim picks from them uniformly, and puppies and
    /// kittens draw from the dog and cat pools.
    /// </summary>
    [SerializeField] private AnimalCraving[] _dogCraving = { AnimalCraving.PlayBall, AnimalCraving.Pat, AnimalCraving.Snack };
    [SerializeField] private AnimalCraving[] _catCraving = { AnimalCraving.PlayLaser, AnimalCraving.Pat, AnimalCraving.Snack };
    /// <summary>
    /// Private and without SerializeField, so Unity does not serialize it and the horse pool stays
    /// at these three values.
    /// </summary>
    AnimalCraving[] _horseCraving = { AnimalCraving.Pat, AnimalCraving.Carrot, AnimalCraving.Ride };

    public float AnimalTakenByPlayerModifier => _animalTakenByPlayerModifier;

    public float MinModifierValue => _minModifierValue;

    public float MaxModifierValue => _maxModifierValue;

    public AnimationClip PlayWithDog;

    public int AdoptionMatchedPositivePerk => _adoptionMatchedPositivePerk;
    public int AdoptionMatchedNegativePerk => _adoptionMatchedNegativePerk;
    public int AdoptionNotMatchedPositivePerk => _adoptionNotMatchedPositivePerk;
    public int AdoptionNotMatchedNegativePerk => _adoptionNotMatchedNegativePerk;

    public float SickThreshold => _sickThreshold;

    /// <summary>
    /// Returns 99 instead of the tuned minimum while AnimalAlwaysHungryThirsty is true; the other
    /// minimums ignore both flags.
    /// </summary>
    public float MinHunger => AnimalAlwaysHungryThirsty == false ? _minHunger : 99;
    public float MinThirst => AnimalAlwaysHungryThirsty == false ? _minThirst : 99;
    public float MinBladder => _minBladder;
    public float MinRandomBladderKitty => _minRandomBladderKitty;
    public float MaxRandomBladderKitty => _maxRandomBladderKitty;
    public float MinRandomBladderPuppy => _minRandomBladderPuppy;
    public float MaxRandomBladderPuppy => _maxRandomBladderPuppy;
    public float MinHygiene => _minHygiene;
    public float MinHealth => _minHealth;
    public float MinTrusting => _minTrusting;

    /// <summary>
    /// Public fields that other code can toggle; Initialize resets both to false. AnimalAlwaysClean
    /// is not read anywhere in this class.
    /// </summary>
    public bool AnimalAlwaysHungryThirsty; 
    public bool AnimalAlwaysClean; 

    public float DepressionAfterTime => _depressionAfterTime;
    public float ComfortAfterTime => _comfortAfterTime;

    public float DiseaseDrawFrequency => _diseaseDrawFrequency;
    public float DiseaseDrawPropability => _diseaseDrawPropability;
    public float BadStateHealthDecline => _badStateHealthDecline;

    public float GeneralStateTickInterval => _generalStateTickInterval;
    public Vector2 DirtPerkThreshold => _dirtPerkThreshold;
    public Vector2 CriticalStateThreshold => _criticalStateThreshold;
    public Vector2 NewAnimalsThreshold => _newAnimalsThreshold;
    public float NewHorseSpawnChance => _newHorseSpawnChance;
    public GameObject SingleHeartEffect => _singleHeartEffect;
    public GameObject CrossesEffect => _crossesEffect;
    public GameObject MinusesEffect => _minusesEffect;
    public GameObject FurEffect => _furEffect;
    public GameObject PeeEffect => _peeEffect;
    public AnimationCurve ReputationBySatisfaction => _reputationBySatisfaction;

    public Vector2 MaxTime => _maxTime;
    public float MaxTimeOfWhim => _maxTimeOfWhim;
    public float GeneralStatusBoostWithMatchingCraving => _generalStatusBoostWithMatchingCraving;

    /// <summary>
    /// Returns the serialized array itself, so a caller that changes its elements changes the
    /// shared pool; Puppy, Kitten, Horse and any other type get null.
    /// </summary>
    public AnimalCraving[] GetAnimalCarving(AnimalType type)
    {
        switch (type)
        {
            case AnimalType.Dog: return _dogCraving;
            case AnimalType.Cat: return _catCraving;
            default:
                return null;
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so a three-item pool yields index
    /// 0, 1 or 2 with equal odds; an empty pool would make index 0 out of range. None and unlisted
    /// types return AnimalCraving.Nothing without drawing a random number.
    /// </summary>
    public AnimalCraving GetRandomAnimalWhim(AnimalType type)
    {
        switch (type)
        {
            case AnimalType.Dog:    return _dogCraving[Random.Range(0, _dogCraving.Length)];
            case AnimalType.Cat:    return _catCraving[Random.Range(0, _catCraving.Length)];
            case AnimalType.Puppy:  return _dogCraving[Random.Range(0, _dogCraving.Length)];
            case AnimalType.Kitten: return _catCraving[Random.Range(0, _catCraving.Length)];
            case AnimalType.Horse:  return _horseCraving[Random.Range(0, _horseCraving.Length)];
            case AnimalType.None:   return AnimalCraving.Nothing;
            default:                return AnimalCraving.Nothing;
        }     
    }

    /// <summary>
    /// Unlisted types are reported through Debug.LogException without throwing and get null, so
    /// callers must handle a null result.
    /// </summary>
    public AnimalStateDeclines StateDecline(AnimalType type)
    {
        switch (type)
        {
            case AnimalType.Dog:    return _dogs;
            case AnimalType.Puppy:  return _dogs;
            case AnimalType.Cat:    return _cats;
            case AnimalType.Kitten: return _cats;
            case AnimalType.Horse:  return _horses;
            default:
                Debug.LogException(new Exception($"Unsupported animal type: {type}"));
                return null;
        }
    }

    /// <summary>
    /// Curve output at the given percent, times the need's strength and the shared multiplier; see
    /// the worked numbers at the curve fields.
    /// </summary>
    public float HungerEffect(float percent) => _hungerCurve.Evaluate(percent) * _hungerStrength * _generalStateMultiplier;
    public float ThirstEffect(float percent) => _thirstCurve.Evaluate(percent) * _thirstStrength * _generalStateMultiplier;
    public float BladderEffect(float percent) => _bladderCurve.Evaluate(percent) * _bladderStrength * _generalStateMultiplier;
    public float HygieneEffect(float percent) => _hygieneCurve.Evaluate(percent) * _hygieneStrength * _generalStateMultiplier;
    public float FunEffect(float percent) => _funCurve.Evaluate(percent) * _funStrength * _generalStateMultiplier;
    public float HealthEffect(float percent) => _healthCurve.Evaluate(percent) * _healthStrength * _generalStateMultiplier;

    /// <summary>
    /// Resetting here overrides any true value saved in the inspector.
    /// </summary>
    public void Initialize()
    {
        AnimalAlwaysHungryThirsty = false;
        AnimalAlwaysClean = false;
    }
 }

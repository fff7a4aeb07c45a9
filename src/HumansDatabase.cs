/*
 * Keeps the live list of would-be adopters (humans) and the adoption ads that draw them in, and
 * drives both from Update timers. Humans arrive in two ways: a repeating Invoke spawns random
 * humans for the horse group and for the cat/dog group under group and per-type caps, and each ad
 * keeps producing humans tied to its animal until its interest window runs out. Humans leave when
 * their life timer ends, and a removal can start a coroutine that tops the group back up. Save,
 * load, lock, forced answers and removal arrive as SignalBus events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class HumansDatabase : MonoBehaviour
{
    /// <summary>
    /// Live list shared with other code through the public getter; the timers below walk it
    /// backwards because removal shrinks it mid-loop.
    /// </summary>
    public List<Human> Humans { get; private set; } = new();
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the default (10, 60) gives a
    /// whole-second delay from 10 to 59.
    /// </summary>
    [SerializeField, Tooltip("In seconds")] private Vector2Int _humanSpawningDelay = new(10, 60);
    /// <summary>
    /// When a group has fewer humans than this, CheckHumansAmountForSpecificAnimal spawns more for
    /// it.
    /// </summary>
    [SerializeField] private int _minimalHumanAmountTrigger = 3;
    /// <summary>
    /// Passed to the int Random.Range, whose upper bound is excluded, so the default (2, 3) always
    /// yields 2.
    /// </summary>
    [SerializeField] private Vector2Int _humansToSpawnOnTrigger = new(2, 3);

    /// <summary>
    /// Once an ad has this many interested humans, AdTimer stops making new ones for it.
    /// </summary>
    [SerializeField] private int _maxEmailsForSpecifiedAnimal = 2;

    private int _maxEmails = 4;
    /// <summary>
    /// Cap per group, counted once for horses and once for the other animal types together.
    /// </summary>
    private int _maxHumansForShelter = 8;

    [Inject] private readonly SignalBus _signalBus;

    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
    [Inject] private readonly MyAnimalsDataBase _myAnimalsDataBase;
    [Inject] private readonly PhotosDatabase _photosDatabase;
    [Inject] private readonly AnimalPerksDataBase _animalPerks;
    [Inject] private readonly EmailsDatabase _emailsDatabase;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly AnimalsToTakeInDifficulty _difficultySetting;
    [Inject] private readonly HumanPortraitsDatabase _portraits;
    [Inject] private readonly HumanConditionManager _humanConditionManager;
    [Inject] private readonly DLCManager _dlcManager;
    [Inject] private readonly ShelterDatabase _shelterDatabase;


    private bool _lockGenerateHumans;
    private AnimalTypeRandomizer _animalTypeRandomizer;
    private bool _spawningCoroutineIsPlaying;

    private List<AdWithAnimal> _adWithAnimals = new();

    /// <summary>
    /// Seconds an ad lingers after its interest window closes before AdTimer removes it.
    /// </summary>
    private int _expiration = 120;
    /// <summary>
    /// Per-type cap: once the count of humans for a type reaches its value, TryGenerateHuman locks
    /// that type out.
    /// </summary>
    private static Dictionary<AnimalType, int> _limitForAnimalTypes = new()
    {
        { AnimalType.Cat, 3 }, { AnimalType.Dog, 3 },
        { AnimalType.Kitten, 2 }, { AnimalType.Puppy, 2 },
        { AnimalType.Horse, 6 }
    };

    /// <summary>
    /// The two static lists split humans into two groups, so each group gets its own spawning and
    /// top-up.
    /// </summary>
    private static List<AnimalType> _horseList = new() { AnimalType.Horse };

    private static List<AnimalType> _otherAnimals = new()
    {
        AnimalType.Cat, AnimalType.Dog, AnimalType.Kitten, AnimalType.Puppy
    };

    private void Awake()
    {
        // Built in Awake because it needs the injected DLC and shelter databases.
        _animalTypeRandomizer = new(_dlcManager, _shelterDatabase);
    }

    private void OnEnable()
    {
        // Each handler subscribed here is unsubscribed in OnDisable, so a disabled object receives
        // no events.
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Subscribe<ToggleHumansEvent>(LockHumans);
        _signalBus.Subscribe<ForceHumanAnswerEvent>(ForceGenerateHumanWithFirstAd);
        _signalBus.Subscribe<DestroyHumanEvent>(RemoveHuman);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<DestroyHumanEvent>(RemoveHuman);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Unsubscribe<ToggleHumansEvent>(LockHumans);
        _signalBus.Unsubscribe<ForceHumanAnswerEvent>(ForceGenerateHumanWithFirstAd);
    }

    private void Start()
    {
        // Starts the self-rescheduling spawn loop; the first attempt runs right away.
        GenerateHumansRepeating();
    }

    private void Update()
    {
        // All three timers run every frame and use Time.deltaTime, so they count in scaled game
        // seconds.
        AdTimer();
        HumanTimer();
        VisitationTimer();
    }

    #region LOADING AND SAVING

    private void LoadGame()
    {
        // Clearing first keeps loaded humans and ads from being added on top of the current
        // session; RemoveAllHumans also deletes each human's emails.
        RemoveAllAds();
        RemoveAllHumans();
        _lockGenerateHumans = _saveLoadGameManager.SaveData.AdoptionSettings.LockedHumans;
        // LoadData then delays Load by a further 0.3 s, so the saved data is applied about 0.4 s
        // after the event.
        Invoke(nameof(LoadData), 0.1f);
    }

    private void LoadData()
    {
        Invoke(nameof(Load), 0.3f);
    }

    private void Load()
    {
        // Humans must be restored before ads, since each loaded ad recounts its interested humans
        // from Humans.
        if (_saveLoadGameManager.SaveData.HumanSave is { Length: > 0 })
        {
            foreach (var toLoad in _saveLoadGameManager.SaveData.HumanSave)
            {
                var human = toLoad.ToHuman;
                if (human == null)
                {
                    // This return leaves Load entirely, so in that case neither later saved humans
                    // nor any saved ads are restored.
                    return;
                }

                human.Animal = string.IsNullOrEmpty(toLoad.AnimalsKey)
                    ? null
                    : _myAnimalsDataBase.GetAnimalByKey(toLoad.AnimalsKey);
                if (toLoad.Condition == null)
                {
                    // A save with no condition array gets conditions derived from the perks on the
                    // human at this point.
                    GenerateConditionsAccordingToPerks(ref human);
                }

                for (var j = 0; j < (toLoad.Condition?.Length ?? 0); j++)
                {
                    // Conditions are stored as ints and cast back to the HumanCondition enum.
                    human.Condition.Add((HumanCondition)toLoad.Condition[j]);
                }

                if (!string.IsNullOrEmpty(toLoad.AnimalsKey))
                {
                    human.AnimalsKey = toLoad.AnimalsKey;
                }

                // If either perk array is missing, both sets are generated again from scratch;
                // otherwise each saved ID is resolved through the perk database.
                if (toLoad.NegativePerks == null || toLoad.PositivePerks == null)
                {
                    GeneratePerksForHuman(ref human);
                }
                else
                {
                    foreach (var t in toLoad.NegativePerks)
                    {
                        human.NegativePerks.Add(_animalPerks.GetPerk(t));
                    }

                    foreach (var t in toLoad.PositivePerks)
                    {
                        human.PositivePerks.Add(_animalPerks.GetPerk(t));
                    }
                }

                // The description is rebuilt from the perks on every load; only its inputs are
                // saved.
                GenerateDescription(ref human);
                Humans.Add(human);
            }
        }

        if (_saveLoadGameManager.SaveData.AdsSave is { Length: > 0 })
        {
            foreach (var toLoad in _saveLoadGameManager.SaveData.AdsSave)
            {
                AdWithAnimal ad = new()
                {
                    Attractiveness = toLoad.Attractiveness,
                    Description = toLoad.Description,
                    GeneratingHumanTimer = toLoad.Timer,
                    Interest = toLoad.Interest,
                    InterestTimer = toLoad.InterestTimer,
                    AnimalsKey = toLoad.AnimalsKey,
                    PhotoOfAnimal = _photosDatabase.GetPhotoByKey(toLoad.PhotoOfAnimalKey),
                    IntrestedHumansWithAnimal = GetAmountOfIntrestedHumans(toLoad.AnimalsKey)
                };

                var animals = _myAnimalsDataBase.GetAnimals();
                foreach (var myAnimal in animals)
                {
                    // The ad is bound by matching the saved AnimalKey against each owned animal's
                    // info key.
                    if (myAnimal.AnimalInfo.Key == toLoad.AnimalKey)
                    {
                        ad.Animal = myAnimal;
                        break;
                    }
                }

                if (ad.Animal == null)
                {
                    // An ad whose animal is no longer owned is dropped.
                    continue;
                }

                _adWithAnimals.Add(ad);
            }
        }
    }

    private void SaveGame()
    {
        // The lock flag is written on every save; the human and ad arrays below are written only
        // when their lists are not empty.
        _saveLoadGameManager.SaveData.AdoptionSettings.LockedHumans = _lockGenerateHumans;
        if (Humans.Count > 0)
        {
            List<HumanSave> saveList = new();
            foreach (var human in Humans)
            {
                HumanSave save = new(human);
                var conditions = new int[human.Condition.Count];
                for (int i = 0; i < conditions.Length; i++)
                {
                    // The enum is stored as its int value, which Load casts back.
                    conditions[i] = (int)human.Condition[i];
                }

                save.Condition = conditions;
                if (!string.IsNullOrEmpty(human.AnimalsKey))
                {
                    save.AnimalsKey = human.AnimalsKey;
                }

                var negativePerks = new List<string>();
                foreach (var negative in human.NegativePerks)
                {
                    // Perks are saved by ID and resolved again through AnimalPerksDataBase.GetPerk
                    // on load.
                    negativePerks.Add(negative.ID);
                }

                save.NegativePerks = negativePerks.ToArray();

                var positivePerks = new List<string>();
                foreach (var positive in human.PositivePerks)
                {
                    positivePerks.Add(positive.ID);
                }

                save.PositivePerks = positivePerks.ToArray();
                saveList.Add(save);
            }

            _saveLoadGameManager.SaveData.HumanSave = new HumanSave[saveList.Count];
            _saveLoadGameManager.SaveData.HumanSave = saveList.ToArray();
        }

        if (_adWithAnimals.Count > 0)
        {
            List<AdWithAnimalSave> saveList = new();
            foreach (var ad in _adWithAnimals)
            {
                if (ad == null)
                {
                    continue;
                }

                AdWithAnimalSave adSave = new()
                {
                    AnimalKey = ad.Animal.AnimalInfo.Key,
                    Attractiveness = ad.Attractiveness,
                    Description = ad.Description,
                    PhotoOfAnimalKey = ad.PhotoOfAnimal != null ? ad.PhotoOfAnimal.Key : "",
                    Timer = ad.GeneratingHumanTimer,
                    Interest = ad.Interest,
                    InterestTimer = ad.InterestTimer,
                    AnimalsKey = ad.AnimalsKey
                };

                saveList.Add(adSave);
            }

            _saveLoadGameManager.SaveData.AdsSave = new AdWithAnimalSave[saveList.Count];
            _saveLoadGameManager.SaveData.AdsSave = saveList.ToArray();
        }
    }

    #endregion

    #region HUMANS

    private void GenerateHumansRepeating()
    {
        // Spawns first, then schedules the next run with a fresh random delay; the IsInvoking
        // check keeps a second pending call from being queued.
        TryGenerateRandomHumansForEachShelter();

        if (IsInvoking(nameof(GenerateHumansRepeating)) == false)
            Invoke(nameof(GenerateHumansRepeating),
                Random.Range(_humanSpawningDelay.x, _humanSpawningDelay.y));
    }

    private void TryGenerateRandomHumansForEachShelter()
    {
        // A locked state stops random spawning, but the loop keeps rescheduling itself.
        if (_lockGenerateHumans)
        {
            return;
        }

        // Horse group: skipping the other types leaves horse as the only choice, checked against
        // its per-type cap.
        if (AmountForSpecifiedType(AnimalType.Horse) < _maxHumansForShelter)
        {
            TryGenerateHuman(_otherAnimals, _horseList);
        }

        if (AmountForSpecifiedType(_otherAnimals) < _maxHumansForShelter)
        {
            // Other group: horse is skipped and each of cat, dog, kitten and puppy is checked
            // against its own cap.
            TryGenerateHuman(_horseList, _otherAnimals);
        }
    }

    private void TryGenerateHuman(List<AnimalType> skipTypes, List<AnimalType> toCheckLimit)
    {
        if (_lockGenerateHumans)
        {
            return;
        }

        // Copied so that adding locked types never changes the shared static list passed in.
        List<AnimalType> lockedAnimals = new(skipTypes);

        void CheckLimit(AnimalType type)
        {
            CheckLimitForAnimalType(type, ref lockedAnimals);
        }

        void CheckLimitForAnimalType(AnimalType type, ref List<AnimalType> types)
        {
            if (_limitForAnimalTypes.ContainsKey(type) == false)
            {
                return;
            }

            // Example: with three cat humans and a cat cap of 3, Cat joins the locked list and
            // cannot be picked.
            if (AmountForSpecifiedType(type) >= _limitForAnimalTypes[type])
            {
                types.Add(type);
            }
        }

        toCheckLimit.ForEach(CheckLimit);
        // The randomizer picks among types not locked; None means every type was excluded, so no
        // human is made.
        var typeToGenerate = _animalTypeRandomizer.RandomizeAnimalType(lockedAnimals);
        if (typeToGenerate != AnimalType.None)
        {
            GenerateHuman(type: typeToGenerate);
        }
    }

    private void LockHumans(ToggleHumansEvent myEvent)
    {
        _lockGenerateHumans = myEvent.Lock;
        if (myEvent.Lock && myEvent.ClearList)
        {
            // Clearing goes through RemoveAllHumans, so their emails are deleted as well.
            RemoveAllHumans();
        }
        if (myEvent.Lock == false)
        {
            // Unlocking starts a top-up check for each group, which may spawn humans after
            // 3-second waits.
            StartCoroutine(CheckHumansAmountForSpecificAnimal(_horseList));
            StartCoroutine(CheckHumansAmountForSpecificAnimal(_otherAnimals));
        }
    }

    #endregion

    #region ADS

    private AdWithAnimal GetAdByAnimalsKey(string animalsKey)
    {
        foreach (var ad in _adWithAnimals)
        {
            // Returns the first ad with this key, or null when no ad has it.
            if (ad.AnimalsKey == animalsKey)
            {
                return ad;
            }
        }

        return null;
    }

    private void AdTimer()
    {
        // While humans are locked, ads neither age nor produce humans.
        if (_lockGenerateHumans == true)
        {
            return;
        }

        if (_adWithAnimals.Count == 0)
        {
            return;
        }

        // Walks backwards because RemoveAd can take the current ad out of the list.
        for (int i = _adWithAnimals.Count - 1; i >= 0; i--)
        {
            var ad = _adWithAnimals[i];
            ad.InterestTimer += Time.deltaTime;
            // Past Interest the ad makes no more humans; it is removed once it is _expiration
            // seconds past that. Example: attractiveness 50 gives Interest 310, so removal comes
            // at 430 s.
            if (ad.InterestTimer >= ad.Interest)
            {
                if (ad.InterestTimer >= ad.Interest + _expiration)
                    RemoveAd(ad);
                continue;
            }

            if (ad.IntrestedHumansWithAnimal >= _maxEmailsForSpecifiedAnimal)
            {
                continue;
            }

            ad.GeneratingHumanTimer -= Time.deltaTime;

            if (ad.GeneratingHumanTimer > 0f)
            {
                continue;
            }

            // The countdown is reset from attractiveness before the human is made, so the next
            // answer waits a fresh random delay.
            ad.GeneratingHumanTimer = RandomTime(ad.Attractiveness);
            GenerateHuman(ad);
        }
    }

    private void HumanTimer()
    {
        if (Humans.Count == 0)
        {
            return;
        }

        // Walks backwards because RemoveHuman takes expired humans out of Humans.
        for (int i = Humans.Count - 1; i >= 0; i--)
        {
            Human human = Humans[i];
            human.LifeTimer -= Time.deltaTime;
            if (human.LifeTimer > 0) continue;
            RemoveHuman(human);
        }
    }

    private void VisitationTimer()
    {
        foreach (var human in Humans)
        {
            // A negative timer means no visit is running for this human.
            if (human.VisitationTimer < 0f)
            {
                continue;
            }

            if (human.VisitationTimer >= _gameplaySettings.VisitationTime)
            {
                // The flag makes the event and the notification fire only once per visit; the
                // timer then stops growing.
                if (human.VizitationPerformed == false)
                {
                    human.VizitationPerformed = true;
                    _signalBus.Fire(new VisitationPerformedEvent()
                    {
                        Human = human
                    });
                    var parameters = new TranslationParameter[]
                    {
                        new(TranslationKeys.NameKey, TranslationKeys.GetHumanFullNameTranslation(human))
                    };
                    _signalBus.Fire(
                        new SendNotificationEvent(TranslationKeys.VisitationOver,
                            parameters));
                }

                continue;
            }

            human.VisitationTimer += Time.deltaTime;
        }

        // Fired on every frame, whether or not any timer changed.
        _signalBus.Fire(new RefreshVisitationButtonEvent());
    }

    private void ForceGenerateHumanWithFirstAd(ForceHumanAnswerEvent myEvent)
    {
        if (_adWithAnimals.Count == 0)
        {
            return;
        }

        // Always uses the oldest ad and skips the lock and the interested-humans cap; noTraits
        // makes a human with no perks.
        GenerateHuman(_adWithAnimals[0], myEvent.NoTraits);
    }

    #endregion

    #region REMOVING

    public void RemoveHuman(DestroyHumanEvent myEvent)
    {
        RemoveHuman(myEvent.Human);
    }

    public void RemoveHuman(Human human = null)
    {
        // Starts the top-up coroutine for the removed human's group: horse, or the other types.
        void CheckHumansAmount(Human human)
        {
            if (human.AnimalType == AnimalType.Horse)
            {
                StartCoroutine(CheckHumansAmountForSpecificAnimal(_horseList));
                return;
            }

            StartCoroutine(CheckHumansAmountForSpecificAnimal(_otherAnimals));
        }

        if (Humans.Count == 0)
        {
            return;
        }

        if (human != null)
        {
            // Null or unknown humans are ignored, so repeated removal requests are harmless.
            if (Humans.Contains(human) == false)
            {
                return;
            }

            if (string.IsNullOrEmpty(human.AnimalsKey) == false)
            {
                var ad = GetAdByAnimalsKey(human.AnimalsKey);
                // Undoes the increment made in RandomHuman, freeing a slot for the ad to produce
                // another human.
                if (ad != null)
                    ad.IntrestedHumansWithAnimal--;
            }

            CheckHumansAmount(human);
            Humans.Remove(human);
            // HumanRemovedEvent is fired only after the human has left Humans.
            _signalBus.Fire(new HumanRemovedEvent()
            {
                Human = human
            });
            return;
        }
    }

    /// <summary>
    /// Despite the parameter name, the list given is the group that is counted and refilled:
    /// passing the horse list spawns horse humans, and any other list spawns the other group.
    /// </summary>
    private IEnumerator CheckHumansAmountForSpecificAnimal(List<AnimalType> skipAnimalTypes)
    {
        var wait = new WaitForSeconds(3f);
        int humansForSpecificTypes = 0;
        // Sums humans across every type in the given group.
        skipAnimalTypes.ForEach(type => { humansForSpecificTypes += AmountForSpecifiedType(type); });
        if (humansForSpecificTypes < _minimalHumanAmountTrigger)
        {
            int humanAmountToSpawn =
                Random.Range(_humansToSpawnOnTrigger.x, _humansToSpawnOnTrigger.y);
            for (int i = 0; i < humanAmountToSpawn; i++)
            {
                // Each spawn waits 3 seconds first, and TryGenerateHuman still honours the lock
                // and per-type caps at that moment.
                yield return wait;
                if (skipAnimalTypes.Count == 1 && skipAnimalTypes[0] == AnimalType.Horse)
                {
                    TryGenerateHuman(_otherAnimals, _horseList);
                }
                else
                {
                    TryGenerateHuman(_horseList, _otherAnimals);
                }
            }
        }
    }

    private void RemoveAllAds(bool sendUpdateEvent = false)
    {
        for (int i = _adWithAnimals.Count - 1; i > -1; i--)
        {
            _adWithAnimals.RemoveAt(i);
        }
    }

    private void RemoveAllHumans()
    {
        for (int i = Humans.Count - 1; i > -1; i--)
        {
            // Emails are deleted before removal, while the human's key is still at hand.
            _emailsDatabase.DeleteEmailsByHumanKey(Humans[i].Key);
            // Goes through RemoveHuman, so ad counts, events and top-up coroutines happen for
            // every human.
            RemoveHuman(Humans[i]);
        }
    }

    #endregion


    /// <summary>
    /// Главный метод по созданию человека
    /// </summary>
    private void GenerateHuman(AdWithAnimal ad = null, bool noTraits = false, AnimalType type = AnimalType.None)
    {
        // Type priority: the explicit argument, then the ad's animal type, then a random pick with
        // nothing locked.
        if (type == AnimalType.None && ad != null)
        {
            type = ad.Animal.AnimalInfo.Type;
        }

        if (type == AnimalType.None)
        {
            type = _animalTypeRandomizer.RandomizeAnimalType(null);
        }

        if (type == AnimalType.None)
        {
            Debug.Log("Trying to generate human with no specified animal type");
            return;
        }

        Human human = RandomHuman(ad, noTraits, type);
        if (human == null)
        {
            return;
        }

        // The human is added before NewHumanEvent fires, so listeners find it in Humans.
        Humans.Add(human);

        _signalBus.Fire(new NewHumanEvent()
        {
            Human = human
        });
    }

    public Human RandomHuman(AdWithAnimal ad = null, bool noTraits = false,
        AnimalType type = AnimalType.None)
    {
        // Random.value > 0.5 gives an even split between men and women.
        var isMen = Random.value > 0.5f;
        AnimalInfo animal = ad?.Animal.AnimalInfo;

        Human human = new()
        {
            IsMen = isMen,
            NameID = GetHumanName.GetRandomNameID(isMen),
            SurnameID = GetHumanName.GetRandomSurnameID(isMen),
            AnimalsKey = animal == null ? null : animal.Key,
            Animal = animal,
            Key = Guid.NewGuid().ToString(),
            LifeTimer = Random.Range(300, 600),
            PortraitID = _portraits.GetRandomID(isMen),
            Condition = _humanConditionManager.GetRandomConditions(type),
            AnimalType = type
        };

        if (ad != null)
            ad.IntrestedHumansWithAnimal++;
        if (noTraits == false)
        {
            GeneratePerksForHuman(ref human);
        }

        // The description is built after the perks because its sentences list them.
        GenerateDescription(ref human);
        // Replaces the random conditions set above with ones derived from the human's positive
        // perks.
        GenerateConditionsAccordingToPerks(ref human);

        return human;
    }

    /// <summary>
    /// Generating random perks for human
    /// </summary>
    private void GeneratePerksForHuman(ref Human human)
    {
        List<AnimalPerk>
            allPositive = _animalPerks
                .GetAllPositiveTraits();

        List<AnimalPerk> allNegative =
            _animalPerks.GetAllNegativeTraits();

        var neutralPerks = _animalPerks.GetAllNeutralTraits();
        // Each neutral perk lands at random in either the negative or the positive pool, so the
        // two pools never share it.
        neutralPerks.ForEach(perk =>
        {
            if (Random.value >= 0.5f)
            {
                allNegative.Add(perk);
            }
            else
            {
                allPositive.Add(perk);
            }
        });

        // Both pools are filtered to perks that fit the human's animal type before any counts are
        // taken.
        RemoveNotCompatiblePerks(ref allPositive, human.AnimalType);
        RemoveNotCompatiblePerks(ref allNegative, human.AnimalType);

        // Clamped to at least 1 and at most the setting. Example: 10 available and a setting of 4
        // give 4, and the int Random.Range below then picks 1 to 3.
        var maxPositive = Mathf.Clamp(allPositive.Count, 1, _gameplaySettings.MaxPositivePerksPerHuman);
        var maxNegative = Mathf.Clamp(allNegative.Count, 1, _gameplaySettings.MaxNegativePerksPerHuman);

        var numberOfPositive = maxPositive == 0 ? 0 : Random.Range(1, maxPositive);
        var numberOfNegative = maxNegative == 0 ? 0 : Random.Range(1, maxNegative);

        var positiveRightNow = 0;
        var negativeRightNow = 0;
        if (human.Animal != null)
        {
            var positivesFromAnimal = human.Animal.Parameters.GetAllPositivePerks();
            var negativesFromAnimal = human.Animal.Parameters.GetAllNegativePerks();

            RemoveNotCompatiblePerks(ref positivesFromAnimal, human.Animal.Type);

            RemoveNotCompatiblePerks(ref negativesFromAnimal, human.Animal.Type);

            // About 70% of the animal's matching positive perks, rounded. Example: 3 perks give
            // RoundToInt(2.1) = 2.
            positiveRightNow = Mathf.RoundToInt(positivesFromAnimal.Count * 0.7f);
            for (int i = 0; i < positiveRightNow; i++)
            {
                if (allPositive.Count == 0)
                {
                    break;
                }

                var index = Random.Range(0, positivesFromAnimal.Count);
                var perk = positivesFromAnimal[index];
                // Stops as soon as a chosen animal perk is no longer in the pool, so fewer than
                // the target may be added.
                if (allPositive.Contains(perk) == false)
                {
                    break;
                }

                human.PositivePerks.Add(perk);
                allPositive.Remove(perk);
                // Each perk listed in CantBeAddedIfPresent leaves both pools, so an excluded perk
                // cannot be picked later.
                foreach (var cant in perk.CantBeAddedIfPresent)
                {
                    if (cant == perk)
                    {
                        continue;
                    }

                    allPositive.Remove(cant);
                    allNegative.Remove(cant);
                }
            }

            negativeRightNow = Mathf.RoundToInt(negativesFromAnimal.Count * 0.7f);
            for (int i = 0; i < negativeRightNow; i++)
            {
                if (allNegative.Count == 0)
                {
                    break;
                }

                var index = Random.Range(0, allNegative.Count);
                var perk = allNegative[index];
                // Perks the animal already has are taken out of the pool and do not count towards
                // the target, so the human's negatives avoid the animal's negatives.
                if (negativesFromAnimal.Contains(perk) == true)
                {
                    allNegative.Remove(perk);
                    i--;
                    continue;
                }

                human.NegativePerks.Add(perk);
                negativesFromAnimal.Remove(perk);
                allNegative.Remove(perk);

                foreach (var cant in perk.CantBeAddedIfPresent)
                {
                    if (cant == perk)
                    {
                        continue;
                    }

                    allPositive.Remove(cant);
                    allNegative.Remove(cant);
                }
            }
        }

        // Subtracts the targets, not the counts actually added; a result of zero or less skips the
        // random fill below.
        numberOfPositive -= positiveRightNow;
        numberOfNegative -= negativeRightNow;

        // Random fill: each pick is removed from its pool along with the perks it excludes, and
        // the loop ends early when the pool runs out.
        for (int i = 0; i < numberOfPositive; i++)
        {
            if (allPositive.Count == 0)
            {
                break;
            }

            var index = Random.Range(0, allPositive.Count);
            var perk = allPositive[index];
            human.PositivePerks.Add(perk);
            allPositive.Remove(perk);

            foreach (var cant in perk.CantBeAddedIfPresent)
            {
                if (cant == perk)
                {
                    continue;
                }

                allPositive.Remove(cant);
                allNegative.Remove(cant);
            }
        }

        for (int i = 0; i < numberOfNegative; i++)
        {
            if (allNegative.Count == 0)
            {
                break;
            }

            var index = Random.Range(0, allNegative.Count);
            var perk = allNegative[index];
            human.NegativePerks.Add(perk);
            allNegative.Remove(perk);

            foreach (var cant in perk.CantBeAddedIfPresent)
            {
                if (cant == perk)
                {
                    continue;
                }

                allPositive.Remove(cant);
                allNegative.Remove(cant);
            }
        }
    }

    private void RemoveNotCompatiblePerks(ref List<AnimalPerk> perks, AnimalType type)
    {
        // Removes in place; i-- revisits the index, since the next element has shifted into it.
        for (int i = 0; i < perks.Count; i++)
        {
            if (perks.Count == 0)
            {
                break;
            }

            if (perks[i].PerkIsCompatibleWithAnimal(type) == false)
            {
                perks.RemoveAt(i);
                i--;
            }
        }
    }

    private void GenerateDescription(ref Human human)
    {
        List<TranslationParameter> parameters = new();

        // Named parameters that the translation system fills into the text, alongside the numbered
        // parts below.
        var animalType = new TranslationParameter(TranslationKeys.AnimalTypeKey,
            TranslationKeys.GetAnimalTypeKey(human.AnimalType));
        parameters.Add(animalType);
        parameters.Add(new TranslationParameter(TranslationKeys.NameKey, human.NameID));

        if (human.Animal != null)
        {
            parameters.Add(new TranslationParameter(TranslationKeys.AnimalNameKey,
                human.Animal.Name));
        }

        int index = 0;
        string description = "";
        parameters.Add(new TranslationParameter("part" + index, TranslationKeys.GetRandomAdoptionGreeting()));
        index++;
        parameters.Add(new TranslationParameter("part" + index, human.Animal != null
            ? TranslationKeys.GetRandomAdoptionBegining()
            : TranslationKeys.GetRandomAdoptionBeginingNoAnimal()));
        index++;
        // Requirement sentences come positives first, then negatives; a human with no perks gets a
        // single no-traits sentence.
        if (human.NegativePerks.Count > 0 || human.PositivePerks.Count > 0)
        {
            parameters.Add(new TranslationParameter("part" + index,
                TranslationKeys.GetRandomAdoptionBeginningOfRequirements()));
            index++;
            for (int i = 0; i < human.PositivePerks.Count; i++)
            {
                parameters.Add(new TranslationParameter("part" + index,
                    TranslationKeys.GetAdoptionPerkSentence(human.PositivePerks[i])));
                index++;
            }

            for (int i = 0; i < human.NegativePerks.Count; i++)
            {
                parameters.Add(new TranslationParameter("part" + index,
                    TranslationKeys.GetAdoptionPerkSentence(human.NegativePerks[i])));
                index++;
            }
        }
        else
        {
            parameters.Add(new TranslationParameter("part" + index, TranslationKeys.AdoptionWithoutTraits));
            index++;
        }

        parameters.Add(new TranslationParameter("part" + index, TranslationKeys.GetRandomAdoptionEnd()));
        index++;
        // The last part is a name placeholder that closes the letter.
        parameters.Add(new TranslationParameter("part" + index, $"{{[{TranslationKeys.NameKey}]}}"));
        index++;

        // Builds a template of "{[partN]} " tokens. At least five parts always exist, so the
        // line-break cases never overlap. Example with no perks: greeting, blank line, opening,
        // line break, no-traits text, blank line, closing, line break, name.
        for (int i = 0; i < index; i++)
        {
            if (i == index - 2)
            {
                description += "\n\n";
            }

            if (i == index - 1)
            {
                description += "\n";
            }

            description += "{[part" + i + "]} ";

            if (i == 0)
            {
                description += "\n\n";
            }

            if (i == 1)
            {
                description += "\n";
            }
        }

        human.Description = description;
        human.DescriptionParameters = parameters.ToArray();
    }


    private void GenerateConditionsAccordingToPerks(ref Human human)
    {
        // Only the positive perks feed this; the list replaces any conditions the human already
        // had.
        human.Condition =
            _humanConditionManager.GetConditionsForHuman(human.AnimalType, human.PositivePerks);
    }

    public AdWithAnimal AddAnimal(AdoptedAnimalInfo animal, int attractiveness, string description = "",
        PhotoInfo photo = null)
    {
        // One ad per animal key: a duplicate returns null and leaves the list unchanged.
        if (CheckIfAnimalIsAdded(animal))
        {
            return null;
        }

        AdWithAnimal ad = new()
        {
            Animal = animal,
            Attractiveness = attractiveness,
            Description = description,
            PhotoOfAnimal = photo,
            GeneratingHumanTimer = RandomTime(attractiveness),
            Interest = MaxExpirationCalculator(attractiveness),
            AnimalsKey = animal.AnimalInfo.Key,
            IntrestedHumansWithAnimal = GetAmountOfIntrestedHumans(animal.AnimalInfo.Key)
        };

        _adWithAnimals.Add(ad);
        _signalBus.Fire(new AdsUpdatedEvent());

        return ad;
    }

    public int GetAmountOfIntrestedHumans(string animalsKey)
    {
        int count = 0;
        foreach (var human in Humans)
        {
            // A null key matches humans that are not tied to any animal.
            if (human.AnimalsKey != animalsKey)
            {
                continue;
            }

            count++;
        }

        return count;
    }

    public bool CheckIfAnimalIsAdded(AdoptedAnimalInfo animal)
    {
        return CheckIfAnimalIsAdded(animal.AnimalInfo);
    }

    public bool CheckIfAnimalIsAdded(AnimalInfo animal)
    {
        if (_adWithAnimals.Count > 0)
        {
            foreach (var ad in _adWithAnimals)
            {
                if (ad.AnimalsKey == animal.Key)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void RemoveAd(AdWithAnimal ad)
    {
        if (ad == null)
        {
            Debug.LogError("Trying to destroy object which was null");
            return;
        }

        if (_adWithAnimals.Contains(ad) == false)
        {
            return;
        }

        // RemoveAd fires no AdsUpdatedEvent, unlike AddAnimal.
        _adWithAnimals.Remove(ad);
    }

    public void RemoveAd(AnimalInfo animalInfo)
    {
        foreach (var ad in _adWithAnimals)
        {
            if (ad.Animal.AnimalInfo != animalInfo)
            {
                continue;
            }

            RemoveAd(ad);
            // The break is needed because RemoveAd changes the list that foreach is walking.
            break;
        }
    }

    public void RemoveAllHumansWithAnimal(string animalsKey)
    {
        // Walks backwards because RemoveHuman shrinks the list; this path leaves the humans'
        // emails in place.
        for (int i = Humans.Count - 1; i > -1; i--)
        {
            if (Humans[i].AnimalsKey != animalsKey)
            {
                continue;
            }

            RemoveHuman(Humans[i]);
        }
    }

    public void RemoveAllOtherHumansWithSameAnimal(Human human)
    {
        for (int i = Humans.Count - 1; i > -1; i--)
        {
            if (Humans[i] == human)
            {
                continue;
            }

            if (Humans[i].AnimalsKey != human.AnimalsKey)
            {
                continue;
            }

            // Humans with no animal are never removed here, even when the given human also has
            // none.
            if (string.IsNullOrEmpty(Humans[i].AnimalsKey))
            {
                continue;
            }

            RemoveHuman(Humans[i]);
        }
    }

    private int MaxExpirationCalculator(int attractiveness)
    {
        // Mathf.Lerp clamps its factor, so attractiveness 0 gives 120, 50 gives 310, and 100 or
        // more gives 500.
        return (int)Mathf.Lerp(120f, 500f, attractiveness / 100f);
    }

    private float RandomTime(int attractiveness)
    {
        float newTimer =
            _difficultySetting.GetDifficulty(0).AnswerDelayAccordingToAttractivity(attractiveness / 100f);
        if (_gameplaySettings.IsPrologue)
        {
            // In the prologue the delay is a uniform 3 to 35 seconds whatever the attractiveness.
            newTimer = Random.Range(3f, 35f);
        }

        return newTimer;
    }

    public List<AdWithAnimal> GetAds()
    {
        // Returns the live list, so changes made by callers affect AdTimer and saving.
        return _adWithAnimals;
    }

    private int AmountForSpecifiedType(AnimalType type)
    {
        return Humans.Count(human => human.AnimalType == type);
    }

    private int AmountForSpecifiedType(List<AnimalType> types)
    {
        // Counts each type in the list separately and adds up the results.
        return types.Sum(animalType => Humans.Count(human => human.AnimalType == animalType));
    }
}

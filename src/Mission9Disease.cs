/*
 * Runs a scripted tutorial mission in which the player takes in a sick pet, buys a sample syringe,
 * holds a probe, mails it, waits for the vet's reply and finally cures the animal. SetTasks builds
 * the ordered task list, and each task reacts through SignalBus events or a CustomCondition that
 * polls the injected player, equipment and scene services. Two fields are shared across tasks:
 * _itemInfo caches the held item, and _animalCured, set when the last task ends, makes every
 * custom condition return true. EndMisssion reverses the locks from the first task and switches on
 * free play.
 */
using System;
using System.Collections.Generic;
using Zenject;

public class Mission9Disease : IMission
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameplaySettings _gameplaySetting;
    [Inject] private readonly AnimalsFiles _animalsFiles;
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly Equipment _equipment;
    [Inject] private readonly ItemsOnSceneDataBase _itemsOnScene;

    /// <summary>
    /// Cached ItemInfo of the interactable in the player's hand; it is looked up only while null
    /// and cleared once the hand is empty.
    /// </summary>
    private ItemInfo _itemInfo;
    /// <summary>
    /// Set only by AnimalCured, at the end of the last task; every custom condition checks it
    /// first.
    /// </summary>
    private bool _animalCured;

    public Action OnEndMission { get; set; }
    public string MissionPassedText { get; set; }
    public List<MissionTask> Tasks { get; set; }
    public int TaskIndex { get; set; }
    public bool Initialized { get; set; }

    /// <summary>
    /// Mission progress is not persisted: loading ignores the values and saving returns null.
    /// </summary>
    public void LoadValues(MissionSaveValues values) { }
    public MissionSaveValues SaveValues() { return null; }

    public void SetTasks()
    {
        MissionPassedText = TranslationKeys.AllTasksCompleted;
        Tasks = new List<MissionTask>();
        // Assigned on each SetTasks call, so the cleanup in EndMisssion is wired before any task
        // runs.
        OnEndMission = EndMisssion;

        Initialized = true;

        Tasks.Add(new MissionTask
        {
            Group = -1,
            ShortDescription = TranslationKeys.Mission9Task1,
            RequiredAction = PlayerAction.TakeAnAnimal,
            OnStart = () =>
            {
                _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_HealingLevel1, Lock = false });
                // Lets animals fall sick again; EndMisssion sends the same unblocked state.
                _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent { Block = false});
                // Clears the waiting dogs, cats, puppies and kittens and locks random arrivals of
                // those types, leaving the animal added below as the one to take.
                _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(new AnimalType[] { AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten }));
                _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(true, new AnimalType[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten}));
                _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = true });

                // The name and ID pools follow AnimalOnStart: cat pools for Cat, dog pools for
                // anything else. Unity's integer Random.Range excludes its max, so with Dogs.Count
                // of 5 the ID falls in 0–4. An infinite Timer, IsSick with DiseaseID 1 and full
                // health define the starting case.
                var animalToTakeInfo = new AnimalToTakeInfo 
                { 
                    Name = _gameplaySetting.AnimalOnStart == AnimalType.Cat ? GetPetName.GetRandomAnimalNameByType(AnimalType.Cat) : GetPetName.GetRandomAnimalNameByType(AnimalType.Dog),
                    Type = _gameplaySetting.AnimalOnStart.ToString(),
                    ID = UnityEngine.Random.Range(0, _gameplaySetting.AnimalOnStart == AnimalType.Cat ? _animalsFiles.Cats.Count : _animalsFiles.Dogs.Count),
                    Health = 100,
                    Cleanliness = 100,
                    GeneralStatus = 50,
                    Fun = 50,
                    Bladder = 40,
                    Hunger = 50,
                    Thirst = 50,
                    WoundChance = 0,
                    IsWounded = false,
                    PoundChance = 0,
                    HasPoundedItem = false,
                    BreakChance = 0,
                    HasBrokenLimb = false,
                    Timer = float.PositiveInfinity,
                    IsDirty = false,
                    DiseaseID = 1,
                    IsSick = true,
                    IsHurt = false,
                    IconID = _animalsFiles.GetRandomAnimalIconID(_gameplaySetting.AnimalOnStart)
                };

                _signalBus.Fire(new AddSpecifiedAnimalToTakeEvent { AnimalToTakeInfo = animalToTakeInfo });
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
            }
        });
        // Pauses with the long modal when it starts; passes once a sample syringe is owned or
        // lying in the scene.
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.Mission9Task3,
            LongDescription = TranslationKeys.Mission9Modal,
            PauseOnStart = true,
            RequiredAction = PlayerAction.Buy,
            CustomCondition = PassedBuyingSyringeTask,
            ItemID = ItemID.Medical_SyringeForSample
        });
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.Mission9Task4,
            CustomCondition = () =>
            {
                if (_animalCured) return true;
                // Caches the held item's ItemInfo only when nothing is cached yet.
                if (_itemInfo == null && _player.PlayerHandle.HeldInteractable() != null)
                {
                    _itemInfo = _player.PlayerHandle.HeldInteractable().gameObject.GetComponent<ItemInfo>();
                }
                
                // An empty hand drops the cache so the next held item is looked up afresh.
                if (_itemInfo != null && _player.PlayerHandle.HeldInteractable() == null)
                {
                    _itemInfo = null;
                }
                
                if (_itemInfo == null) return false;
                // Only blood, poop or saliva probes complete the task.
                if (_itemInfo.ID != ItemID.Probe_Blood && _itemInfo.ID != ItemID.Probe_Poop && _itemInfo.ID != ItemID.Probe_Saliva) return false;

                return true;
            }
        });
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.Mission9Task5,
            RequiredAction = PlayerAction.SendProbeWithDiseaseToVet,
            CustomCondition = ProbeSend,
            OnStart = () => 
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_MailBox, Show = true });
            },
            OnEnd = () =>
            {
                _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_MailBox, Show = false });
            }
        });

        // Completes only after the final task has ended and set _animalCured.
        Tasks.Add(new MissionTask
        {
            Group = 1,
            ShortDescription = TranslationKeys.Mission9Task6,
            RequiredAction = PlayerAction.GotEmailFromVet,
            CustomCondition = () => 
            {
                return _animalCured;
            }
        });
        // Has no CustomCondition; ending it sets _animalCured, which makes the earlier conditions
        // pass.
        Tasks.Add(new MissionTask
        {
            OnStart = () => { UnlockMedicines(); },

            Group = 1,
            ShortDescription = TranslationKeys.Mission9Task7,
            RequiredAction = PlayerAction.AnimalCured,
            OnEnd = AnimalCured,
        });
    }

    public void UpdateIcons() { }

    private bool ProbeSend()
    {
        if (_animalCured) return true;
        // Index 4 is the vet email task (0 take animal, 1 buy, 2 probe, 3 send, 4 email, 5 cure),
        // so adding or reordering tasks changes what this checks.
        if (Tasks[4].Done) return true;
        return false;
    }

    private bool PassedBuyingSyringeTask()
    {
        if (_animalCured) return true;
        if (_equipment.IsContainItem(ItemID.Medical_SyringeForSample)) return true;
        // Counts syringes placed in the scene, so one dropped out of the equipment still completes
        // the task.
        if (_itemsOnScene.GetAllItemsByID(ItemID.Medical_SyringeForSample).Count > 0) return true;
        return false;
    }

    private void EndMisssion()
    {
        _signalBus.Fire(new ToggleTutorialArrowEvent { itemID = ItemID.Other_Computer, Show = false });
        // Unlocks random dog, cat, puppy and kitten arrivals that the first task locked.
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false, new AnimalType[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten }));
        _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent { Block = false });
        // Free play starts only after this mission's cleanup has run.
        _gameplaySetting.FreePlay = true;
    }

    private void UnlockMedicines()
    {
        // Runs when the cure task starts, so these medicines appear in the shop only from that
        // point.
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Medical_EyeDrops, Show = true});
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Medical_Pills, Show = true});
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Medical_Syringe, Show = true});
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Medical_Syrope, Show = true});
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.Medical_Syrup, Show = true});
    }

    private void AnimalCured()
    {
        _animalCured = true;
    }
}

/*
 * Holds at most one animal for surgery. Use places the held animal, and a pick-up event for that
 * animal removes it and makes the furniture draggable again. Each frame while occupied, the table
 * reports whether the animal is cared for, meaning the player is in usable mode or focusing it. If
 * not cared for for longer than the allowed time, the not-cared-for perk is applied. The
 * occupant's key is saved; LoadInfo, Initialize and the all-animals-loaded event each retry
 * placing the saved animal until one succeeds.
 */
using UnityEngine;
using Zenject;

public class SurgeryTable : Interactable, ISaveLoad
{
    [SerializeField] private Transform _animalPosition;
    [SerializeField] private HealingAction _healingAction;
    /// <summary>
    /// Seconds without attention before the animal counts as not cared for.
    /// </summary>
    [SerializeField] private float _notCaringForAllowedTime = 90;
    
    [Inject] private readonly MyAnimalsDataBase _animalsDataBase;
    private float _notCaringForTimer;
    /// <summary>
    /// An empty key means nothing is to be restored. The key is kept after placement, and later
    /// load calls return once an animal is on the table.
    /// </summary>
    private string _loadedAnimalsKey = "";
    private AnimalInteraction _currAnimal;
    private Furniture _furniture;
    public AnimalInteraction CurrAnimal => _currAnimal;
    protected override void OnEnable()
    {
        base.OnEnable();
        _signalBus.Subscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
        _signalBus.Subscribe<OnAllAnimalsLoaded>(LoadManually);
        // The enclosing furniture is locked from dragging while an animal is on the table.
        _furniture = transform.parent.GetComponentInParent<Furniture>();
    }

    protected override void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
        _signalBus.Unsubscribe<OnAllAnimalsLoaded>(LoadManually);
        base.OnDisable();
    }

    protected override void Initialize()
    {
        base.Initialize();
        LoadManually();
    }

    private void Update()
    {
        CheckForCaringFor();
    }

    #region Inherited Functions
    public override void Use()
    {
        AnimalInteraction heldAnimal = _player.HeldInteractable() as AnimalInteraction;

        if (heldAnimal == null)
            return;
        
        PutAnimalOnTable(heldAnimal);
    }

    private void OnAnimalPickUp(AnimalPickedUpEvent animal)
    {
        // Pick-ups of other animals are ignored.
        if (animal.AnimalInfo.Interaction != CurrAnimal)
            return;
        
        animal.AnimalInfo.Interaction.AnimationType = AnimationType.PutOffTheDog;
        CurrAnimal.TakeOffFromModule();
        _currAnimal = null;
        _furniture.Draggable = true;
    }
    #endregion
    
    private void CheckForCaringFor()
    {
        bool IsCaredFor()
        {
            if (_player.UsableMode)
                return true;

            if (_player.FocusedInteractable() == CurrAnimal)
                return true;

            return false;
        }

        void RefreshNotCaredForPerk()
        {
            CurrAnimal.AnimalInfo.AnimalConditionController.AnimalLongNotCaredFor();
        }

        if (CurrAnimal == null)
            return;
        
        if (IsCaredFor())
        {
            RefreshCaredForPerk();
            _notCaringForTimer = 0;
        }
        else
        {
            // Once the timer passes the limit (90 s by default), it stops growing, and the
            // not-cared-for call repeats every frame until the animal is focused or usable mode
            // starts.
            if (_notCaringForTimer > _notCaringForAllowedTime)
                RefreshNotCaredForPerk();
            else
                _notCaringForTimer += Time.deltaTime;
        }
    }

    private void RefreshCaredForPerk()
    {
        CurrAnimal.AnimalInfo.AnimalConditionController.AnimalCaredFor();
    }

    private void PutAnimalOnTable(AnimalInteraction animal)
    {
        // An occupied table or a missing animal refuses placement, so a second animal is never
        // accepted.
        if (CurrAnimal)
            return;

        if (!animal)
            return;
        
        // Set variables
        _currAnimal = animal;

        CurrAnimal.GetRaiseAction().DoNotEnableAgent = true;
        CurrAnimal.GetRaiseAction().Raising = false;
        CurrAnimal.SetDropPoint(_animalPosition.position);
        CurrAnimal.SetAnimationType(AnimationType.PutOffTheDogOnTheTable);
        CurrAnimal.PutOnModule(ModuleFunctionType.Surgery);
        // The collider switch waits for the "Moving" animation to start;
        // OnPuttingAnimationFinished then restores the mesh collider if the animal is still on the
        // table.
        CurrAnimal.AnimalInfo.AnimalBehaviourController.Animation.WaitForAnimationStart("Moving", OnPuttingAnimationFinished);
        _furniture.Draggable = false;
        
        animal.AnimalInfo.AnimalBehaviourController.ToggleAgent(false);
        
        _signalBus.Fire(new AddAnimalActionEvent {Action = _healingAction, AnimalInfo = CurrAnimal.AnimalInfo});
        // Makes the player let go of the animal now that the table owns it.
        _signalBus.Fire(new ForceToDropObjectEvent());
        _signalBus.Fire(new PassActionEvent {Action = PlayerAction.AnimalOnSurgeryTable, Caller = CurrAnimal.gameObject});
    }

    public bool AnimalOnTable() => CurrAnimal != null;

    #region SaveLoad

    public SaveLoadInfo PassSaveInfo()
    {
        SaveLoadInfo saveLoadInfo = new SaveLoadInfo();

        // An empty table saves an empty record, which loads back as no animal.
        if (CurrAnimal == null)
            return saveLoadInfo;
        
        saveLoadInfo.String_1 = CurrAnimal.AnimalInfo.Key;
        
        return saveLoadInfo;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _loadedAnimalsKey = saveLoadInfo.String_1;
        LoadManually();
    }
    
    public void LoadManually()
    {
        if (_loadedAnimalsKey == "")
            return;
        
        print("Loaded animal's key: " + _loadedAnimalsKey);
        
        if(CurrAnimal)
            return;

        AnimalInfo foundAnimal = _animalsDataBase.GetAnimalByKey(_loadedAnimalsKey);

        // If the database has no such animal yet, the key stays so a later trigger can retry.
        if (foundAnimal == null)
            return;
        
        print("Trying to put animal on the table");
        
        PutAnimalOnTable(foundAnimal.Interaction);
    }
    #endregion

    private void OnPuttingAnimationFinished()
    {
        if (CurrAnimal == null)
            return;
        
        CurrAnimal.ChangeToMeshCollider(true);
    }
}

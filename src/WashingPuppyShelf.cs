/*
 * Acts as furniture that holds at most one animal. Use puts the held animal onto it, picking that
 * animal up frees it, and the furniture cannot be dragged while occupied. The occupying animal's
 * key is saved, and after a load or OnAllAnimalsLoaded the animal is looked up and put back. Each
 * frame it times how long the animal goes uncared for.
 */
using UnityEngine;
using Zenject;

public class WashingPuppyShelf : Interactable, ISaveLoad
{   
    /// <summary>
    /// Measured in seconds, since the timer grows by Time.deltaTime.
    /// </summary>
    [SerializeField] private float _notCaringForAllowedTime = 90;
    [SerializeField] private Transform _animalPosition;
    [SerializeField] private GameObject _animalAction;
    [SerializeField] private PlayerAction _playerActionOnPut = PlayerAction.AnimalOnSurgeryTable;
    [Inject] private readonly MyAnimalsDataBase _animalsDataBase;
    /// <summary>
    /// An empty key means there is no saved animal to restore.
    /// </summary>
    private string _loadedAnimalsKey = "";
    private float _notCaringForTimer = 0;
    private AnimalInteraction _currAnimal;
    private Furniture _furniture;
    private IUsableByAnimal _usableByAnimal;

    protected override void OnEnable()
    {
        base.OnEnable();
        _signalBus.Subscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
        _signalBus.Subscribe<OnAllAnimalsLoaded>(LoadManually);
        _furniture = GetComponent<Furniture>();
    }

    protected override void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
        _signalBus.Unsubscribe<OnAllAnimalsLoaded>(LoadManually);
        base.OnDisable();

    }

    protected override void Initialize()
    {
        _usableByAnimal = _animalAction.GetComponent<IUsableByAnimal>();
        base.Initialize();
        // LoadManually also runs here, so a restore happens whichever of load, initialization or
        // the all-animals-loaded signal comes last.
        LoadManually();
    }

    private void Update()
    {
        CheckForCaringFor();
    }

    public override void Use()
    {
        var animal = _player.HeldInteractable() as AnimalInteraction;
        if (animal == null) { return; }

        PutAnimalOnTable(animal);
    }

    private void OnAnimalPickUp(AnimalPickedUpEvent animal)
    {
        // Only reacts when the animal picked up is the one on this shelf.
        if (animal.AnimalInfo.Interaction != _currAnimal) { return; }

        animal.AnimalInfo.Interaction.AnimationType = AnimationType.PutOffTheDog;
        _currAnimal.TakeOffFromModule();
        _currAnimal = null;
        _furniture.Draggable = true;
    }

    private void CheckForCaringFor()
    {
        bool CheckIfAnimalsCaredFor()
        {
            // Counts as cared for when the player is in usable mode or focused on this animal;
            // that also resets the timer.
            if (_player.UsableMode) { return true; }
            if (_player.FocusedInteractable() == _currAnimal) { return true; }

            return false;
        }

        void RefreshNotCaredForPerk()
        {
            _currAnimal.AnimalInfo.AnimalConditionController.AnimalLongNotCaredFor();
        }

        if(_currAnimal == null) { return; }

        if (CheckIfAnimalsCaredFor())
        {
            _currAnimal.AnimalInfo.AnimalConditionController.AnimalCaredFor();
            _notCaringForTimer = 0;
        }
        else
        {
            // Past the allowed time the timer stops growing, and the long-not-cared-for call
            // repeats every frame until care resumes. With the default of 90, that starts about 90
            // seconds after care stopped.
            if (_notCaringForTimer > _notCaringForAllowedTime)
            {
                RefreshNotCaredForPerk();
            }
            else
            {
                _notCaringForTimer += Time.deltaTime;
            }
        }
    }

    private void PutAnimalOnTable(AnimalInteraction animal)
    {
        // Refuses a second animal while one is already on the shelf.
        if (_currAnimal) { return; }
        if (!animal)     { return; }

        _currAnimal = animal;
        _currAnimal.GetRaiseAction().DoNotEnableAgent = true;
        _currAnimal.GetRaiseAction().Raising = false;
        _currAnimal.SetDropPoint(_animalPosition.position);
        _currAnimal.SetAnimationType(AnimationType.PutOffTheDogOnTheTable);
        // Registers the animal on the module as Surgery, then fires signals to add the animal
        // action, force the drop and pass the configured player action.
        _currAnimal.PutOnModule(ModuleFunctionType.Surgery);
        _currAnimal.ChangeToMeshCollider(false);
        _furniture.Draggable = false;
        animal.AnimalInfo.AnimalBehaviourController.ToggleAgent(false);
        _signalBus.Fire(new AddAnimalActionEvent { Action = _usableByAnimal, AnimalInfo = _currAnimal.AnimalInfo });
        _signalBus.Fire(new ForceToDropObjectEvent());
        _signalBus.Fire(new PassActionEvent { Action = _playerActionOnPut, Caller = _currAnimal.gameObject });
    }

    public bool AnimalOnTable()
    {
        return _currAnimal != null;
    }

    public SaveLoadInfo PassSaveInfo()
    {
        var info = new SaveLoadInfo();

        // An empty shelf saves a blank SaveLoadInfo.
        if (_currAnimal == null)
        { return info; }

        info.String_1 = _currAnimal.AnimalInfo.Key;
        return info;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _loadedAnimalsKey = saveLoadInfo.String_1;
        LoadManually();
    }

    public void LoadManually()
    {
        // Nothing happens without a saved key, when the shelf is already occupied, or when the key
        // finds no animal.
        if (_loadedAnimalsKey == "") { return; }
        if (_currAnimal != null) { return; }

        var animal = _animalsDataBase.GetAnimalByKey(_loadedAnimalsKey);
        if (animal == null) { return; }

        PutAnimalOnTable(animal.Interaction);
    }
}

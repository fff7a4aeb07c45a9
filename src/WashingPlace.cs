/*
 * Lets a washing station hold at most one animal. Using it while holding an animal, or loading a
 * saved key, binds that animal to the shower module, pauses its AI and free will, queues the
 * washing action and stops the furniture from being dragged. Picking the animal up or leashing it
 * releases it. The saved state is only the animal's key, applied by TryToLoad once the animal can
 * be found.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Rendering;
using Zenject;

public class WashingPlace : Interactable, ISaveLoad
{
    [SerializeField] private WashingAction _washingAction = null;

    [Inject] private readonly MyAnimalsDataBase _animalsDataBase = null;
    private AnimalInfo _currAnimal = null;
    private Furniture _furniture = null;
    /// <summary>
    /// This key is kept after binding, so TryToLoad can run from several triggers but binds only
    /// while the place is empty.
    /// </summary>
    private string _loadedAnimalsKey = "";

    public AnimalInfo CurrAnimal => _currAnimal;

    protected override void OnEnable()
    {
        base.OnEnable();

        _signalBus.Subscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
        _signalBus.Subscribe<AnimalBoundToLeashEvent>(AnimalBoundToLeash);
        _signalBus.Subscribe<OnAllAnimalsLoaded>(TryToLoad);

        // Fetched on every enable; the bind and release methods need it set.
        _furniture = GetComponentInParent<Furniture>();
    }

    protected override void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalPickedUpEvent>(OnAnimalPickUp);
        _signalBus.Unsubscribe<AnimalBoundToLeashEvent>(AnimalBoundToLeash);
        _signalBus.Unsubscribe<OnAllAnimalsLoaded>(TryToLoad);

        base.OnDisable();
    }

    protected override void Initialize()
    {
        base.Initialize();

        // This is one of three load triggers, along with the delayed Invoke in LoadInfo and the
        // all-animals-loaded signal; whichever finds the animal first binds it.
        TryToLoad();
        
        _washingAction.Initialize(this);
    }

    private void OnAnimalPickUp(AnimalPickedUpEvent animal)
    {
        if (animal.AnimalInfo != CurrAnimal)
        {
            return;
        }
        
        // Release by pick-up also restores free will and leaves the module, but unlike
        // UnbindAnimalFormWashingModule it does not switch colliders or stop the current action.
        animal.AnimalInfo.Interaction.AnimationType = AnimationType.PutOffTheDog;

        _signalBus.Fire(new ToggleFreeWillEvent()
        { AnimalInfo = CurrAnimal, Toggle = true });
        
        CurrAnimal.Interaction.TakeOffFromModule();
        CurrAnimal.WashAnimal.DoExit();
        
        _currAnimal = null;

        _furniture.Draggable = true;
    }

    public override void Use()
    {
        // Only a held animal can be placed, and only while the place is empty; otherwise base.Use
        // is skipped too.
        Interactable intr = _player.HeldInteractable();
        if (intr == null)
        {
            return;
        }
        
        if (intr.InteractableType != InteractableTypes.Animal)
        {
            return;
        }
        
        if (TakenByAnimal())
        {
            return;
        }
        
        PutAnimalInside(intr.GetComponent<AnimalInteraction>().AnimalInfo);
        
        base.Use();
    }

    public void PutAnimalInside(AnimalInfo animal)
    {
        BindAnimalToWashingModule(animal);
        
        // After binding, the player is made to drop the animal, and the placement is reported as a
        // player action with the animal as caller.
        _signalBus.Fire(new ForceToDropObjectEvent());
        
        _signalBus.Fire(new PassActionEvent
        { Action = PlayerAction.AnimalInWashingModule, Caller = animal.gameObject });
        
        _furniture.Draggable = false;
    }
    
    public void BindAnimalToWashingModule(AnimalInfo animal)
    {
        _currAnimal = animal;
        
        CurrAnimal.Interaction.SetDropPoint(transform.position);

        if (CurrAnimal.Interaction.GetRaiseAction() != null)
        {
            CurrAnimal.Interaction.GetRaiseAction().DoNotEnableAgent = true;
            CurrAnimal.Interaction.GetRaiseAction().Raising = false;
        }   
        
        // The switch to the mesh collider waits until the Moving animation starts.
        CurrAnimal.AnimalBehaviourController.Animation.WaitForAnimationStart("Moving", () =>
        {
            CurrAnimal.Interaction.ChangeToMeshCollider(true);
        });
        
        CurrAnimal.Interaction.PutOnModule(ModuleFunctionType.Shower);

        CurrAnimal.WashAnimal.EnteredCleaning();

        // Queued and current AI actions are dropped before the washing action is queued.
        CurrAnimal.AnimalAI.ClearActions();
        CurrAnimal.AnimalAI.StopCurrentAction();

        animal.AnimalBehaviourController.ToggleAgent(false);
        
        _signalBus.Fire(new ToggleFreeWillEvent()
        { AnimalInfo = CurrAnimal, Toggle = false });
        
        _signalBus.Fire(new AddAnimalActionEvent()
        { Action = _washingAction, AnimalInfo = CurrAnimal });
                
        _furniture.Draggable = false;
    }

    private void AnimalBoundToLeash(AnimalBoundToLeashEvent myEvent)
    {
        if (myEvent.AnimalInfo == null)
        {
            return;
        }
        
        UnbindAnimalFormWashingModule(myEvent.AnimalInfo);
    }

    public void UnbindAnimalFormWashingModule(AnimalInfo animal)
    {
        // Ignores animals other than the one held here, so a leash signal leaves other stations'
        // animals alone.
        if (animal != CurrAnimal)
        {
            return;
        }
        
        CurrAnimal.Interaction.ChangeToGeneralCollider();
        CurrAnimal.Interaction.TakeOffFromModule();
        CurrAnimal.WashAnimal.DoExit();
        CurrAnimal.AnimalAI.StopCurrentAction();
        
        _signalBus.Fire(new ToggleFreeWillEvent()
        { AnimalInfo = CurrAnimal, Toggle = true });

        _currAnimal = null;

        _furniture.Draggable = true;
    }

    public Transform PlacedAnimal()
    {
        // Uses Unity's object truth test, so a destroyed animal gives null.
        return CurrAnimal ? CurrAnimal.transform : null;
    }
    
    public SaveLoadInfo PassSaveInfo()
    {
        SaveLoadInfo saveLoadInfo = new SaveLoadInfo();
        if (CurrAnimal == null)
        {
            return saveLoadInfo;
        }
        
        saveLoadInfo.String_1 = CurrAnimal.Key;
        
        return saveLoadInfo;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {    
        _loadedAnimalsKey = saveLoadInfo.String_1;
        // Binding is deferred by 0.1 seconds with Invoke instead of being done here.
        Invoke(nameof(TryToLoad), 0.1f);
    }
    
    public override void OnFocus()
    {
        // An occupied place shows the normal cursor and skips the base focus handling.
        if (TakenByAnimal())
        {
            TooltipsHandler.SetCursor(CursorType.Normal);
            
            return;
        }
        
        TooltipsHandler.SetDefaultCursor();

        base.OnFocus();
    }
    
    public void TryToLoad()
    {
        if (_loadedAnimalsKey == "")
        {
            return;
        }

        if (CurrAnimal != null)
        {
            return;
        }

        AnimalInfo animal = _animalsDataBase.GetAnimalByKey(_loadedAnimalsKey);

        if (animal == null)
        {
            return;
        }
        
        BindAnimalToWashingModule(animal);
    }

    public bool TakenByAnimal()
    {
        return CurrAnimal != null;
    }
}

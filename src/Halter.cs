/*
 * Runs a halter that leads a bound horse to a washing place, photo station, vehicle or carrier.
 * Use dispatches on the focused interactable when its interaction is allowed. Washing places and
 * photo stations only record a target, and the overridden GoToTarget then walks the animal there,
 * hands it over and unbinds. Any unbind drops the halter from the hand and destroys it, so each
 * hand-off uses up this halter. A halter with no animal can instead take the animal already
 * standing at a washing place or photo station.
 */
using UnityEngine;
using UnityEngine.AI;

public  class Halter : BaseLeash
{
    private WashingPlace _assignedWashingPlace;
    private PhotoStation _assignedPhotoStation;
    
    NavMeshQueryFilter _filter;
    
    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        // NavMesh area masks have one bit per area index, so an area at index 3 gives a mask of 8.
        _filter.areaMask = 1 << NavMesh.GetAreaFromName("Walkable");
    }

    public override void Use()
    {
        var interactable = _player.FocusedInteractable();
        
        if(interactable == null) return;
        // An unknown type or a forbidden interaction does nothing.
        if (!TryGetInteractionType(interactable.InteractableType, out var interaction) 
            || interaction.ActionForbidden) return;


        switch (interactable.InteractableType)
        {
            case InteractableTypes.Animal: UnBind();break;
            case InteractableTypes.Vehicle: UseVehicle(interactable as Vehicle);break;
            case InteractableTypes.HorseBridle: UnBind();break;
            case InteractableTypes.WashingPlace: PassAnimalToWashingPlace(interactable);break;
            case InteractableTypes.PhotoTable: PassAnimalToPhotoStation(interactable);break;
            // A carrier that is not a HorseCarrier yields null, and UseVehicle rejects null.
            case InteractableTypes.Carrier: UseVehicle((interactable as HorseCarrier)?.Vehicle);break;
        }
    }

    #region Actions

    /// <summary>
    /// Called repeatedly while the animal moves. Each return before arrival leaves it walking on
    /// later calls.
    /// </summary>
    protected override void GoToTarget(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_assignedWashingPlace)
        {
            // Stops within 0.01 units of the target, at a speed that depends on how far away it
            // is.
            if (!animalBehaviour.GoToTarget(.01f,
                                            false,   
                                            _assignedWashingPlace.transform, 
                                            customSpeed: SpeedAccordingToDistance(_assignedWashingPlace.transform.position))) 
                return;

            animalBehaviour.Animation.ForceMovementAnimation(0);
            UnBind(true);
        }
        else if (_assignedPhotoStation)
        {
            if (!animalBehaviour.GoToTarget(.01f,
                                            false,
                                            _assignedPhotoStation.AnimalPosition,   
                                            customSpeed: SpeedAccordingToDistance(_assignedPhotoStation.transform.position)))
                return;
            

            // After arriving, the animal must also turn to face one unit ahead along the station's
            // forward before it is bound there.
            if (!animalBehaviour.RotateToPoint(
                    _assignedPhotoStation.AnimalPosition.position + 
                    _assignedPhotoStation.AnimalPosition.forward))
                return;  
            

            animalBehaviour.Animation.ForceMovementAnimation(0);
            _assignedPhotoStation.BindAnimalToWashingModule(animalAi.AnimalInfo.Interaction);
            UnBind(true);
        }
        else
        {
            base.GoToTarget(animalBehaviour, animalAi);
        }
    }

    private void PassAnimalToWashingPlace(Interactable washingPlace)
    {
        // Only horses can be led to these places. With no animal bound, this check is skipped.
        if(Animal && Animal.AnimalInfo.Type != AnimalType.Horse)
            return;
        
        var comp = washingPlace.GetComponent<WashingPlace>();
        
        if (comp == null) return;
        
        // An empty halter picks up the animal already at the place instead of sending one.
        if (!Animal)
        {
            if (comp.CurrAnimal)
            {
                comp.UnbindAnimalFormWashingModule(comp.CurrAnimal);
                Bind(comp.CurrAnimal);
            }
            return;
        }

        // Only one destination is kept; choosing one clears the other.
        _assignedPhotoStation = null;
        _assignedWashingPlace = comp;
    }
    
    private void PassAnimalToPhotoStation(Interactable photoStation)
    {
        if(Animal && Animal.AnimalInfo.Type != AnimalType.Horse)
            return;
        
        var comp = photoStation.GetComponent<PhotoStation>();
        
        if (comp == null) return;
        
        if (!Animal)
        {
            if (comp.CurrAnimal)
            {
                comp.UnbindAnimalFromPhotoTable();
                Bind(comp.CurrAnimal.AnimalInfo);
            }
            return;
        }

        _assignedWashingPlace = null;
        _assignedPhotoStation = comp;
    }

    #endregion
    
    #region Bind

    public override void UnBind(bool force = false)
    {
        // The base unbind always runs in forced mode, whatever is passed in.
        base.UnBind(true);
        _player.TryToDropObject(null, false);
        // Destroy takes effect at the end of the frame, so code after UnBind in the same call
        // still runs.
        Destroy(gameObject);
    }

    /// <summary>
    /// Any pending station assignment is released before binding, so a newly bound animal is not
    /// sent to an old destination.
    /// </summary>
    public override void Bind(AnimalInfo animal)
    {
        if (_assignedPhotoStation)
        {
            _assignedPhotoStation.UnbindAnimalFromPhotoTable();
            _assignedPhotoStation = null;
        }
        if (_assignedWashingPlace)
        {
            _assignedWashingPlace.UnbindAnimalFormWashingModule(animal);
            _assignedWashingPlace = null;
        }
        
        // The query filter uses the bound animal's agent type so it matches that animal's NavMesh.
        _filter.agentTypeID = animal.AnimalBehaviourController.GetAgent().agentTypeID;
        base.Bind(animal);
    }

    #endregion

    #region Carriers

    public override void PassAnimalToCarrier(Interactable focusedInteractable)
    {
        if(Animal == null)
            return;
        if(focusedInteractable as BaseCarrier == null)
            return;
        
        Animal.StopInteraction();
        // The animal is handed over through an event without a leash, then the halter is unbound
        // and destroyed.
        _signalBus.Fire<PassAnimalToHumanWithoutLeashEvent>(new PassAnimalToHumanWithoutLeashEvent
                                                            {
                                                                AnimalInfo = Animal.AnimalInfo
                                                            });
        _player.GetPlayerFocus().RefreshFocus();
        UnBind(true);
        Animal = null;
    }

    /// <summary>
    /// A halter cannot be put down. It leaves the hand only through UnBind.
    /// </summary>
    public override bool AbleToDrop() => false;
    
    public override void UseVehicle(Vehicle vehicle)
    {
        // Only a bound horse can be sent to a vehicle. The vehicle receives the animal's info
        // before the halter is removed.
        if (!Animal)
            return;
        if(Animal.AnimalInfo.Type != AnimalType.Horse)
            return;
        if (vehicle == null) return;
        
        Animal.StopInteraction();
        vehicle.SendAnimalInfo(Animal.AnimalInfo);
        UnBind(true);
        Animal = null;
    }

    #endregion
    
    protected override string NavMeshLayer => Constants.NavMeshWalkableLayer;
}

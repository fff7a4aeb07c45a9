/*
 * Dog-specific decisions on top of AnimalAI. The dog can go to a player who holds a ball in the
 * dog run, or who holds a bone, cookie or super treat. CheckLeashActions runs a timer that picks
 * random park actions. Needs map to water and food bowls or dispensers plus poop or pee, and
 * boredom sends the dog to pillows or huts. Each check ends in AddAction, sometimes after
 * StopInteraction, so the base class's action queue receives the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class DogAI : AnimalAI
{
    [SerializeField]
    private float _timeBetweenParkActions = 10f;
    
    [SerializeField]
    private Transform _parkActionsParent;
    
    /// <summary>
    /// Filled once in Start from the children of _parkActionsParent, one entry per child in
    /// hierarchy order.
    /// </summary>
    private List<IUsableByAnimal> _parkActions = new List<IUsableByAnimal>();
    /// <summary>
    /// Seconds left until CheckLeashActions picks the next park action; it is reset to
    /// _timeBetweenParkActions after each pick.
    /// </summary>
    private float _parkActionTimer = 10f;
    
    /// <summary>
    /// Decoration IDs that CheckPillows passes to GetBestActionOfType when the dog is bored.
    /// </summary>
    private ItemID[] _pillows = 
        { 
            ItemID.Decorations_PillowCream1,
            ItemID.Decorations_PillowCream2,
            ItemID.Decoration_Pillow,
            ItemID.Decorations_PillowPurple,
            ItemID.Decorations_PillowJeans,
            ItemID.Decorations_PillowPink,
            ItemID.Decorations_PillowMoro
        };
    
    private ItemID[] _huts = 
        { 
            ItemID.Decorations_Dogs_Hut1,
            ItemID.Decorations_Dogs_Hut2,
            ItemID.Decorations_Dogs_Hut3,
            ItemID.Decorations_Dogs_Hut4,
            ItemID.Decorations_Dogs_Hut5,
            ItemID.Decorations_Dogs_Hut6
        };
    
    protected override void Start()
    {
        base.Start();
        LoadParkActions();
    }

    private void LoadParkActions()
    {
        _parkActionTimer = _timeBetweenParkActions;
        foreach (Transform childTransform in _parkActionsParent)
        {
            _parkActions.Add(childTransform.GetComponent<IUsableByAnimal>());
        }
    }

    /// <summary>
    /// Every guard must pass before the dog drops its current interaction and goes to the player:
    /// it is in the dog run, AI is on, it is a dog, Fun is at most 70, it isn't sick, no BallToy is
    /// running or queued, it isn't already on this interaction, the player holds a Toys_Ball, and
    /// the NavMesh path to the player is complete.
    /// </summary>
    public override void CheckPlayerToy()
    {
        base.CheckPlayerToy();
        
        if (_interactWithPlayerHavingItem == null)
        {
            return;
        }
        
        if (AnimalInfo.LocationChecker.CurrentLocation != LocationType.DogRun)
        {
            return;
        }
        
        if (!_aiEnabled)
        {
            return;
        }
        
        if (AnimalInfo.Type != AnimalType.Dog)
        {
            return;
        }

        if (AnimalInfo.InternalState.Fun > 70)
        {
            return;
        }

        if (AnimalInfo.Parameters.CheckPerkExist(_sickPerkName))
        {
            return;
        }

        if (_currentAction is BallToy)
        {
            return;
        }

        // The loop runs over a copy of the queue, and any queued BallToy blocks the interaction.
        List<IUsableByAnimal> actionsClone = _actions.ToList();
        for (int i = 0; i < actionsClone.Count; i++)
        {
            if (actionsClone[i] is BallToy)
            {
                return;
            } 
        }

        if (IsActuallyDoingOrWaitingFor(_interactWithPlayerHavingItem))
        {
            return;
        }

        if (_player.HeldInteractable() == null)
        {
            return;
        }

        ItemInfo itemInfo = _player.HeldInteractable().gameObject.GetComponent<ItemInfo>();
        if (itemInfo == null)
        {
            return;
        }
        if (itemInfo.ID != ItemID.Toys_Ball)
        {
            return;
        }
        
        NavMeshPath path = new NavMeshPath();
        Behaviour.GetAgent().CalculatePath(_player.transform.position, path);

        // A partial or invalid path means the player can't be fully reached, so only PathComplete
        // continues.
        if (path.status == NavMeshPathStatus.PathPartial || path.status == NavMeshPathStatus.PathInvalid)
        {
            return;
        }
        
        StopInteraction();
        AddAction(_interactWithPlayerHavingItem);
    }

    /// <summary>
    /// Follows the same pattern as CheckPlayerToy, but it needs Hunger at most 70, a held bone,
    /// cookie or super treat, and the held item in the same location object as the dog; it does not
    /// require the dog run.
    /// </summary>
    public override void CheckSnackPlayer()
    {
        base.CheckSnackPlayer();
        
        if (_interactWithPlayerHavingItem == null)
        {
            return;
        }
        
        if (!_aiEnabled)
        {
            return;
        }
        
        if (AnimalInfo.Type != AnimalType.Dog)
        {
            return;
        }

        if (AnimalInfo.InternalState.Hunger > 70)
        {
            return;
        }

        if (IsActuallyDoingOrWaitingFor(_interactWithPlayerHavingItem))
        {
            return;
        }

        if (_player.HeldInteractable() == null)
        {
            return;
        }

        ItemInfo itemInfo = _player.HeldInteractable().gameObject.GetComponent<ItemInfo>();
        if (itemInfo == null)
        {
            return;
        }
        if (itemInfo.ID != ItemID.Food_Bone && 
            itemInfo.ID != ItemID.Food_Cookie &&
            itemInfo.ID != ItemID.Food_SuperTreat)
        {
            return;
        }

        if (itemInfo.LocationChecker.ObjectOfLocation != AnimalInfo.LocationChecker.ObjectOfLocation)
        {
            return;
        }
        
        NavMeshPath path = new NavMeshPath();
        Behaviour.GetAgent().CalculatePath(_player.transform.position, path);

        if (path.status == NavMeshPathStatus.PathPartial || path.status == NavMeshPathStatus.PathInvalid)
        {
            return;
        }

        StopInteraction();
        AddAction(_interactWithPlayerHavingItem);
    }
    
    /// <summary>
    /// Each call subtracts Time.deltaTime; once the timer has gone negative, the next call picks a
    /// random park action and resets the timer.
    /// </summary>
    public void CheckLeashActions()
    {
        if (_parkActionTimer >= 0)
        {
            _parkActionTimer -= Time.deltaTime;
            return;
        }
        
        IUsableByAnimal actionToDo = _parkActions[Random.Range(0, _parkActions.Count)];

        // When the dog needs to relieve itself, the first PeeOnObject in the park actions replaces
        // the random pick, if there is one.
        if (WantToPoop())
        {
            PeeOnObject peePark = _parkActions.Find(action => action as PeeOnObject != null) as PeeOnObject;
            if (peePark != null)
            {
                actionToDo = peePark;
            }
        }
        
        AddAction(actionToDo);
        _parkActionTimer = _timeBetweenParkActions;
    }

    /// <summary>
    /// Returns null rather than an empty list when AI is off or the dog is on a station; otherwise
    /// the list holds zero to three actions.
    /// </summary>
    public override List<IUsableByAnimal> GetNeedActions()
    {
        if (!_aiEnabled)
        {
            return null;
        }

        if (AnimalInfo.Interaction.IsOnSomeStation)
        {
            return null;
        }
        
        List<IUsableByAnimal> result = new List<IUsableByAnimal>();

        if (IsThirsty() && GetBestAction(out IUsableByAnimal action, ItemID.Accessories_WaterBowl, ItemID.Accessories_MegaWaterBowl, ItemID.Accessories_Auto_WaterDispenser, ItemID.Accessories_Auto_WaterDispenser_Small))
        {
            result.Add(action);
        }
        
        if (IsHungry() && GetBestAction(out IUsableByAnimal eatAction, ItemID.Accessories_FoodBowl, ItemID.Accessories_MegaFoodBowl, ItemID.Accessories_Auto_FoodDispenser, ItemID.Accessories_Auto_FoodDispenser_Small))
        {
            result.Add(eatAction);
        }

        if (WantToPoop())
        {
            // Random.value above 0.6 picks poop, which gives roughly 40% poop and 60% pee.
            result.Add(Random.value > 0.6f ? _poopAction : _peeAction);
        }

        return result;
    }
    
    private void CheckHuts()
    {
        if (AnimalInfo.Interaction.IsOnSomeStation)
        {
            return;
        }

        if (!IsBored())
        {
            return;
        }
        
        if (GetBestActionOfType(out IUsableByAnimal action, ItemType.Decoration, _huts))
        {
            AddAction(action);
        }
    }

    private void CheckPillows()
    {
        if (AnimalInfo.Interaction.IsOnSomeStation)
        {
            return;
        }

        if (!IsBored())
        {
            return;
        }

        if (GetBestActionOfType(out IUsableByAnimal action, ItemType.Decoration, _pillows))
        {
            AddAction(action);
        }
    }

    /// <summary>
    /// After the base checks, pillows are checked before huts, and a bored dog can get an action
    /// from each in the same pass.
    /// </summary>
    protected override void CheckAnimalActions()
    {
        base.CheckAnimalActions ();
        CheckFledActions();
        CheckPillows();
        CheckHuts();
    }
}

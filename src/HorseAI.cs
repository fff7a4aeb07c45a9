/*
 * Horse-specific decisions on top of AnimalAI. Needs map to horse furniture: a watering trough for
 * thirst, a feed trough or hay for hunger, plus poop or pee. Each pass of the action checks also
 * looks for a player holding a carrot and, when the horse is bored, for a salt cube.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class HorseAI : AnimalAI
{
    [SerializeField] private GameObject _lookAtPlayerFromBoxObject;

    protected override void Start()    
    {
        base.Start();
    }

    /// <summary>
    /// Returns null when AI is off or the horse is on a station; otherwise it returns zero to three
    /// actions, with poop chosen when Random.value is above 0.6.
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
        
        if (IsThirsty() && GetBestAction(out IUsableByAnimal action, ItemID.Furniture_WateringTrough))
        {
            result.Add(action);
        }
            
        if (IsHungry() && GetBestAction(out IUsableByAnimal eatAction, ItemID.Furniture_FeedTrough, ItemID.Other_HorseFeedHay))
        {
            result.Add(eatAction);
        }

        if (WantToPoop())
        {
            result.Add(Random.value > 0.6f ? _poopAction : _peeAction);
        }

        return result;
    }

    /// <summary>
    /// A held carrot and a complete NavMesh path to the player are enough here, with no hunger
    /// threshold and no shared location. It returns true only when it has queued the interaction.
    /// </summary>
    private bool CheckIfPlayerHasSnack()
    {
        if (IsActuallyDoingOrWaitingFor(_interactWithPlayerHavingItem))
        {
            return false;
        }

        if (_player.HeldInteractable() == null)
        {
            return false;
        }

        ItemInfo itemInfo = _player.HeldInteractable().gameObject.GetComponent<ItemInfo>();
        if (itemInfo == null)
        {
            return false;
        }
        if (itemInfo.ID != ItemID.Food_Carrot)
        {
            return false;
        }
        
        NavMeshPath path = new NavMeshPath();
        Behaviour.GetAgent().CalculatePath(_player.transform.position, path);

        if (path.status == NavMeshPathStatus.PathPartial || path.status == NavMeshPathStatus.PathInvalid)
        {
            return false;
        }
        
        StopInteraction();
        AddAction(_interactWithPlayerHavingItem);

        return true;
    }

    private void CheckIfPlayerInTheSameLocation()
    {
        if (_interactWithPlayerHavingItem == null)
        {
            return;
        }
        
        if (!_aiEnabled)
        {
            return;
        }
        
        CheckIfPlayerHasSnack();
    }

    protected override void CheckAnimalActions()
    {
        base.CheckAnimalActions ();
        CheckIfPlayerInTheSameLocation();
        CheckForSaltBlock();
    }
    
    /// <summary>
    /// Queues the best salt-cube action only while the horse is bored, and adds nothing when none
    /// is found.
    /// </summary>
    private void CheckForSaltBlock()
    {
        if (!IsBored())
        {
            return;
        }

        if (!GetBestAction(out IUsableByAnimal action, ItemID.Other_SaltCube))
        {
            return;
        }
        
        AddAction(action);
    }
}

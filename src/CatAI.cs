/*
 * Cat-specific need and idle behaviour built on AnimalAI. GetNeedActions returns nothing while the
 * AI is disabled or the cat is on a station. Otherwise it picks the best water, food and
 * litter-box items for the current needs, falling back to a random poop or pee action when no
 * litter box is available. CheckAnimalActions extends the base checks with fled actions and, when
 * the cat is bored and on no station, the best pillow and hut decorations.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatAI : AnimalAI
{
    /// <summary>
    /// Item IDs that count as pillows when a bored cat looks for a decoration.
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
        ItemID.Decoration_Cat_Hut1Pink,
        ItemID.Decoration_Cat_Hut1Blue,
        ItemID.Decoration_Cat_Hut1Cream,
        ItemID.Decoration_Cat_Hut1Red
    };

    [SerializeField] private GameObject _suspendersObject;
    
    public bool IsBeingPetted { get; set; }
    public GameObject SuspendersObject => _suspendersObject;

    public override List<IUsableByAnimal> GetNeedActions()
    {
        // Returns null, not an empty list, in these two cases, so callers must handle both.
        if (_aiEnabled == false) return null;
        
        if (AnimalInfo.Interaction.IsOnSomeStation) return null;

        var actionsList = new List<IUsableByAnimal>();

        if (IsThirsty() && GetBestAction(out var thirstyAction,
            ItemID.Accessories_WaterBowl,
            ItemID.Accessories_MegaWaterBowl,
            ItemID.Accessories_Auto_WaterDispenser,
            ItemID.Accessories_Auto_WaterDispenser_Small)) actionsList.Add(thirstyAction);

        if (IsHungry() && GetBestAction(out var hungryAction,
            ItemID.Accessories_FoodBowl,
            ItemID.Accessories_MegaFoodBowl,
            ItemID.Accessories_Auto_FoodDispenser,
            ItemID.Accessories_Auto_FoodDispenser_Small)) actionsList.Add(hungryAction);

        if (WantToPoop())
        {
            if (GetBestAction(out var poopAction, ItemID.Accessories_LitterBox))
            {
                actionsList.Add(poopAction);
            }
            else
            {
                // Random.value > 0.6 picks poop about 40% of the time and pee otherwise.
                actionsList.Add(Random.value > 0.6f ? _poopAction : _peeAction);
            }
        }
        
        return actionsList;
    }

    protected override void CheckAnimalActions()
    {
        base.CheckAnimalActions();

        CheckFledActions();
        // Pillows are checked before huts, and both checks can add an action in the same pass.
        CheckPillows();
        CheckHuts();
    }

    private void CheckHuts()
    {
        if (AnimalInfo.Interaction.IsOnSomeStation) return;
        if (IsBored() == false) return;

        if (GetBestActionOfType(out var needAction, ItemType.Decoration, _huts))
        {
            AddAction(needAction);
        }
    }
    
    private void CheckPillows()
    {
        if (AnimalInfo.Interaction.IsOnSomeStation) return;
        if (IsBored() == false) return;

        if (GetBestActionOfType(out var needAction, ItemType.Decoration, _pillows))
        {
            AddAction(needAction);
        }
    }
}

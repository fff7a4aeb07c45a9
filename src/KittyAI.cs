/*
 * Picks the actions a cat wants right now: water or food from any of four item types when thirsty
 * or hungry, and a litter box or a fallback action when it needs to poop.
 */
using System.Collections.Generic;
using UnityEngine;

public class KittyAI : AnimalAI
{
    public override List<IUsableByAnimal> GetNeedActions()
    {
        List<IUsableByAnimal> actions = new();

        // The checks are independent, so the list can hold zero to three actions.
        if (IsThirsty() && GetBestAction(out IUsableByAnimal thirstyAction,
                                         ItemID.Accessories_WaterBowlPuppyKittenlvl1,
                                         ItemID.Accessories_WaterBowlPuppyKittenlvl2,
                                         ItemID.Accessories_Auto_WaterDispenser,
                                         ItemID.Accessories_Auto_WaterDispenser_Small))
            actions.Add(thirstyAction);

        if (IsHungry() && GetBestAction(out IUsableByAnimal hungryAction,
                                        ItemID.Accessories_FoodBowlPuppyKittenlvl1,
                                        ItemID.Accessories_FoodBowlPuppyKittenlvl2,
                                        ItemID.Accessories_Auto_FoodDispenser,
                                        ItemID.Accessories_Auto_FoodDispenser_Small))
            actions.Add(hungryAction);

        if (WantToPoop())
        {
            // Without a usable litter box, Random.value above 0.6 (about 40% of calls) picks
            // _poopAction; otherwise _peeAction is used.
            if (GetBestAction(out IUsableByAnimal poopAction, ItemID.Accessories_LitterBox))
                actions.Add(poopAction);
            else
                actions.Add(Random.value > 0.6f ? _poopAction : _peeAction);
        }

        return actions;
    }
}

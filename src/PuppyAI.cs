/*
 * Builds a puppy's list of wanted actions: a water bowl or dispenser when thirsty, a food bowl or
 * dispenser when hungry, and poop or pee when needed. Each bowl or dispenser is added only if
 * GetBestAction finds one among the listed items. Null is returned when AI is disabled or the
 * animal is on a station.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuppyAI : AnimalAI
{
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

        List<IUsableByAnimal> usables = new List<IUsableByAnimal>();

        if (IsThirsty())
        {
            if (GetBestAction(out IUsableByAnimal pumpAction, ItemID.Accessories_WaterBowlPuppyKittenlvl1, ItemID.Accessories_WaterBowlPuppyKittenlvl2, ItemID.Accessories_Auto_WaterDispenser, ItemID.Accessories_Auto_WaterDispenser_Small))
            {
                usables.Add(pumpAction);
            }
        }

        if (IsHungry())
        {
            if (GetBestAction(out IUsableByAnimal foodAction, ItemID.Accessories_FoodBowlPuppyKittenlvl1, ItemID.Accessories_FoodBowlPuppyKittenlvl2, ItemID.Accessories_Auto_FoodDispenser, ItemID.Accessories_Auto_FoodDispenser_Small))
            {
                usables.Add(foodAction);
            }
        }

        if (WantToPoop())
        {
            // Random.value above 0.6 picks poop, roughly 40% of the time; otherwise pee is picked.
            usables.Add(Random.value > 0.6f ? _poopAction : _peeAction);
        }

        return usables;
    }
}

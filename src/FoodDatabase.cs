/*
 * A serializable list of per-food-type settings with linear lookups by type, plus fixed checks
 * that group food types by the animal they feed.
 */
using System.Collections.Generic;


[System.Serializable]
public class Food
{
    public FoodType FoodType; 
    public int Level;
    public float AmountOfBiteLvl; 
}
[System.Serializable]
public class FoodDatabase
{
    public List<Food> _foodTypes = new List<Food>(); 


    /// <summary>
    /// Returns the value from the first entry whose type matches, so later duplicates are ignored;
    /// a type with no entry gives 0.
    /// </summary>
    public float GetAmountOfBites(FoodType foodType)
    {
        for(int i = 0; i < _foodTypes.Count; i++)
        {
            if (foodType == _foodTypes[i].FoodType)
                return _foodTypes[i].AmountOfBiteLvl; 
        }

        return 0;
    }
    /// <summary>
    /// Uses the same first-match lookup; the int Level is widened to float, and the result is 0
    /// when the type has no entry.
    /// </summary>
    public float GetLevel(FoodType foodType)
    {
        for (int i = 0; i < _foodTypes.Count; i++)
        {
            if (foodType == _foodTypes[i].FoodType)
                return _foodTypes[i].Level;
        }

        return 0;
    }


    public bool IsFoodForCat(FoodType foodType)
    {
        return foodType == FoodType.CatFoodLvl1 || foodType == FoodType.CatFoodLvl2 || foodType == FoodType.CatFoodLvl3;
    }
    public bool IsFoodForDog(FoodType foodType)
    {
        return foodType == FoodType.DogFoodLvl1 || foodType == FoodType.DogFoodLvl2 || foodType == FoodType.DogFoodLvl3;
    }
    public bool IsFoodForHorse(FoodType foodType)
    {
        return foodType == FoodType.HorseFood;
    }
}

/// <summary>
/// Saved as int by FoodBowl. Invalid = 0 is no food.
/// </summary>
public enum FoodType
{
    Invalid,
    CatFoodLvl1,
    CatFoodLvl2,
    CatFoodLvl3,
    DogFoodLvl1,
    DogFoodLvl2,
    DogFoodLvl3,
    HorseFood,
    VeterinaryFood
}

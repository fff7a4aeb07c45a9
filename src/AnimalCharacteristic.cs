/// <summary>
/// Three animal traits: overall speed, stamina modifier and food fulfilment.
/// </summary>
public enum AnimalCharacteristic
{
    OverallSpeed,
    StaminaModifier,
    FoodFulfillment
}

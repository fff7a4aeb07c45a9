/// <summary>
/// Nothing = 0 is no craving.
/// </summary>
public enum AnimalCraving
{
    Nothing,
    Food,
    Snack,
    Pat,
    PlayBall,
    PlayLaser,
    Carrot,
    Ride
}

using Game.Databases.Upgrades;
using Player;

/// <summary>What the DLC tests do in the started shelter.</summary>
internal static class DlcWorld
{
    /// <summary>
    /// The player saddles a horse and gets on: the riding harness and the saddle put on it, then the saddle's second
    /// use (the horse takes the saddle as its action, whose Mount fires HorseMountedEvent).
    /// </summary>
    public static Saddle Mount(this TestGame game, AnimalInfo horse)
    {
        game.Place<BridleSaddle>(ItemID.Other_RidingHarness, horse.transform.position).ForcePutOnHorse(horse);
        Saddle saddle = game.Place<Saddle>(ItemID.Accessories_Saddle, horse.transform.position);
        saddle.ForcePutOnHorse(horse);
        horse.AnimalAI.AddAction(saddle);
        Boot.RunFrames(5);
        return saddle;
    }
}

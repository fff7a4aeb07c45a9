using Game.Databases.Upgrades;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CareDecorationTests
{
    /// <summary>
    /// Among four dogs, one clicked onto the photo station (bought in build mode, set in a healing building) poses there;
    /// the station clicked opens its setup panels, whose head panel's next button puts the hat on that dog (and on no
    /// other). Taken off the station the dog loses the hat; put back, it wears
    /// it again, as the station saved it on the dog. Another dog is not put on the taken station.
    /// </summary>
    [Fact]
    public void CareDogDecoratedOnThePhotoStationKeepsItsHat()
    {
        using TestGame game = ShelterWorld.NewGame(AnimalType.Dog);
        AnimalInfo[] others = { game.Spawn(AnimalType.Dog, "Bella", new Vector3(-4f, 0f, 2f), needs: 90f), game.Spawn(AnimalType.Dog, "Luna", new Vector3(-6f, 0f, 2f), needs: 90f) };
        AnimalInfo rex = game.Spawn(AnimalType.Dog, "Rex", new Vector3(0f, 0f, 2f), needs: 90f);
        AnimalInfo max = game.Spawn(AnimalType.Dog, "Max", new Vector3(-2f, 0f, 2f), needs: 90f);
        PlayerHandle player = Boot.Resolve<PlayerHandle>();
        PhotoStation station = CareWorld.Buy<PhotoStation>(ItemID.Furniture_PhotoStation, CareWorld.Buy<Building>(ItemID.Building_HealingLevel1));

        PutOn(station, rex);
        Assert.Same(rex.Interaction, station.CurrAnimal);
        CareWorld.Click(station);
        Button next = station.transform.Find("Photo UI/Canvas/Panel/Animal Decorations/Head/Next").GetComponent<Button>();
        OfficeWorld.Click(next);
        Assert.NotNull(Hat(rex));
        Assert.All(new[] { max, others[0], others[1] }, dog => Assert.Null(Hat(dog)));
        OfficeWorld.Click(station.transform.Find("Photo UI/Canvas/Panel/Exit/Exit Button").GetComponent<Button>());

        CareWorld.Take(rex.Interaction);
        Assert.Null(station.CurrAnimal);
        Assert.True(TestGame.RunSecondsUntil(() => Hat(rex) == null, 1f));
        PutOn(station, rex);
        Assert.NotNull(Hat(rex));

        CareWorld.Take(max.Interaction);
        CareWorld.Click(station);
        TestGame.RunSeconds(1f);
        Assert.Same(rex.Interaction, station.CurrAnimal);
        Assert.Same(max.Interaction, player.HeldInteractable());
        game.AssertNoExceptions();
    }

    private static void PutOn(PhotoStation station, AnimalInfo animal)
    {
        CareWorld.Take(animal.Interaction);
        CareWorld.Click(station);
        TestGame.RunSeconds(2f);
    }

    private static Transform Hat(AnimalInfo animal) => animal.AnimalBehaviourController.transform.Find("Hat(Clone)");
}

using Player;
using UnityEngine;
using Xunit;

public class BuildDoorTests
{
    /// <summary>
    /// The starting cat enclosure's door, used by the player, opens and swings open: the enclosure's location knows a
    /// door of it stands open, the dog enclosure's does not; used again it closes, the location hears the building is
    /// closed, and the door swings back.
    /// </summary>
    [Fact]
    public void BuildDoorOpensAndClosesItsBuildingOnly()
    {
        using TestGame game = ShelterWorld.NewGame();
        Building cats = (Building)Prefabs.GetField(TestGame.Find<OnStartGame>(), "_catEnclosure");
        Building dogs = (Building)Prefabs.GetField(TestGame.Find<OnStartGame>(), "_dogEnclosure");
        Door door = cats.GetComponentInChildren<Door>();
        DoorBuildingManager doors = cats.Locations[0].DoorBuildingManager;
        int closed = 0;
        doors.BuildingClosed += () => closed++;

        CareWorld.Click(door);
        Assert.True(doors.AnyDoorOpened);
        Assert.False(dogs.Locations[0].DoorBuildingManager.AnyDoorOpened);
        TestGame.RunSeconds(1f);
        Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, door.transform.localRotation), 1);

        CareWorld.Click(door);
        Assert.False(doors.AnyDoorOpened);
        Assert.Equal(1, closed);
        TestGame.RunSeconds(1f);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, door.transform.localRotation), 1);
        game.AssertNoExceptions();
    }
}

using Player;
using UnityEngine;
using Xunit;
using Zenject;

public class OwnDoorTests
{
    /// <summary>
    /// A door reports its state on its building's bus (BuildingLocalInstaller's DoorStateEvent),
    /// so the building's Location knows whether any door is open: its start state first, then
    /// each use. A door of another building does not count.
    /// </summary>
    [Fact]
    public void UsingADoorOpensAndClosesItsBuildingOnly()
    {
        using TestGame world = TestGame.Clean();
        DiContainer container = OwnWorld.NewScene();
        OwnWorld.BindInteractableServices(container);
        OwnWorld.BindIdle<FundsManager>(container);
        container.Bind<ItemsFiles>().FromInstance(new ItemsFiles()).AsSingle().NonLazy();

        GameObject buildingPrefab = PlayerLoop.CreatePrefab("Building");
        buildingPrefab.AddComponent<GameObjectContext>();
        buildingPrefab.AddComponent<BuildingLocalInstaller>();
        buildingPrefab.AddComponent<Location>();
        var doorObject = new GameObject("Door");
        doorObject.transform.SetParent(buildingPrefab.transform, false);
        Prefabs.SetField(OwnWorld.AddSerialized<Door>(doorObject), "_startOpened", true);

        GameObject building = container.InstantiatePrefab(buildingPrefab);
        GameObject otherBuilding = container.InstantiatePrefab(buildingPrefab);
        DoorBuildingManager doors = building.GetComponent<Location>().DoorBuildingManager;
        Door door = building.GetComponentInChildren<Door>();
        int closedCalls = 0;
        doors.BuildingClosed += () => closedCalls++;
        PlayerLoop.RunFrame();
        Assert.True(doors.AnyDoorOpened);

        door.Use();
        Assert.False(door.Opened);
        Assert.False(doors.AnyDoorOpened);
        Assert.Equal(1, closedCalls);
        Assert.True(otherBuilding.GetComponent<Location>().DoorBuildingManager.AnyDoorOpened);
        PlayerLoop.RunFrames(60);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, door.transform.localRotation), 1);

        door.Use();
        Assert.True(door.Opened);
        Assert.True(doors.AnyDoorOpened);
        PlayerLoop.RunFrames(60);
        Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, door.transform.localRotation), 1);
        Assert.Empty(world.Exceptions);
    }
}

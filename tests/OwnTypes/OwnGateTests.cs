using Player;
using UnityEngine;
using Xunit;
using Zenject;

public class OwnGateTests
{
    /// <summary>
    /// The van's arrival opens the gate; a close asked for while Adoption blocks it waits until
    /// Adoption lifts the block, and the wings swing open and back.
    /// </summary>
    [Fact]
    public void GateOpensForTheVanAndClosesOnlyOnceAdoptionUnblocksIt()
    {
        using TestGame world = TestGame.Clean();
        DiContainer container = OwnWorld.NewScene();
        OwnWorld.BindIdle<AdoptionManager>(container);
        OwnWorld.BindIdle<ExpandSystemController>(container);
        container.DeclareSignal<PassActionEvent>(); // as ProjectContextInstaller declares it
        container.DeclareSignal<PassAnimalToTakeInEvent>(); // as TakeInInstaller declares it
        var signalBus = container.Resolve<SignalBus>();

        GameObject gatePrefab = PlayerLoop.CreatePrefab("Gate");
        var wing = new GameObject("Wing").transform;
        wing.SetParent(gatePrefab.transform, false);
        Gate prefabGate = gatePrefab.AddComponent<Gate>();
        Prefabs.SetField(prefabGate, "_wings", new System.Collections.Generic.List<Transform> { wing });
        Gate gate = container.InstantiatePrefab(gatePrefab).GetComponent<Gate>();
        Transform gateWing = gate.transform.GetChild(0);

        GameObject takeInPrefab = PlayerLoop.CreatePrefab("TakeIn");
        takeInPrefab.AddComponent<Animator>();
        TakeInController prefabTakeIn = takeInPrefab.AddComponent<TakeInController>();
        Prefabs.SetField(prefabTakeIn, "_van", OwnWorld.Idle<Van>());
        TakeInController takeIn = container.InstantiatePrefab(takeInPrefab).GetComponent<TakeInController>();
        PlayerLoop.RunFrame();

        Assert.False(gate.IsOpened());
        takeIn.VehicleArrived();
        Assert.True(gate.IsOpened());
        PlayerLoop.RunFrames(120);
        Assert.Equal(90f, Quaternion.Angle(Quaternion.identity, gateWing.localRotation), 1);

        // Adoption blocks the close while an animal is put into the vehicle.
        signalBus.Fire(new BlockCloseGateEvent { Blocked = true });
        takeIn.CloseGate();
        Assert.True(gate.IsOpened());

        // Adoption's AnimalInCar lifts the block: the waiting close goes through.
        signalBus.Fire(new BlockCloseGateEvent { Blocked = false });
        Assert.False(gate.IsOpened());
        PlayerLoop.RunFrames(120);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, gateWing.localRotation), 1);

        // Unblocked with nothing waiting, the gate stays as it is.
        signalBus.Fire(new BlockCloseGateEvent { Blocked = true });
        signalBus.Fire(new BlockCloseGateEvent { Blocked = false });
        Assert.False(gate.IsOpened());
        Assert.Empty(world.Exceptions);
    }
}

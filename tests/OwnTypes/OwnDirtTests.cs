using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using Zenject;

public class OwnDirtTests
{
    /// <summary>
    /// A dirtying source in a cage makes CageDirtiness paint the cage floor (DirtInCage, an
    /// InteractableGround); the broom's CleanOnPoint takes dirt off; the floor's save (ISaveLoad,
    /// as the cage item saves it) restores the same map on a new cage floor.
    /// </summary>
    [Fact]
    public void CageFloorGetsDirtyIsCleanedAndRestoredFromItsSave()
    {
        using TestGame world = TestGame.Clean();
        DiContainer container = OwnWorld.NewScene();
        OwnWorld.BindInteractableServices(container);
        var shaders = new ComputeShaders();
        Prefabs.SetField(shaders, "_countingComputeShader", new ComputeShader());
        container.BindInterfacesAndSelfTo<ComputeShaders>().FromInstance(shaders).AsSingle().NonLazy();
        container.DeclareSignal<PassActionEvent>(); // as ProjectContextInstaller declares it
        container.DeclareSignal<PassCageCleanlinessEvent>(); // as CageInstaller declares it
        container.DeclareSignal<GetWholeCageCleanlinessEvent>(); // as GameplayInstaller declares it

        GameObject cagePrefab = PlayerLoop.CreatePrefab("Cage");
        var floor = new GameObject("Dirt");
        floor.transform.SetParent(cagePrefab.transform, false);
        floor.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        DirtInCage prefabDirt = OwnWorld.AddSerialized<DirtInCage>(floor);
        Prefabs.SetField(prefabDirt, "_myAreaDirtCounter", floor.AddComponent<TextureFillCounter>());
        var dirtiness = new GameObject("Dirtiness");
        dirtiness.transform.SetParent(cagePrefab.transform, false);
        dirtiness.AddComponent<CageDirtiness>();

        GameObject cage = container.InstantiatePrefab(cagePrefab);
        DirtInCage dirt = cage.GetComponentInChildren<DirtInCage>();
        PlayerLoop.RunFrame();
        Assert.All(dirt.GetSplatMapArray(), value => Assert.Equal(0f, value));

        cage.GetComponentInChildren<CageDirtiness>().AddDirty(0.5f, 10, OwnWorld.Idle<CageDirtying>());
        PlayerLoop.RunFrame();
        float dirty = dirt.GetSplatMapArray().Sum();
        Assert.True(dirty > 0f);
        Assert.All(dirt.GetSplatMapArray(), value => Assert.InRange(value, 0f, 1f));

        dirt.CleanOnPoint(Vector2.one * 0.5f, 0.5f, 0.3f); // Broom
        float cleaned = dirt.GetSplatMapArray().Sum();
        Assert.True(cleaned < dirty);

        SaveLoadInfo save = ((ISaveLoad)dirt).PassSaveInfo();
        GameObject otherCage = container.InstantiatePrefab(cagePrefab);
        DirtInCage restored = otherCage.GetComponentInChildren<DirtInCage>();
        ((ISaveLoad)restored).LoadInfo(save);
        Assert.Equal(dirt.GetSplatMapArray(), restored.GetSplatMapArray());
        Assert.True(world.Exceptions.Count == 0, string.Join("\n----\n", world.Exceptions.Select(e => e.Substring(0, System.Math.Min(600, e.Length)))));
    }
}

using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;
using Zenject;

public class OwnBreakSystemTests
{
    /// <summary>
    /// A spawned animal with a broken limb gets a break on one of its break-point bones; the
    /// bandage binds it; the save (AnimalSaveInfo's BreaksIDs/BandagedIDs) restored by
    /// MyAnimalsDataBase's load on a new animal gives the same bones, the bandage kept. Saves from
    /// before breaks (null arrays) and a bone the rig lacks load as no break.
    /// </summary>
    [Fact]
    public void BreaksAndBandagesSurviveTheAnimalSave()
    {
        using TestGame world = TestGame.Clean();
        DiContainer scene = OwnWorld.NewScene();
        OwnWorld.BindIdle<Logger>(scene);

        AnimalInfo spawned = NewAnimal(scene);
        spawned.Breaks.Initialize(true); // SpawnDestroyAnimal: info.HasBrokenLimb
        Assert.True(spawned.Breaks.HasBrokenBone());
        int[] broken = spawned.Breaks.GetBreaksIDs();
        Assert.Single(broken);
        Transform bone = spawned.Bones.GetCharacteristicBonesTransform(CharacteristicBoneName.BreakPoint)[broken[0]];
        Break nearest = spawned.Breaks.NearestBreak(bone.position, HealingBreakState.Broken);
        Assert.Same(bone, nearest.Bone);
        nearest.BandageBone(); // Bandage, once bandaged to 100 percent
        Assert.False(spawned.Breaks.HasBrokenBone());

        var save = new AnimalSaveInfo(null, 0)
        {
            BreaksIDs = spawned.Breaks.GetBreaksIDs(),
            BandagedIDs = spawned.Breaks.GetBandagedIDs()
        };
        AnimalInfo loaded = NewAnimal(scene);
        loaded.Breaks.Initialize(false); // MyAnimalsDataBase.PastLoadAnimal
        loaded.Breaks.Load(save.BreaksIDs, save.BandagedIDs);
        Assert.Equal(broken, loaded.Breaks.GetBreaksIDs());
        Assert.Equal(broken, loaded.Breaks.GetBandagedIDs());
        Assert.False(loaded.Breaks.HasBrokenBone());

        AnimalInfo oldSave = NewAnimal(scene);
        oldSave.Breaks.Load(null, null);
        oldSave.Breaks.Load(new[] { 7 }, null);
        Assert.Empty(oldSave.Breaks.GetBreaksIDs());
    }

    /// <summary>
    /// An animal as AnimalInstallerLocal wires it: its own components bound in its container (the
    /// ones AnimalInfo injects), with three break-point bones on its rig. The animal stays
    /// inactive: only its breaks are under test.
    /// </summary>
    private static AnimalInfo NewAnimal(DiContainer scene)
    {
        var container = new DiContainer(scene);
        var animal = new GameObject("Animal");
        animal.SetActive(false);
        var info = animal.AddComponent<AnimalInfo>();
        var breaks = animal.AddComponent<BreakSystem>();
        var bones = animal.AddComponent<BonesListAnimal>();
        var characteristic = new List<CharacteristicBone>();
        for (int i = 0; i < 3; i++)
        {
            var bone = new GameObject("Leg" + i).transform;
            bone.SetParent(animal.transform, false);
            bone.localPosition = new Vector3(i, 0, 0);
            characteristic.Add(new CharacteristicBone(CharacteristicBoneName.BreakPoint, bone));
        }
        Prefabs.SetField(bones, "_characteristicBones", characteristic);

        // AnimalInstallerLocal's lines for what AnimalInfo injects; the scene's databases blank.
        container.Bind<AnimalInfo>().FromInstance(info).AsSingle().NonLazy();
        container.Bind<BreakSystem>().FromInstance(breaks).AsSingle().NonLazy();
        container.Bind<BonesListAnimal>().FromInstance(bones).AsSingle().NonLazy();
        container.Bind<HygieneController>().FromInstance(new HygieneController()).AsSingle().NonLazy();
        container.BindInterfacesAndSelfTo<AnimalLODController>().FromInstance(animal.AddComponent<AnimalLODController>()).AsSingle().NonLazy();
        container.Bind<AnimalBehaviourController>().FromInstance(animal.AddComponent<AnimalBehaviourController>()).AsSingle().NonLazy();
        container.Bind<BubbleManager>().FromInstance(animal.AddComponent<BubbleManager>()).AsSingle().NonLazy();
        container.Bind<AnimalBounds>().FromInstance(animal.AddComponent<AnimalBounds>()).AsSingle().NonLazy();
        container.Bind<AnimalParameters>().FromInstance(animal.AddComponent<AnimalParameters>()).AsSingle().NonLazy();
        container.Bind<AnimalDiseasesController>().FromInstance(animal.AddComponent<AnimalDiseasesController>()).AsSingle().NonLazy();
        container.Bind<WoundsSystem>().FromInstance(animal.AddComponent<WoundsSystem>()).AsSingle().NonLazy();
        container.Bind<HealingAnimalTooltips>().FromInstance(animal.AddComponent<HealingAnimalTooltips>()).AsSingle().NonLazy();
        container.Bind<AnimalCravings>().FromInstance(animal.AddComponent<AnimalCravings>()).AsSingle().NonLazy();
        container.Bind<AnimalInternalState>().FromInstance(animal.AddComponent<AnimalInternalState>()).AsSingle().NonLazy();
        container.Bind<AnimalInteraction>().FromInstance(animal.AddComponent<AnimalInteraction>()).AsSingle().NonLazy();
        container.Bind<AnimalShaderController>().FromInstance(animal.AddComponent<AnimalShaderController>()).AsSingle().NonLazy();
        container.Bind<AnimalCageInfo>().FromInstance(animal.AddComponent<AnimalCageInfo>()).AsSingle().NonLazy();
        container.Bind<AnimalAI>().FromInstance(animal.AddComponent<AnimalAI>()).AsSingle().NonLazy();
        container.Bind<AnimalVisualEffects>().FromInstance(animal.AddComponent<AnimalVisualEffects>()).AsSingle().NonLazy();
        container.Bind<AnimalConditionController>().FromInstance(animal.AddComponent<AnimalConditionController>()).AsSingle().NonLazy();
        OwnWorld.BindIdle<MyAnimalsDataBase>(container);
        container.Bind<AnimalSetting>().FromInstance(new AnimalSetting()).AsSingle().NonLazy();
        container.Bind<AnimalsFiles>().FromInstance(new AnimalsFiles()).AsSingle().NonLazy();
        container.Inject(info);
        container.Inject(breaks);
        return info;
    }
}

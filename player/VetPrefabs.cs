using System.Collections.Generic;
using Game.Databases.Upgrades;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using Zenject;

namespace Player
{
    /// <summary>
    /// What the washing, diagnosis and healing jobs buy and use, composed as Prefabs does (ItemsFiles'
    /// "Prefabs/&lt;id&gt;"): the shampoo, the sink and the towel; the sample collectors (the syringe, sold in a box, the
    /// saliva and the poop collectors), each with the probe it hands over, and the mailbox probes are sent in; the
    /// medicines, the healing tools, the box of plasters and the surgery table.
    /// </summary>
    public static class VetPrefabs
    {
        /// <summary>Registers the items' prefabs by their Resources path.</summary>
        public static void Register()
        {
            Register(ItemID.Medical_Shampoo, Shampoo);
            Register(ItemID.Sink, Sink);
            Register(ItemID.Decorations_Towel_rolled, Towel);
            Register(ItemID.Medical_SyringeForSample, () => Syringe().gameObject);
            Register(ItemID.Medical_BoxOfSyringesForSample, () => Box(ItemID.Medical_BoxOfSyringesForSample, Syringe(), true));
            Register(ItemID.Collecter_Saliva, SalivaCollecter);
            Register(ItemID.Collecter_Poop, PoopCollecter);
            Register(ItemID.Other_MailBox, MailBox);
            Register(ItemID.Medical_Pills, () => MedicineItem(ItemID.Medical_Pills, Medicine.Pills, typeof(GivePillsAction), AnimationType.GivePills));
            Register(ItemID.Medical_Syringe, () => MedicineItem(ItemID.Medical_Syringe, Medicine.Injection, typeof(AnimalSyringeAction), AnimationType.Injection));
            Register(ItemID.Medical_EyeDrops, () => MedicineItem(ItemID.Medical_EyeDrops, Medicine.EyeDrops, typeof(EyeDropAction), AnimationType.GivePills));
            Register(ItemID.Medical_Suppository, () => MedicineItem(ItemID.Medical_Suppository, Medicine.Suppository, typeof(GivePillsAction), AnimationType.GivePills));
            Register(ItemID.Medical_Ointment, Ointment);
            Register(ItemID.Medical_Bandage, Bandage);
            Register(ItemID.Medical_Plaster_Bandaid, () => Plaster().gameObject);
            Register(ItemID.Medical_BoxOfPlasters, () => Box(ItemID.Medical_BoxOfPlasters, Plaster(), false));
            Register(ItemID.Medical_Tweezer, Tweezers);
            Register(ItemID.Medical_Razor, Razor);
            Register(ItemID.Medical_SurgeryTable, SurgeryTable);
            Register(ItemID.Building_WashingLevel1, () => Prefabs.Building(ItemID.Building_WashingLevel1).gameObject);
            Register(ItemID.Building_HealingLevel1, () => Prefabs.Building(ItemID.Building_HealingLevel1).gameObject);
        }

        /// <summary>
        /// What makes a building the washing or the healing building: its type and its location (the washing building,
        /// the surgery); a furnished one bought in build mode stands with its furniture (the paddling pool and the sink;
        /// the surgery table), while a saved one is rebuilt as the shell, as the enclosures are.
        /// </summary>
        public static void Building(Building building, bool furnished)
        {
            bool washing = building.Info.ID == ItemID.Building_WashingLevel1;
            Prefabs.SetField(building, "_buildingType", washing ? BuildingType.Washing : BuildingType.Vet);
            Location location = building.Locations[0];
            location.ThisLocation = washing ? LocationType.WashingBuilding : LocationType.Surgery;
            GameObject[] furniture = !furnished ? new GameObject[0]
                : washing ? new[] { WashAndAdoptPrefabs.WashingPool().gameObject, Sink() } : new[] { SurgeryTable() };
            for (int i = 0; i < furniture.Length; i++)
            {
                furniture[i].transform.SetParent(location.ItemsParent, false);
                furniture[i].transform.localPosition = new Vector3(-2f + 4f * i, 0f, 2f);
            }
        }

        private static void Register(ItemID id, System.Func<GameObject> prefab)
        {
            Resources.RegisterPrefab("Prefabs/" + id, () =>
            {
                GameObject root = prefab();
                Placeholders.FillHierarchy(root);
                return root;
            });
        }

        /// <summary>An item held in the hand (Prefabs.Item): its ItemInfo with its checker, a body, a sound, a mesh, the T on it.</summary>
        private static T Item<T>(ItemID id, ItemType type, InteractableTypes interactable) where T : Interactable
            => Prefabs.Item<T>(id, type, interactable, new Vector3(0.2f, 0.2f, 0.2f), sound: true, mesh: true);

        /// <summary>What the held item does with the focused kind of object.</summary>
        private static void Interaction(Interactable item, InteractableTypes other, InteractionTypes action)
        {
            item.Interactions.Add(new Interaction("", other, action));
        }

        /// <summary>The shampoo: poured over a dog in the pool (usable mode), it lathers it before the sponge.</summary>
        private static GameObject Shampoo()
        {
            Shampoo shampoo = Item<Shampoo>(ItemID.Medical_Shampoo, ItemType.Medical, InteractableTypes.Default);
            Interaction(shampoo, InteractableTypes.Animal, InteractionTypes.EnterUsableMode);
            Prefabs.SetField(shampoo, "_particleSpawnPoint", Prefabs.Child<Transform>(shampoo.gameObject, "Particle Spawn Point"));
            return shampoo.gameObject;
        }

        /// <summary>The sink (a furniture of the washing building): a water bottle put in it is filled.</summary>
        private static GameObject Sink()
        {
            GameObject root = Prefabs.Furniture<Furniture>(ItemID.Sink, ModuleFunctionType.Default, DLCName.Basic, new Vector3(1f, 1f, 0.6f),
                ItemID.Building_WashingLevel1).gameObject;
            Sink sink = Prefabs.Child<Sink>(root, "Sink");
            sink.InteractableType = InteractableTypes.Sink;
            sink.Pickable = false;
            sink.gameObject.AddComponent<BoxCollider>();
            Prefabs.SetField(sink, "_bottlePoint", Prefabs.Child<Transform>(sink.gameObject, "Bottle Point"));
            Prefabs.SetField(sink, "_checkItemsBox", Prefabs.Child<BoxCollider>(sink.gameObject, "Check Items Box"));
            Prefabs.SetField(sink, "_audio", sink.gameObject.AddComponent<AudioSource>());
            return root;
        }

        /// <summary>The towel: a cloth held in the hand (its capsules collide only while held).</summary>
        private static GameObject Towel()
        {
            Towel towel = Item<Towel>(ItemID.Decorations_Towel_rolled, ItemType.Higiene, InteractableTypes.Default);
            Prefabs.SetField(towel, "_coll", towel.GetComponent<BoxCollider>());
            Prefabs.SetField(towel, "_cloth", towel.gameObject.AddComponent<Cloth>());
            return towel.gameObject;
        }

        /// <summary>
        /// A sample collector's own context (its probe signal is local) and the ProbeCollecter that hands over, for the
        /// animal sampled, a probe holding the diseases it shows.
        /// </summary>
        private static void Collector(GameObject root, ItemID probe, SamplerType sampler)
        {
            root.AddComponent<GameObjectContext>();
            root.AddComponent<CollecterInstaller>();
            ProbeCollecter collector = root.AddComponent<ProbeCollecter>();
            Prefabs.SetField(collector, "_examineableDiseases", new List<Diseases> { Diseases.Wound, Diseases.Skin, Diseases.Tick });
            Prefabs.SetField(collector, "_probe", Probe(probe, sampler));
        }

        /// <summary>A probe (plainly instantiated by its collector, so its context injects it): sent in the mailbox.</summary>
        private static DiagnosticSampler Probe(ItemID id, SamplerType sampler)
        {
            DiagnosticSampler probe = Item<DiagnosticSampler>(id, ItemType.Medical, InteractableTypes.Default);
            probe.gameObject.AddComponent<GameObjectContext>();
            Prefabs.SetField(probe, "_samplerType", sampler);
            Interaction(probe, InteractableTypes.MailBox, InteractionTypes.UseHeld);
            Placeholders.FillHierarchy(probe.gameObject);
            return probe;
        }

        /// <summary>The action an animal does while given something (a GivableToAnimal's or a collector's), on a child.</summary>
        private static GameObject AnimalAction(GameObject root, System.Type action)
        {
            GameObject go = new GameObject("Animal Action");
            go.transform.SetParent(root.transform, false);
            go.AddComponent(action);
            return go;
        }

        /// <summary>The syringe for a blood sample: given to an animal, it hands over a blood probe.</summary>
        private static SyringeSampler Syringe()
        {
            SyringeSampler syringe = Item<SyringeSampler>(ItemID.Medical_SyringeForSample, ItemType.Medical, InteractableTypes.Default);
            Interaction(syringe, InteractableTypes.Animal, InteractionTypes.UseHeld);
            Prefabs.SetField(syringe, "_animationType", AnimationType.Injection);
            Prefabs.SetField(syringe, "_animalActionObj", AnimalAction(syringe.gameObject, typeof(BloodSamplingAction)));
            Collector(syringe.gameObject, ItemID.Probe_Blood, SamplerType.Blood);
            return syringe;
        }

        /// <summary>The saliva collector: given to an animal, it hands over a saliva probe.</summary>
        private static GameObject SalivaCollecter()
        {
            SalivaCollecter collecter = Item<SalivaCollecter>(ItemID.Collecter_Saliva, ItemType.Medical, InteractableTypes.Default);
            Interaction(collecter, InteractableTypes.Animal, InteractionTypes.UseHeld);
            Prefabs.SetField(collecter, "_objToHide", Prefabs.Child<Transform>(collecter.gameObject, "Model").gameObject);
            Prefabs.SetField(collecter, "_objToAnimation", Prefabs.Child<Transform>(collecter.gameObject, "Swab").gameObject);
            Prefabs.SetField(collecter, "_animalActionObj", AnimalAction(collecter.gameObject, typeof(AnimalTakingSalivaAction)));
            Collector(collecter.gameObject, ItemID.Probe_Saliva, SamplerType.Saliva);
            return collecter.gameObject;
        }

        /// <summary>The poop collector: its spoon scoops an animal's poop and it hands over a poop probe.</summary>
        private static GameObject PoopCollecter()
        {
            PoopCollecter collecter = Item<PoopCollecter>(ItemID.Collecter_Poop, ItemType.Medical, InteractableTypes.Default);
            Interaction(collecter, InteractableTypes.Poop, InteractionTypes.UseHeld);
            Prefabs.SetField(collecter, "_spoonForPoop", Prefabs.Child<Transform>(collecter.gameObject, "Spoon").gameObject);
            GameObject poop = Prefabs.Hidden(collecter.gameObject, "Collected Poop");
            Prefabs.SetField(collecter, "_collectedPoop", poop);
            Collector(collecter.gameObject, ItemID.Probe_Poop, SamplerType.Poop);
            return collecter.gameObject;
        }

        /// <summary>A box the player takes its items out of by clicking it (five of them).</summary>
        private static GameObject Box(ItemID id, Interactable inside, bool bloodSamplers)
        {
            Box box = Item<Box>(id, ItemType.Medical, InteractableTypes.Default);
            box.Clickable = true;
            Prefabs.SetField(box, "_objInside", inside);
            Prefabs.SetField(box, "_hasBloodSamplers", bloodSamplers);
            return box.gameObject;
        }

        /// <summary>The mailbox: a probe held at it is sent to the vet; its lid opens while a probe is aimed at it.</summary>
        private static GameObject MailBox()
        {
            ProbeMailBox mailBox = Item<ProbeMailBox>(ItemID.Other_MailBox, ItemType.Other, InteractableTypes.MailBox);
            Prefabs.SetField(mailBox, "_animator", mailBox.gameObject.AddComponent<Animator>());
            Prefabs.SetField(mailBox, "_cover", Prefabs.Child<Transform>(mailBox.gameObject, "Cover"));
            Prefabs.SetField(mailBox, "_sendPoint", Prefabs.Child<Transform>(mailBox.gameObject, "Send Point"));
            Prefabs.SetField(mailBox, "_audioSource", mailBox.GetComponent<AudioSource>());
            return mailBox.gameObject;
        }

        /// <summary>A medicine given to an animal (it does its action, then takes it): one use.</summary>
        private static GameObject MedicineItem(ItemID id, Medicine medicine, System.Type action, AnimationType animation)
        {
            MedicineInfo info = Item<MedicineInfo>(id, ItemType.Medical, InteractableTypes.Default);
            Interaction(info, InteractableTypes.Animal, InteractionTypes.UseHeld);
            Prefabs.SetField(info, "_medicine", medicine);
            Prefabs.SetField(info, "_animationType", animation);
            Prefabs.SetField(info, "_animalActionObj", AnimalAction(info.gameObject, action));
            return info.gameObject;
        }

        /// <summary>The ointment: rubbed on the skin disease of an animal on the surgery table (usable mode).</summary>
        private static GameObject Ointment()
        {
            CreamForSkinDisease cream = Item<CreamForSkinDisease>(ItemID.Medical_Ointment, ItemType.Medical, InteractableTypes.Default);
            Interaction(cream, InteractableTypes.Animal, InteractionTypes.EnterUsableMode);
            Prefabs.SetField(cream, "_creamModel", Prefabs.Child<Transform>(cream.gameObject, "Model").gameObject);
            return cream.gameObject;
        }

        /// <summary>The bandage: wound round a broken leg of an animal on the surgery table (usable mode).</summary>
        private static GameObject Bandage()
        {
            Bandage bandage = Item<Bandage>(ItemID.Medical_Bandage, ItemType.Medical, InteractableTypes.Default);
            Interaction(bandage, InteractableTypes.Animal, InteractionTypes.EnterUsableMode);
            Prefabs.SetField(bandage, "_bandageModel", Prefabs.Child<Transform>(bandage.gameObject, "Model").gameObject);
            Prefabs.SetField(bandage, "_animalTypes", new List<AnimalType> { AnimalType.Cat, AnimalType.Dog, AnimalType.Kitten, AnimalType.Puppy });
            return bandage.gameObject;
        }

        /// <summary>The plaster: stuck on a shaved wound of an animal on the surgery table, where it leaves a stuck plaster.</summary>
        private static Plaster Plaster()
        {
            Plaster plaster = Item<Plaster>(ItemID.Medical_Plaster_Bandaid, ItemType.Medical, InteractableTypes.Default);
            Interaction(plaster, InteractableTypes.Animal, InteractionTypes.EnterUsableMode);
            plaster.gameObject.AddComponent<MoveAutonomously>();
            Prefabs.SetField(plaster, "_heldObj", Prefabs.Child<Transform>(plaster.gameObject, "Model").gameObject);
            DecalProjector projection = Prefabs.Child<DecalProjector>(plaster.gameObject, "Plaster Projection");
            projection.material = new Material();
            Prefabs.SetField(plaster, "_plasterProjection", projection.gameObject);
            Prefabs.SetField(plaster, "_plasterPref", Resources.Load<GameObject>("Prefabs/" + ItemID.Medical_StuckPlaster));
            return plaster;
        }

        /// <summary>The tweezers: pull a tick out of an animal on the surgery table (usable mode), and put it in a tray.</summary>
        private static GameObject Tweezers()
        {
            Tweezers tweezers = Item<Tweezers>(ItemID.Medical_Tweezer, ItemType.Medical, InteractableTypes.Default);
            Interaction(tweezers, InteractableTypes.Animal, InteractionTypes.EnterUsableMode);
            Interaction(tweezers, InteractableTypes.MedicalTray, InteractionTypes.UseHeld);
            Prefabs.SetField(tweezers, "_tweezerModel", Prefabs.Child<Transform>(tweezers.gameObject, "Model").gameObject);
            return tweezers.gameObject;
        }

        /// <summary>The razor: shaves the fur round a wound of an animal on the surgery table (usable mode).</summary>
        private static GameObject Razor()
        {
            Razor razor = Item<Razor>(ItemID.Medical_Razor, ItemType.Medical, InteractableTypes.Default);
            Interaction(razor, InteractableTypes.Animal, InteractionTypes.EnterUsableMode);
            Prefabs.SetField(razor, "_razorModel", Prefabs.Child<Transform>(razor.gameObject, "Model").gameObject);
            return razor.gameObject;
        }

        /// <summary>
        /// The surgery table (a furniture of the healing building): an animal put on it lies at its point, held by the
        /// healing action, while the healing tools are used on it.
        /// </summary>
        private static GameObject SurgeryTable()
        {
            GameObject root = Prefabs.Furniture<Furniture>(ItemID.Medical_SurgeryTable, ModuleFunctionType.Surgery, DLCName.Basic, new Vector3(1.5f, 1f, 1f),
                ItemID.Building_HealingLevel1).gameObject;
            SurgeryTable table = Prefabs.Child<SurgeryTable>(root, "Table");
            table.InteractableType = InteractableTypes.SurgeryTable;
            table.Pickable = false;
            table.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.2f, 0.8f);
            Transform point = Prefabs.Child<Transform>(table.gameObject, "Animal Position");
            point.localPosition = new Vector3(0f, 0.9f, 0f);
            Prefabs.SetField(table, "_animalPosition", point);
            Prefabs.SetField(table, "_healingAction", Prefabs.Child<HealingAction>(table.gameObject, "Healing Action"));
            return root;
        }
    }
}

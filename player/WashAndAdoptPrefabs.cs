using System.Collections.Generic;
using Game.Databases.Upgrades;
using Obi;
using UnityEngine;
using Zenject;

namespace Player
{
    /// <summary>
    /// What the washing and the adoption jobs instantiate and find, composed as Prefabs does: the paddling pool (the
    /// washing module: its WashingPlace with the WashingAction, its tap with the garden hose on a rope), the sponge,
    /// the dryer and the brush (ItemsFiles' "Prefabs/&lt;id&gt;"); the adoption controller with its drive clips and the
    /// adopter's vehicle, with a carrier for a cat and the action that walks an animal aboard.
    /// </summary>
    public static class WashAndAdoptPrefabs
    {
        /// <summary>Registers the washing items' prefabs by their Resources path (the garden hose is the pool's).</summary>
        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_WashingPadlingPool, () => WashingPool().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Higiene_Sponge, () => Sponge().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Higiene_Dryer, () => Dryer().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Higiene_Brush, () => Brush().gameObject);
        }

        /// <summary>
        /// The paddling pool (a module of the washing building): the WashingPlace an animal is put in (which starts the
        /// animal's cleaning; its WashingAction keeps the animal there), and the tap whose rope holds the garden hose.
        /// </summary>
        public static Furniture WashingPool()
        {
            Furniture pool = Prefabs.Furniture<Furniture>(ItemID.Furniture_WashingPadlingPool, ModuleFunctionType.Shower, DLCName.Basic, new Vector3(2f, 0.5f, 2f),
                ItemID.Building_WashingLevel1);
            GameObject root = pool.gameObject;

            WashingPlace place = Prefabs.Child<WashingPlace>(root, "Washing Place");
            place.InteractableType = InteractableTypes.WashingPlace;
            place.Pickable = false;
            place.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.5f, 0.5f, 1.5f);
            Prefabs.SetField(place, "_washingAction", place.gameObject.AddComponent<WashingAction>());
            // The pool's item saves which animal is in it.
            Prefabs.SetField(root.AddComponent<SaveLoadPass>(), "_destination", place.gameObject);

            // The tap: the hose's rope hangs from its solver, the garden hose (the rope's end) is its child.
            Hose tap = Prefabs.Child<Hose>(root, "Tap");
            tap.transform.localPosition = new Vector3(1.2f, 0.8f, 0f);
            ObiSolver solver = Prefabs.Child<ObiSolver>(tap.gameObject, "Solver");
            solver.gameObject.AddComponent<ObiFixedUpdater>();
            ObiRope rope = Prefabs.Child<ObiRope>(solver.gameObject, "Rope");
            rope.gameObject.AddComponent<ObiRopeCursor>();
            GardenHose hose = GardenHose(tap.transform);
            Prefabs.SetField(tap, "_myWashingPlace", place);
            Prefabs.SetField(tap, "_myGardenHose", hose);
            Prefabs.SetField(tap, "_rope", rope);
            Placeholders.FillHierarchy(root);
            return pool;
        }

        /// <summary>The garden hose at the end of the tap's rope: it wets and rinses an animal in the pool.</summary>
        private static GardenHose GardenHose(Transform tap)
        {
            GameObject root = new GameObject(ItemID.Higiene_GardenHose.ToString());
            root.transform.SetParent(tap, false);
            GardenHose hose = Tool<GardenHose>(root, ItemID.Higiene_GardenHose, InteractableTypes.WashingTool);
            // A part of its pool, not an item saved on its own.
            root.GetComponent<ItemInfo>().CanBeSaved = false;
            root.AddComponent<GardenHoseMove>();
            Prefabs.SetField(hose, "_water", Prefabs.Child<ParticleSystem>(root, "Water"));
            Prefabs.SetField(hose, "_audioSource", root.GetComponent<AudioSource>());
            return hose;
        }

        /// <summary>The sponge: rubbing an animal in the pool soaps it and scrubs the dirt off.</summary>
        public static Sponge Sponge()
        {
            GameObject root = PlayerLoop.CreatePrefab(ItemID.Higiene_Sponge.ToString());
            Sponge sponge = Tool<Sponge>(root, ItemID.Higiene_Sponge, InteractableTypes.Sponge);
            root.AddComponent<SpongeMove>();
            Prefabs.SetField(sponge, "_appropriateWashingState", WashState.Dirty);
            Placeholders.FillHierarchy(root);
            return sponge;
        }

        /// <summary>The dryer: blowing at a rinsed animal in the pool dries it.</summary>
        public static Dryer Dryer()
        {
            GameObject root = PlayerLoop.CreatePrefab(ItemID.Higiene_Dryer.ToString());
            Dryer dryer = Tool<Dryer>(root, ItemID.Higiene_Dryer, InteractableTypes.WashingTool);
            root.AddComponent<DryerMove>();
            Prefabs.SetField(root.AddComponent<DryerSoundsManager>(), "_audioSource", root.GetComponent<AudioSource>());
            Placeholders.FillHierarchy(root);
            return dryer;
        }

        /// <summary>The brush: combing an animal; its mesh is on a child, which it scales while brushing.</summary>
        public static BrushingTool Brush()
        {
            GameObject root = PlayerLoop.CreatePrefab(ItemID.Higiene_Brush.ToString());
            BrushingTool brush = Tool<BrushingTool>(root, ItemID.Higiene_Brush, InteractableTypes.WashingTool, Prefabs.Child<Transform>(root, "Model").gameObject);
            root.AddComponent<SpongeMove>();
            Placeholders.FillHierarchy(root);
            return brush;
        }

        /// <summary>
        /// A washing tool held in the hand: its item info, a body, a mesh (on the root, or on the model given) and a
        /// second one; used on an animal it enters usable mode.
        /// </summary>
        private static T Tool<T>(GameObject root, ItemID id, InteractableTypes type, GameObject model = null) where T : Interactable
        {
            Prefabs.Info(root, id, ItemType.Higiene);
            root.AddComponent<Rigidbody>();
            root.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.3f);
            root.AddComponent<AudioSource>();
            model = model ?? root;
            model.AddComponent<MeshFilter>();
            MeshRenderer renderer = model.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material();
            T tool = root.AddComponent<T>();
            tool.InteractableType = type;
            tool.MyRenderer = renderer;
            // Its second mesh, which the hologram of a drop copies as it does the first.
            tool.AdditionalRender = Prefabs.Child<MeshFilter>(root, "Additional Model").gameObject.AddComponent<MeshRenderer>();
            tool.Interactions.Add(new Interaction("", InteractableTypes.Animal, InteractionTypes.EnterUsableMode, false, CursorType.Press));
            return tool;
        }

        /// <summary>
        /// The shelter's parts of these jobs: the check of the compute shaders (they draw nothing here, so the washing
        /// takes its path without them), and the adoption controller AdoptionManager lists.
        /// </summary>
        public static void Shelter(Scenes.SceneKit scene)
        {
            scene.Add<ComputeShadersEntityTest>("Compute Shaders Test");
            AdoptionController(scene, Object.FindObjectOfType<AdoptionManager>());
        }

        /// <summary>
        /// The adoption of cats, dogs, kittens and puppies: its animator's clips drive the adopter's vehicle to the gate
        /// (Arrived) and away (Gone); the vehicle stands at its point; the action walks a handed-over animal aboard.
        /// </summary>
        public static Adoption AdoptionController(Scenes.SceneKit scene, AdoptionManager manager)
        {
            Adoption adoption = scene.Add<Adoption>("Adoption");
            adoption.transform.position = new Vector3(4f, 0f, -32f);
            adoption.gameObject.AddComponent<Animator>();
            adoption.gameObject.AddComponent<AnimatorClips>()
                .Add("Start", (5f, nameof(global::Adoption.Arrived)))
                .Add("Drive away", (4f, nameof(global::Adoption.Gone)));
            // The zone where the player is near the vehicle (which holds its leaving back).
            BoxCollider near = adoption.gameObject.AddComponent<BoxCollider>();
            near.isTrigger = true;
            near.size = new Vector3(4f, 3f, 6f);
            Prefabs.SetField(adoption, "_animalTypes", new List<AnimalType> { AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten });
            Prefabs.SetField(adoption, "_vehiclePoint", Prefabs.Child<Transform>(adoption.gameObject, "Vehicle Point"));
            Prefabs.SetField(adoption, "_passAnimalAction", Prefabs.Child<AnimalGoToVehicle>(adoption.gameObject, "Go To Vehicle"));
            Prefabs.SetField(adoption, "_van", Vehicle().gameObject);
            ((List<Adoption>)Prefabs.GetField(manager, "_adoptionControllers")).Add(adoption);
            return adoption;
        }

        /// <summary>
        /// The adopter's vehicle (plainly instantiated by Adoption, so its own context injects it): a dog jumps in at its
        /// enter point to its seat; a cat is put in its carrier, whose door clip takes the cat from the player's hands.
        /// </summary>
        public static Vehicle Vehicle()
        {
            GameObject root = PlayerLoop.CreatePrefab("Adopter Vehicle");
            root.AddComponent<GameObjectContext>();
            root.AddComponent<AudioSource>();
            root.AddComponent<Animator>();
            root.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 4.5f);
            Vehicle vehicle = root.AddComponent<Vehicle>();
            vehicle.InteractableType = InteractableTypes.Vehicle;
            vehicle.Pickable = false;
            vehicle.EnterPoint = Prefabs.Child<Transform>(root, "Enter Point");
            vehicle.EnterPoint.localPosition = new Vector3(1.5f, 0f, -1f);
            vehicle.SitPoint = Prefabs.Child<Transform>(root, "Sit Point");
            vehicle.SitPoint.localPosition = new Vector3(0f, 0.8f, -1f);

            GameObject carrierObject = new GameObject("Carrier");
            carrierObject.transform.SetParent(root.transform, false);
            carrierObject.transform.localPosition = new Vector3(0.6f, 0.8f, -1.8f);
            carrierObject.AddComponent<Animator>();
            carrierObject.AddComponent<AudioSource>();
            carrierObject.AddComponent<BoxCollider>();
            CatDogCarrier carrier = carrierObject.AddComponent<CatDogCarrier>();
            carrier.InteractableType = InteractableTypes.Carrier;
            // Its door opens and the cat held by the player goes in (EnableAnimal with no animal inside puts it in).
            carrierObject.AddComponent<AnimatorClips>()
                .Add("Open", (1f, nameof(CatDogCarrier.EnableAnimal)), (1.5f, nameof(CatDogCarrier.FinishAnimation)));
            Prefabs.SetField(carrier, "_playerPoint", Prefabs.PlayerPoint(carrierObject));
            Prefabs.SetField(carrier, "_possibleAnimalTypes", new List<AnimalType> { AnimalType.Cat, AnimalType.Kitten, AnimalType.Puppy });
            carrier.VehicleObject = root;
            Prefabs.SetField(vehicle, "_carrer", carrier);
            Placeholders.FillHierarchy(root);
            return vehicle;
        }

        /// <summary>An animal held by the player is put in the adopter's carrier by clicking it.</summary>
        public static void DressAnimal(GameObject animal)
        {
            animal.GetComponent<AnimalInteraction>().Interactions.Add(new Interaction("", InteractableTypes.Carrier, InteractionTypes.UseFocused));
        }
    }
}

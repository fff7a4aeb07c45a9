using System;
using System.Collections.Generic;
using Game.Databases.Upgrades;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// What the horses and park add-ons instantiate and find, composed as Prefabs does: the horse's and the dog's own
    /// AI, behaviour and animation components, the horse's appearance (blank art), the saddle, the riding harness and
    /// the leash (ItemsFiles' "Prefabs/&lt;id&gt;"), and the zones that move between the shelter, the horse map and the park.
    /// </summary>
    public static class DlcPrefabs
    {
        /// <summary>Registers the add-ons' item prefabs the data names by Resources path.</summary>
        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accessories_Saddle, () => Saddle().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_RidingHarness, () => RidingHarness().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accesories_Leash, () => Leash().gameObject);
            HorsePrefabs.Register();
        }

        /// <summary>The kind of an animal's component its prefab carries: a dog's, a cat's and a horse's own AI, behaviour and animation.</summary>
        public static Type Kind(AnimalType type, Type component)
        {
            bool dog = type == AnimalType.Dog || type == AnimalType.Puppy;
            bool cat = type == AnimalType.Cat || type == AnimalType.Kitten;
            bool horse = type == AnimalType.Horse;
            if (component == typeof(AnimalAI))
            {
                return type switch
                {
                    AnimalType.Dog => typeof(DogAI),
                    AnimalType.Puppy => typeof(PuppyAI),
                    AnimalType.Cat => typeof(CatAI),
                    AnimalType.Kitten => typeof(KittyAI),
                    AnimalType.Horse => typeof(HorseAI),
                    _ => component
                };
            }
            if (component == typeof(AnimalAnimationController))
            {
                return dog ? typeof(DogAnimationController) : cat ? typeof(CatAnimationController) : horse ? typeof(HorseAnimationController) : component;
            }
            if (component == typeof(AnimalBehaviourController))
            {
                return horse ? typeof(HorseBehaviourController) : component;
            }
            return component;
        }

        /// <summary>
        /// The add-ons' parts of an animal prefab, before its placeholders are filled: a dog's park actions (its DogAI's
        /// children) and the end of its park clips; a horse's appearance.
        /// </summary>
        public static void DressAnimal(GameObject root, AnimalType type)
        {
            if (type == AnimalType.Dog)
            {
                Transform actions = Prefabs.Child<Transform>(root, "Park Actions");
                Prefabs.Child<PeeOnObject>(actions.gameObject, "Pee On Object");
                Prefabs.Child<SniffObject>(actions.gameObject, "Sniff Object");
                Prefabs.Child<BarkAtTheTree>(actions.gameObject, "Bark At The Tree");
                Prefabs.Child<SitDownOnLeashTired>(actions.gameObject, "Sit Down On Leash Tired");
                Prefabs.SetField(root.GetComponent<DogAI>(), "_parkActionsParent", actions);
                root.AddComponent<AnimatorStateEnds>()
                    .Add("Pee left leg", 2f).Add("Pee right leg", 2f).Add("Sniff", 2f).Add("Bark at a tree", 2f);
            }
            else if (type == AnimalType.Horse)
            {
                HorseAppearance(root.AddComponent<HorseAppearance>());
            }
        }

        /// <summary>
        /// A horse's appearance: a blank mane and tail (a cloth with its brush collider) spawned at their points from the
        /// databases (two of each), one body mesh and one riding bridle for the one body type; no hair or eye materials.
        /// </summary>
        private static void HorseAppearance(HorseAppearance appearance)
        {
            GameObject root = appearance.gameObject;
            foreach (string part in new[] { "Mane", "Tail" })
            {
                Transform point = Prefabs.Child<Transform>(root, part + " Point");
                Prefabs.SetField(appearance, "_" + part.ToLowerInvariant() + "Point", point);
                HorseHair example = Hair(part + " Example", root.transform);
                Prefabs.SetField(appearance, "_" + part.ToLowerInvariant() + "Example", example);
                IHorseHairDatabase database = part == "Mane" ? HairDatabase<HorseManesDatabase>(part) : HairDatabase<HorseTailsDatabase>(part);
                Prefabs.SetField(appearance, "_" + part.ToLowerInvariant() + "sDatabase", database);
            }
            HorseBodyMeshesDatabase bodies = ScriptableObject.CreateInstance<HorseBodyMeshesDatabase>();
            bodies.HorseBodies.Add(new HorseBodyMesh { HorseBodyType = HorseBodyType.Heavy, BodyMesh = new Mesh { name = "Horse Body" } });
            Prefabs.SetField(appearance, "_bodyDatabase", bodies);
            HorseBridleAndReinsDatabase bridles = ScriptableObject.CreateInstance<HorseBridleAndReinsDatabase>();
            bridles.BridleAndReins.Add(new BridleAndReins(HorseBodyType.Heavy, new Mesh { name = "Bridle" }, new Material(), new Mesh { name = "Reins" }, new Material()));
            Prefabs.SetField(appearance, "_bridleAndReinsDatabase", bridles);
            Prefabs.SetField(appearance, "_hairDatabase", ScriptableObject.CreateInstance<HorseHairMaterialsDatabase>());
            Prefabs.SetField(appearance, "_eyesDatabase", ScriptableObject.CreateInstance<HorseEyesMaterialsDatabase>());
            foreach (string part in new[] { "_body", "_eyes", "_bridle" })
            {
                Prefabs.SetField(appearance, part, Renderer<SkinnedMeshRenderer>(root, part.TrimStart('_')).gameObject);
            }
        }

        /// <summary>The manes or the tails a horse may have (the horses' and the styling sets'): two blank ones.</summary>
        public static T HairDatabase<T>(string part) where T : IHorseHairDatabase
        {
            T database = ScriptableObject.CreateInstance<T>();
            for (int i = 1; i <= 2; i++)
            {
                database.Hair.Add(Hair(part + " " + i, null));
            }
            return database;
        }

        /// <summary>A horse's hair: a skinned cloth with a brush collider; a prefab when no parent is given.</summary>
        private static HorseHair Hair(string name, Transform parent)
        {
            GameObject go = parent == null ? PlayerLoop.CreatePrefab(name) : new GameObject(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material();
            HorseHair hair = go.AddComponent<HorseHair>();
            hair.SetBrushCollider(go.AddComponent<CapsuleCollider>());
            return hair;
        }

        private static T Renderer<T>(GameObject parent, string name) where T : Renderer
        {
            T renderer = Prefabs.Child<T>(parent, name);
            renderer.sharedMaterial = new Material();
            return renderer;
        }

        /// <summary>
        /// The saddle: put on a horse it rides with it; mounted (Mount fires HorseMountedEvent) it runs the horse in
        /// four gaits, with its camera, its status UI (stamina bar, gait icons) and its bobbing animator.
        /// </summary>
        public static Saddle Saddle()
        {
            Saddle saddle = Prefabs.Item<Saddle>(ItemID.Accessories_Saddle, ItemType.Accessorie, InteractableTypes.Saddle, Vector3.one, mesh: true, shelter: 0);
            GameObject root = saddle.gameObject;
            root.AddComponent<Animator>();
            Prefabs.SetField(saddle, "_rigidbody", root.GetComponent<Rigidbody>());
            SaddleAppearance appearance = root.AddComponent<SaddleAppearance>();
            Prefabs.SetField(appearance, "_saddleTypes", new List<SaddleType> { new SaddleType { Type = HorseBodyType.Heavy, Mesh = new Mesh { name = "Saddle" } } });
            Prefabs.SetField(saddle, "_saddleAppearance", appearance);
            GameObject cameraParent = Prefabs.Hidden(root, "Camera Parent");
            Prefabs.SetField(saddle, "_cameraParent", cameraParent);
            Prefabs.SetField(saddle, "_camera", Prefabs.Child<Camera>(cameraParent, "Camera").gameObject);
            Transform cameraPoint = Prefabs.Child<Transform>(root, "Camera Point");
            cameraPoint.localPosition = new Vector3(0f, 1.2f, 0.2f);
            Prefabs.SetField(saddle, "_cameraPoint", cameraPoint);
            List<HorseRun> runs = new List<HorseRun>();
            foreach ((HorseRunType run, float speed) in new[] { (HorseRunType.Walk, 1.5f), (HorseRunType.Trot, 3.5f), (HorseRunType.Canter, 6f), (HorseRunType.Gallop, 9f) })
            {
                runs.Add(new HorseRun
                {
                    RunType = run, MaxSpeed = speed, Acceleration = 40f, RotationMultiplier = 30f, DecelerationSpeed = 30f,
                    StaminaModifier = run == HorseRunType.Gallop ? -5f : 2f, AnimatorSpeed = 1f, UiStatus = SaddleUIStatus.Standing, AvoidanceModifier = 1f
                });
            }
            Prefabs.SetField(saddle, "_runs", runs);
            Prefabs.SetField(saddle, "_raysPerSide", 3);
            Prefabs.SetField(saddle, "_downModifier", 1.5f);
            Prefabs.SetField(saddle, "_maxSlopeAngle", 40f);
            // The ridden horse's fun rises by 2 a second, as a salt cube's licking gives it (SaltBlock's _funModifier).
            Prefabs.SetField(saddle, "_funModifier", 2f);
            Prefabs.SetField(saddle, "_accelerationModifierBounds", Vector2.one);
            Prefabs.SetField(saddle, "_speedModifierBounds", Vector2.one);
            Prefabs.SetField(saddle, "_bobbingAnimationCurve", AnimationCurve.Linear(0f, 1f, 1f, 1f));
            Prefabs.SetField(saddle, "_cameraRotationXClamp", new Vector2(-30f, 30f));
            Prefabs.SetField(saddle, "_cameraRotationYClamp", new Vector2(-60f, 60f));
            // The rider's look turns the riding camera by this once a frame: a pixel moved, about a tenth of a degree at 60 frames a second.
            Prefabs.SetField(saddle, "_cameraRotationSpeed", 0.002f);

            SaddleUI ui = Prefabs.Child<SaddleUI>(root, "Saddle UI");
            ui.gameObject.SetActive(false);
            Prefabs.SetField(ui, "_staminaBar", Prefabs.Child<Image>(ui.gameObject, "Stamina Bar"));
            Prefabs.SetField(ui, "_runImage", Prefabs.Child<Image>(ui.gameObject, "Run"));
            Image stop = Prefabs.Child<Image>(ui.gameObject, "Stop");
            stop.gameObject.SetActive(false);
            Prefabs.SetField(ui, "_stopImage", stop);
            List<RideStatus> statuses = new List<RideStatus>();
            foreach (SaddleUIStatus status in Enum.GetValues(typeof(SaddleUIStatus)))
            {
                statuses.Add(new RideStatus { Status = status, Sprite = Prefabs.BlankSprite(status.ToString()) });
            }
            Prefabs.SetField(ui, "_statusList", statuses);
            Prefabs.SetField(saddle, "_saddleUI", ui);
            // What Saddle.Use does with a focused horse: the saddle put on it.
            saddle.Interactions.Add(new Interaction("", InteractableTypes.Animal, InteractionTypes.UseHeld));
            Placeholders.FillHierarchy(root);
            return saddle;
        }

        /// <summary>The riding harness (a bridle a saddle's rider steers by): its two colliders and its reins (a cloth, hidden until mounted).</summary>
        public static BridleSaddle RidingHarness()
        {
            BridleSaddle bridle = Prefabs.Item<BridleSaddle>(ItemID.Other_RidingHarness, ItemType.Other, InteractableTypes.HorseBridle, Vector3.one, mesh: true, shelter: 0);
            GameObject root = bridle.gameObject;
            Prefabs.SetField(bridle, "_baseCollider", root.GetComponent<BoxCollider>());
            Prefabs.SetField(bridle, "_onHorseCollider", Prefabs.Child<BoxCollider>(root, "On Horse Collider"));
            Reins reins = Prefabs.Child<Reins>(root, "Reins");
            Prefabs.SetField(reins, "_cloth", reins.gameObject.AddComponent<Cloth>());
            reins.gameObject.SetActive(false);
            Prefabs.SetField(bridle, "_halterToSpawn", Resources.Load<GameObject>("Prefabs/Halter").GetComponent<Halter>());
            // What BaseBridle.Use does with a focused horse: the harness put on it.
            bridle.Interactions.Add(new Interaction("", InteractableTypes.Animal, InteractionTypes.UseHeld));
            Placeholders.FillHierarchy(root);
            return bridle;
        }

        /// <summary>
        /// The leash: bound to a dog (Bind fires AnimalBoundToLeashEvent) it walks it beside the player, puts a collar on
        /// it and lets it do its park actions; its line is drawn from its hand point.
        /// </summary>
        public static Leash Leash()
        {
            Leash leash = Prefabs.Item<Leash>(ItemID.Accesories_Leash, ItemType.Accessorie, InteractableTypes.Leash, Vector3.one, mesh: true, shelter: 0);
            GameObject root = leash.gameObject;
            Prefabs.SetField(root.GetComponent<LeashVisualization>(), "_linePoint", Prefabs.Child<Transform>(root, "Line Point"));
            Prefabs.SetField(leash, "_maxLength", 3f);
            Prefabs.SetField(leash, "_runCurve", AnimationCurve.Linear(0f, 0.5f, 1f, 1f));
            CollarDatabase collars = ScriptableObject.CreateInstance<CollarDatabase>();
            GameObject collar = PlayerLoop.CreatePrefab("Collar");
            Renderer<SkinnedMeshRenderer>(collar, "Mesh");
            List<Collar> byBreed = new List<Collar>();
            foreach (AnimalsBreed breed in new[] { AnimalsBreed.Retriever })
            {
                byBreed.Add(new Collar { Breed = breed, CollarObject = collar });
            }
            Prefabs.SetField(collars, "_collars", byBreed);
            List<CollarMaterials> materials = new List<CollarMaterials>();
            foreach (AnimalType type in new[] { AnimalType.Dog, AnimalType.Puppy, AnimalType.Cat, AnimalType.Kitten })
            {
                materials.Add(new CollarMaterials { AnimalType = type, Materials = new List<Material> { new Material() } });
            }
            Prefabs.SetField(collars, "_materials", materials);
            Prefabs.SetField(leash, "_collarDatabase", collars);
            // What Leash.Use does with the focused object: bind or unbind an animal, hand it over or put it on a station.
            foreach (InteractableTypes other in new[] { InteractableTypes.Animal, InteractableTypes.Vehicle, InteractableTypes.SurgeryTable, InteractableTypes.Carrier,
                InteractableTypes.WashingPlace, InteractableTypes.PhotoTable, InteractableTypes.Pillow, InteractableTypes.Hut })
            {
                leash.Interactions.Add(new Interaction("", other, InteractionTypes.UseHeld));
            }
            Placeholders.FillHierarchy(root);
            return leash;
        }

        /// <summary>
        /// A zone of a scene (a trigger box, its marker shown while it can act): T detects (MountedHorseDetector,
        /// DetectBoundAnimal), TAction performs (MoveToHorseRiding, GoToPark, GetBackFromHorseRiding, GoBackFromPark).
        /// Physics finds nothing here, so the detectors' own bounds checks are what act.
        /// </summary>
        public static T Zone<T, TAction>(string name, Vector3 centre, Vector3 size) where T : MonoBehaviour where TAction : MonoBehaviour
        {
            GameObject go = new GameObject(name);
            go.transform.position = centre;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            GameObject marker = new GameObject("Marker");
            marker.transform.SetParent(go.transform, false);
            go.AddComponent<TAction>();
            T zone = go.AddComponent<T>();
            Prefabs.SetField(zone, "_coll", box);
            Prefabs.SetField(zone, "_renderer", marker);
            return zone;
        }

        /// <summary>Where the shelter's zones stand: the horse yard's and the park's, away from the player's start.</summary>
        public static readonly Vector3 HorseYardZone = new Vector3(-60f, 0f, 0f);
        public static readonly Vector3 ParkZone = new Vector3(-60f, 0f, 40f);

        /// <summary>The shelter's zones: to the park (a leashed animal or the player in it), to the horse yard (riding in).</summary>
        public static void ShelterZones()
        {
            Zone<MountedHorseDetector, MoveToHorseRiding>("Horse Yard Zone", HorseYardZone, new Vector3(10f, 10f, 10f));
            Zone<DetectBoundAnimal, GoToPark>("Park Zone", ParkZone, new Vector3(6f, 6f, 6f));
        }

        /// <summary>The horse map's spawn point (HorseSpawner) and its way back home (riding into the zone).</summary>
        public static void HorseMap(HorseSpawner spawner)
        {
            Transform spawn = new GameObject("Horse Spawn Point").transform;
            spawn.position = new Vector3(0f, 0f, 5f);
            Prefabs.SetField(spawner, "_spawnPoint", spawn);
            Zone<MountedHorseDetector, GetBackFromHorseRiding>("Back Home Zone", new Vector3(0f, 0f, -60f), new Vector3(10f, 10f, 10f));
        }

        /// <summary>The park's initializer (the dog taken there, on a new leash, at its spawn point) and its way back home.</summary>
        public static void Park(Scenes.SceneKit scene)
        {
            ParkInitializer initializer = scene.Add<ParkInitializer>("Park Initializer");
            Transform spawn = Prefabs.Child<Transform>(initializer.gameObject, "Spawn Point");
            spawn.localPosition = new Vector3(0f, 0f, 3f);
            Prefabs.SetField(initializer, "_spawnPoint", spawn);
            Zone<DetectBoundAnimal, GoBackFromPark>("Back Home Zone", new Vector3(0f, 0f, -60f), new Vector3(6f, 6f, 6f));
        }
    }

    /// <summary>
    /// Plays the part of an animator's one-shot clips that end by themselves (art that is not here): once the code
    /// plays one of the states, the animator goes back to its default state (Moving) after the clip's length.
    /// </summary>
    public sealed class AnimatorStateEnds : MonoBehaviour
    {
        [SerializeField] private List<string> _states = new List<string>();
        [SerializeField] private List<float> _lengths = new List<float>();

        private Animator _animator;
        private string _playing;
        private float _time;

        public AnimatorStateEnds Add(string state, float length)
        {
            _states.Add(state);
            _lengths.Add(length);
            return this;
        }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            AnimatorStateInfo current = _animator.GetCurrentAnimatorStateInfo(0);
            int index = _states.FindIndex(current.IsName);
            if (index < 0)
            {
                _playing = null;
                return;
            }
            if (_states[index] != _playing)
            {
                _playing = _states[index];
                _time = 0f;
            }
            _time += Time.deltaTime * _animator.speed;
            if (_time >= _lengths[index])
            {
                _animator.Play("Moving");
                _playing = null;
            }
        }
    }
}

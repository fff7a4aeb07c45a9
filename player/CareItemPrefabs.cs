using System.Collections.Generic;
using Game.Databases.Upgrades;
using Knife.HDRPOutline.Core;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

namespace Player
{
    /// <summary>
    /// The items of the animals' daily care, composed as CarePrefabs does (ItemsFiles' "Prefabs/&lt;id&gt;"): the
    /// automatic food and water dispensers, the snacks, the cleaning things (the litter box, the grit bag, the broom,
    /// the poop bag, the trash bag, the rubbish, the poop an animal leaves), the toys and the furniture; and the
    /// animal's own actions that use them (pooping, begging for a snack, playing with a spring toy).
    /// </summary>
    public static class CareItemPrefabs
    {
        /// <summary>How many droppings a litter box holds before a cat can't use it.</summary>
        public const int LitterBoxDroppings = 4;

        /// <summary>An automatic dispenser's tank: five bowls' worth.</summary>
        public const int DispenserTank = 2000;

        /// <summary>Registers the care items' prefabs by their Resources path.</summary>
        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accessories_Auto_FoodDispenser, () => FoodDispenser().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accessories_Auto_WaterDispenser, () => WaterDispenser().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accessories_WaterBottle, () => WaterBottle().gameObject);
            foreach (ItemID id in new[] { ItemID.Food_Cookie, ItemID.Food_Bone })
            {
                Resources.RegisterPrefab("Prefabs/" + id, () => Snack(id).gameObject);
            }
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accessories_LitterBox, () => LitterBox().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_GritBag, () => GritBag().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.CleaningTools_Broom, () => Broom().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_PoopBag, () => PoopBag().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_TrashBag, () => TrashBag().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_Poop, () => Poop().gameObject);
            Resources.RegisterPrefab("Prefabs/Single Poop", SinglePoop);
            foreach (ItemID id in new[] { ItemID.BigTrash, ItemID.SmallTrash })
            {
                Resources.RegisterPrefab("Prefabs/" + id, () => Rubbish(id).gameObject);
            }
            Resources.RegisterPrefab("Prefabs/" + ItemID.Toys_Ball, () => Ball().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Toy_Laser, () => Laser().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Toys_Cat_SpringMouse, () => SpringToy().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Toys_DogBone, () => Placed<DogToy>(ItemID.Toys_DogBone, ItemType.Toy).gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accesories_CatTree, () => Placed<CatTree>(ItemID.Accesories_CatTree, ItemType.Accessorie).gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Decoration_Pillow, () => Pillow().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Decoration_Cat_Hut1Pink, () => Hut().gameObject);
        }

        /// <summary>The automatic food dispenser: a food bowl refilled from its tank, which a food pack fills.</summary>
        public static AutomaticFoodDispenser FoodDispenser()
        {
            AutomaticFoodDispenser dispenser = CarePrefabs.FoodBowl<AutomaticFoodDispenser>(ItemID.Accessories_Auto_FoodDispenser);
            Prefabs.SetField(dispenser, "_tankCapacity", DispenserTank);
            return dispenser;
        }

        /// <summary>The automatic water dispenser: a water bowl (full as bought) refilled from its tank.</summary>
        public static AutomaticWaterDispenser WaterDispenser()
        {
            AutomaticWaterDispenser dispenser = CarePrefabs.WaterBowl<AutomaticWaterDispenser>(ItemID.Accessories_Auto_WaterDispenser);
            Prefabs.SetField(dispenser, "_tankCapacity", DispenserTank);
            return dispenser;
        }

        /// <summary>
        /// The water bottle (full as bought): used on a water bowl it is aimed at, it pours into it while the interaction
        /// is held (its clip tips it, then pauses while it pours); used on a sink, it is put there to be filled again.
        /// </summary>
        public static WaterBottle WaterBottle()
        {
            WaterBottle bottle = CarePrefabs.Item<WaterBottle>(ItemID.Accessories_WaterBottle, ItemType.Accessorie, InteractableTypes.Default);
            bottle.Interactions.Add(new Interaction("", InteractableTypes.WaterBowl, InteractionTypes.UseHeld));
            bottle.Interactions.Add(new Interaction("", InteractableTypes.Sink, InteractionTypes.UseHeld));
            Animator animator = bottle.gameObject.AddComponent<Animator>();
            animator.enabled = false;
            bottle.gameObject.AddComponent<AnimatorClips>()
                .Add(null, (0.3f, nameof(global::WaterBottle.OnStartAnimation)), (0.6f, nameof(global::WaterBottle.OnEndAnimation)));
            Prefabs.SetField(bottle, "_animator", animator);
            Prefabs.SetField(bottle, "_waterParticle", Prefabs.Child<ParticleSystem>(bottle.gameObject, "Water Particle"));
            Placeholders.FillHierarchy(bottle.gameObject);
            return bottle;
        }

        /// <summary>
        /// A snack given to an animal from the hand (used on the animal it is aimed at): the animal's action is the
        /// eat-from-hand one (GivePillsAction, on a child), the hand's animation the pills' one.
        /// </summary>
        public static SnackInfo Snack(ItemID id)
        {
            SnackInfo snack = CarePrefabs.Item<SnackInfo>(id, ItemType.Food, InteractableTypes.Default);
            snack.Interactions.Add(new Interaction("", InteractableTypes.Animal, InteractionTypes.UseHeld));
            Prefabs.SetField(snack, "_animalActionObj", Prefabs.Child<GivePillsAction>(snack.gameObject, "Eat From Hand").gameObject);
            Prefabs.SetField(snack, "_animationType", AnimationType.GivePills);
            Placeholders.FillHierarchy(snack.gameObject);
            return snack;
        }

        /// <summary>
        /// The litter box (bought without grit): its grit, its droppings (shown one by one as cats use it), the point a
        /// cat steps in at, its roof's animator and its obstacle.
        /// </summary>
        public static LitterBox LitterBox()
        {
            LitterBox box = CarePrefabs.Item<LitterBox>(ItemID.Accessories_LitterBox, ItemType.Accessorie, InteractableTypes.LitterBox);
            GameObject root = box.gameObject;
            // Clicked with what the player holds (a poop bag scoops it, a grit bag fills it).
            box.Clickable = true;
            Prefabs.SetField(box, "_grit", Prefabs.Child<Transform>(root, "Grit"));
            Transform droppings = Prefabs.Child<Transform>(root, "Droppings");
            Prefabs.SetField(box, "_excrementsParent", droppings);
            List<GameObject> excrements = new List<GameObject>();
            for (int i = 0; i < LitterBoxDroppings; i++)
            {
                GameObject dropping = Prefabs.Hidden(droppings.gameObject, "Dropping " + (i + 1));
                excrements.Add(dropping);
            }
            Prefabs.SetField(box, "_excrements", excrements);
            Transform enter = Prefabs.Child<Transform>(root, "Enter Point");
            enter.localPosition = new Vector3(0f, 0f, -0.6f);
            Prefabs.SetField(box, "_enterPoint", enter);
            Prefabs.SetField(box, "_navObstacle", Prefabs.Child<NavMeshObstacle>(root, "Obstacle"));
            Prefabs.SetField(box, "_roofAnimator", Prefabs.Child<Animator>(root, "Roof"));
            Placeholders.FillHierarchy(root);
            return box;
        }

        /// <summary>The grit bag: held over a litter box while the interaction is held, it pours grit into it.</summary>
        public static GritBag GritBag()
        {
            GritBag bag = CarePrefabs.Item<GritBag>(ItemID.Other_GritBag, ItemType.Other, InteractableTypes.Default);
            bag.Interactions.Add(new Interaction("", InteractableTypes.LitterBox, InteractionTypes.None));
            Prefabs.SetField(bag, "_particles", Prefabs.Child<ParticleSystem>(bag.gameObject, "Grit Particles"));
            Prefabs.SetField(bag, "_smoothOverTime", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Placeholders.FillHierarchy(bag.gameObject);
            return bag;
        }

        /// <summary>The broom: used on a dirty floor, it sweeps it (usable mode) with the end of its mop.</summary>
        public static Broom Broom()
        {
            Broom broom = CarePrefabs.Item<Broom>(ItemID.CleaningTools_Broom, ItemType.CleaningTool, InteractableTypes.Default);
            broom.Interactions.Add(new Interaction("", InteractableTypes.Dirt, InteractionTypes.EnterUsableMode));
            Prefabs.SetField(broom, "_endOfMop", Prefabs.Child<Transform>(broom.gameObject, "End Of Mop"));
            Placeholders.FillHierarchy(broom.gameObject);
            return broom;
        }

        /// <summary>
        /// The poop bag (thrown out into a bin or a trash container): used on a poop it takes it in, used on a litter box it scoops a
        /// dropping; its empty and full models.
        /// </summary>
        public static PoopBag PoopBag()
        {
            PoopBag bag = CarePrefabs.Item<PoopBag>(ItemID.Other_PoopBag, ItemType.Other, InteractableTypes.PoopBag);
            GameObject root = bag.gameObject;
            bag.Interactions.Add(new Interaction("", InteractableTypes.Poop, InteractionTypes.UseHeld));
            bag.Interactions.Add(new Interaction("", InteractableTypes.LitterBox, InteractionTypes.UseFocused));
            Prefabs.SetField(bag, "_emptyModel", Prefabs.Child<MeshRenderer>(root, "Empty Model").gameObject);
            GameObject full = Prefabs.Child<MeshRenderer>(root, "Full Model").gameObject;
            full.SetActive(false);
            Prefabs.SetField(bag, "_fullModel", full);
            Prefabs.SetField(bag, "_audioSrc", root.GetComponent<AudioSource>());
            Prefabs.SetField(root.GetComponent<AbleToThrowOut>(), "_toContainer", true);
            Placeholders.FillHierarchy(root);
            return bag;
        }

        /// <summary>The full trash bag a bin leaves (plainly instantiated, so its context injects it), thrown out into a trash container only.</summary>
        public static TrashBag TrashBag()
        {
            TrashBag bag = CarePrefabs.Item<TrashBag>(ItemID.Other_TrashBag, ItemType.Other, InteractableTypes.Default);
            bag.gameObject.AddComponent<GameObjectContext>();
            AbleToThrowOut throwOut = bag.gameObject.AddComponent<AbleToThrowOut>();
            Prefabs.SetField(throwOut, "_toContainer", true);
            Prefabs.SetField(throwOut, "_toBin", false);
            Placeholders.FillHierarchy(bag.gameObject);
            return bag;
        }

        /// <summary>
        /// The poop an animal leaves (AnimalSetting's Poop, plainly instantiated, so its context injects it): dirt of
        /// the shelter until a poop bag takes it; the pile's outline and the point the bag takes it from.
        /// </summary>
        public static Poop Poop()
        {
            Poop poop = CarePrefabs.Item<Poop>(ItemID.Other_Poop, ItemType.Other, InteractableTypes.Poop);
            GameObject root = poop.gameObject;
            root.AddComponent<GameObjectContext>();
            poop.Pickable = false;
            Prefabs.SetField(poop, "<TakingPoopBagPos>k__BackingField", Prefabs.Child<Transform>(root, "Taking Poop Bag Position"));
            Prefabs.Child<OutlineObject>(root, "Pile");
            Dirt(root, DirtType.Poop, false);
            Placeholders.FillHierarchy(root);
            return poop;
        }

        /// <summary>One more dropping of a poop (AnimalSetting's SinglePoop), a child of its pile: a model with its outline.</summary>
        public static GameObject SinglePoop()
        {
            GameObject dropping = PlayerLoop.CreatePrefab("Single Poop");
            dropping.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            dropping.AddComponent<OutlineObject>();
            return dropping;
        }

        /// <summary>Rubbish (a big or small piece): dirt of the shelter until it is thrown out into a bin.</summary>
        public static Interactable Rubbish(ItemID id)
        {
            Interactable rubbish = CarePrefabs.Item<Interactable>(id, ItemType.Other, InteractableTypes.Default);
            Dirt(rubbish.gameObject, DirtType.Rubbish, true);
            Placeholders.FillHierarchy(rubbish.gameObject);
            return rubbish;
        }

        /// <summary>
        /// What makes a thing the shelter's dirt (DirtManager counts it): thrown out into a bin, of its kind; lying in a
        /// cage it dirties the cage (CageDirtying), poop as an excrement.
        /// </summary>
        private static void Dirt(GameObject root, DirtType type, bool toBin)
        {
            AbleToThrowOut dirt = root.AddComponent<AbleToThrowOut>();
            Prefabs.SetField(dirt, "<DirtType>k__BackingField", type);
            Prefabs.SetField(dirt, "_isRubbish", true);
            Prefabs.SetField(dirt, "_toBin", toBin);
            CageDirt(root, type == DirtType.Poop);
        }

        /// <summary>What dirties the cage a thing lies in (its location checker finds the cage), an excrement or not.</summary>
        public static void CageDirt(GameObject root, bool excrement)
        {
            Prefabs.SetField(root.AddComponent<CageDirtying>(), "<IsAnExcrement>k__BackingField", excrement);
        }

        /// <summary>
        /// The ball (thrown for a dog to fetch): its squeak, one colour (a blank material) on its one LOD's renderer; its
        /// body's mass and drag make the throw's impulse (800 ahead, 600 up) one of a few metres a second.
        /// </summary>
        public static BallToy Ball()
        {
            BallToy ball = HeldToy<BallToy>(ItemID.Toys_Ball, AnimalCraving.PlayBall);
            GameObject root = ball.gameObject;
            Rigidbody body = root.GetComponent<Rigidbody>();
            body.mass = 150f;
            body.drag = 0.5f;
            MeshRenderer model = Prefabs.Child<MeshRenderer>(root, "Model");
            LODGroup lod = root.AddComponent<LODGroup>();
            lod.SetLODs(new[] { new LOD(0f, new Renderer[] { model }) });
            Prefabs.SetField(ball, "_lod", lod);
            Prefabs.AddEntries(ball, "_materials", 1);
            Placeholders.FillHierarchy(root);
            return ball;
        }

        /// <summary>
        /// The laser pointer: its model with the beam's start, and the beam (a line) with its dot, which leaves the
        /// pointer when it wakes (the dot's grandparent).
        /// </summary>
        public static Laser Laser()
        {
            Laser laser = HeldToy<Laser>(ItemID.Toy_Laser, AnimalCraving.PlayLaser);
            GameObject root = laser.gameObject;
            Transform model = Prefabs.Child<Transform>(root, "Model");
            Prefabs.SetField(laser, "_model", model);
            Prefabs.SetField(laser, "_laserBeamStartPoint", Prefabs.Child<Transform>(model.gameObject, "Beam Start"));
            LineRenderer beam = Prefabs.Child<LineRenderer>(root, "Beam");
            beam.positionCount = 2;
            beam.gameObject.SetActive(false);
            Prefabs.SetField(laser, "_laserBeam", beam);
            Prefabs.SetField(laser, "_laserParent", beam.gameObject);
            Prefabs.SetField(laser, "_laserPoint", Prefabs.Child<Transform>(Prefabs.Child<Transform>(beam.gameObject, "Dot").gameObject, "Point"));
            Placeholders.FillHierarchy(root);
            return laser;
        }

        /// <summary>
        /// A toy the player plays with in hand (used where they look, or on the animal they aim at), which satisfies an
        /// animal's craving.
        /// </summary>
        private static T HeldToy<T>(ItemID id, AnimalCraving craving) where T : Interactable
        {
            T toy = CarePrefabs.Item<T>(id, ItemType.Toy, InteractableTypes.Default);
            toy.Interactions.Add(new Interaction("", InteractableTypes.Animal, InteractionTypes.UseHeld));
            toy.UsableWhileHolding = true;
            Prefabs.SetField(toy, "_animalCraving", craving);
            return toy;
        }

        /// <summary>The spring mouse a cat plays with: the spring that bounces when hit, the toy on it.</summary>
        public static CatSpringToy SpringToy()
        {
            CatSpringToy toy = Placed<CatSpringToy>(ItemID.Toys_Cat_SpringMouse, ItemType.Toy);
            toy.Clickable = true;
            Transform spring = Prefabs.Child<Transform>(toy.gameObject, "Spring");
            Prefabs.SetField(toy, "_spring", spring);
            Prefabs.SetField(toy, "_toy", Prefabs.Child<Transform>(spring.gameObject, "Mouse"));
            return toy;
        }

        /// <summary>The pillow a bored cat or dog lies down on.</summary>
        public static Pillow Pillow()
        {
            Pillow pillow = Placed<Pillow>(ItemID.Decoration_Pillow, ItemType.Decoration);
            pillow.InteractableType = InteractableTypes.Pillow;
            return pillow;
        }

        /// <summary>The cats' hut a bored cat or kitten walks into (at its walk-in point).</summary>
        public static AnimalHut Hut()
        {
            AnimalHut hut = Placed<AnimalHut>(ItemID.Decoration_Cat_Hut1Pink, ItemType.Decoration);
            hut.InteractableType = InteractableTypes.Hut;
            Prefabs.SetField(hut, "_animalTypes", new List<AnimalType> { AnimalType.Cat, AnimalType.Kitten });
            Transform walkIn = Prefabs.Child<Transform>(hut.gameObject, "Walk In Point");
            walkIn.localPosition = new Vector3(0f, 0f, 0.8f);
            Prefabs.SetField(hut, "_walkInPoint", walkIn);
            return hut;
        }

        /// <summary>A toy or a piece of furniture set down in the shelter, with its model.</summary>
        private static T Placed<T>(ItemID id, ItemType type) where T : Interactable
        {
            T item = CarePrefabs.Item<T>(id, type, InteractableTypes.Default);
            Prefabs.Child<MeshRenderer>(item.gameObject, "Model").sharedMaterial = new Material();
            Placeholders.FillHierarchy(item.gameObject);
            return item;
        }

        /// <summary>
        /// An animal's own actions that use these things (on children, as its AI looks them up), and its being patted
        /// (PattingAnimal, on the root in its context: the pet passed, its fun and trust while patted): pooping (where no
        /// litter box is, and a litter box's own action where one is; a cat's clip of it), begging the player who holds
        /// a snack (a horse its own way), when idle a cat or kitten playing with a spring toy and a dog or puppy chewing a
        /// toy (AnimalIdleActions composes the rest); and the clips of its controller they wait for: lying down on a pillow
        /// (or in a hut) and getting up, a cat's jump onto its hut's roof and down, chewing a toy (whose start and end clips
        /// tell the behaviour they are over).
        /// </summary>
        public static void AnimalActions(GameObject animal, AnimalType type)
        {
            AnimalAI ai = animal.GetComponent<AnimalAI>();
            animal.AddComponent<PattingAnimal>();
            Prefabs.SetField(ai, "_poopActionObj", Prefabs.Child<DoingPoop>(animal, "Poop Action").gameObject);
            GameObject snack = new GameObject("Ask For Snack Action", type == AnimalType.Horse ? typeof(HorseAskForSnackAction) : typeof(AskForSnackAction));
            snack.transform.SetParent(animal.transform, false);
            Prefabs.SetField(ai, "_interactWithPlayerHavingSnackObj", snack);
            Transform idle = Prefabs.Child<Transform>(animal, "Idle Actions");
            Prefabs.SetField(ai, "_idleScriptsParent", idle);
            // Its controller starts in its default state, Moving (where the code sends it back).
            animal.GetComponent<Animator>().Play("Moving");
            AnimatorClips clips = animal.GetComponent<AnimatorClips>()
                .AddBool("LieOnPillow", true, "Pillow Mid", 0.5f)
                .AddBool("LieOnPillow", false, "Pillow Out", 0.5f);
            AnimatorStateEnds ends = animal.AddComponent<AnimatorStateEnds>().Add("Pillow Out", 1f);
            if (type == AnimalType.Cat || type == AnimalType.Kitten)
            {
                Prefabs.Child<PlayWithSpringToy>(idle.gameObject, "Play With Spring Toy");
                clips.AddBool("JumpOnHut", true, "Cat Hut Up Mid", 0.5f).AddBool("JumpOnHut", false, "Cat Hut Up Out", 0.5f);
                ends.Add("Cat Hut Up Out", 1f);
            }
            if (type == AnimalType.Dog || type == AnimalType.Puppy)
            {
                Prefabs.Child<PlayWithToy>(idle.gameObject, "Play With Toy");
                ends.Add("Take Ball", 1f);
                // Their events go to the behaviour, on the model.
                animal.GetComponentInChildren<AnimalBehaviourController>().gameObject.AddComponent<AnimatorClips>()
                    .AddBool("PlayToy", true, null, 0f, (1f, nameof(AnimalBehaviourController.SetAnimationFinished), "First"))
                    .AddBool("PlayToy", false, null, 0f, (1f, nameof(AnimalBehaviourController.SetAnimationFinished), "Second"));
            }
            if (type == AnimalType.Cat)
            {
                // Its use of a litter box ends as the clip does.
                ends.Add("UseLitterBox", 2f);
            }
            AnimalIdleActions.Compose(animal, type, idle, ends);
        }
    }
}

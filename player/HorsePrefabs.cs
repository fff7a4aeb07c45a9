using System.Collections.Generic;
using Game.Databases.Upgrades;
using Knife.HDRPOutline.Core;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the horses add-on brings to the shelter, composed as Prefabs does: the horse take-in (its van with the
    /// horse carrier, whose horse walks down the ramp in its halter) and the horse items ItemsFiles lists under
    /// "Prefabs/&lt;id&gt;" (brush, comb, hay, troughs, salt cube, shovel, poop bag, poop, halter, styling set), each
    /// marked as the add-on's.
    /// </summary>
    public static class HorsePrefabs
    {
        /// <summary>Registers the horse items' prefabs by their Resources path, and the halter's lead the bridles spawn.</summary>
        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Hygiene_HorseBrush, () => Brush<HorseBrush>(ItemID.Hygiene_HorseBrush).gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Hygiene_HorseComb, () => Brush<HorseComb>(ItemID.Hygiene_HorseComb).gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_HorseFeedHay, () => Hay().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_FeedTrough, () => FeedTrough().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_WateringTrough, () => WateringTrough().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_SaltCube, () => SaltCube().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Hygiene_HorseShovel, () => Shovel().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Hygiene_HorsePoopBag, () => PoopBag().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_HorsePoop, () => Poop().gameObject);
            Resources.RegisterPrefab("Prefabs/Horse Poop Single", () => PoopPiece());
            Resources.RegisterPrefab("Prefabs/Halter", () => Halter().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_LeadingHarness, () => LeadingHarness().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Accessories_StylingSet, () => StylingSet(Prefabs.New<Cage>("Horse Box")).gameObject);
        }

        /// <summary>
        /// The horse take-in, at the horse shelter's front: the controller (its van's way to the gates, in once they are
        /// open, and away) and its van, which brings the horse carrier; the AdoptionManager lists the controller.
        /// </summary>
        public static TakeInController TakeIn(Scenes.SceneKit scene)
        {
            TakeInController takeIn = Prefabs.TakeIn(scene, "Horse Take In", Object.FindObjectOfType<AdoptionManager>(), "Horse Van", out HorseVan van,
                AnimalType.Horse);
            takeIn.transform.position = ExpandPrefabs.HorseAreaPosition + new Vector3(36f, 0f, -2f);
            Transform point = Prefabs.Child<Transform>(van.gameObject, "Horse Carrier Point");
            point.localPosition = new Vector3(0f, 0f, -2f);
            Prefabs.SetField(van, "_horseCarrierPoint", point);
            Prefabs.SetField(van, "_horseCarrierPrefab", Carrier().gameObject);
            return takeIn;
        }

        /// <summary>
        /// The horse carrier (the van's back): opened by the player, its ramp clip walks the horse out along the path in
        /// a halter, then the player is handed the lead.
        /// </summary>
        public static HorseCarrier Carrier()
        {
            GameObject root = PlayerLoop.CreatePrefab("Horse Carrier");
            HorseCarrier carrier = root.AddComponent<HorseCarrier>();
            carrier.InteractableType = InteractableTypes.Carrier;
            root.AddComponent<Animator>();
            root.AddComponent<AnimatorClips>()
                .Add("Open", (0.5f, nameof(HorseCarrier.HorseComeOutFromCarrier)), (5f, nameof(BaseCarrier.FinishAnimation)));
            root.AddComponent<AudioSource>();
            root.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
            Prefabs.SetField(carrier, "_playerPoint", Prefabs.Child<Transform>(root, "Player Point"));
            Prefabs.SetField(carrier, "_animalTarget", Prefabs.Child<Transform>(root, "Animal Target"));
            Transform[] path = new Transform[2];
            for (int i = 0; i < path.Length; i++)
            {
                path[i] = Prefabs.Child<Transform>(root, "Walk Down Point " + (i + 1));
                path[i].localPosition = new Vector3(0f, 0f, 3f * (i + 1));
            }
            Prefabs.SetField(carrier, "_walkDownPath", path);
            Prefabs.SetField(carrier, "_horseBridle", Resources.Load<GameObject>("Prefabs/" + ItemID.Other_LeadingHarness));
            Prefabs.SetField(carrier, "_horseRampHologram", Prefabs.Child<Transform>(root, "Ramp Hologram").gameObject);
            Prefabs.SetField(carrier, "_horseMovementCurve", AnimationCurve.Linear(0f, 1f, 1f, 1f));
            Prefabs.SetField(carrier, "_possibleAnimalTypes", new List<AnimalType> { AnimalType.Horse });
            Placeholders.FillHierarchy(root);
            return carrier;
        }

        /// <summary>
        /// A horse item's root (Prefabs.Item): its ItemInfo (the add-on's, for the horse shelter) with its checker, a body,
        /// a model child, the T on it. A prefab, or a part of the parent given.
        /// </summary>
        private static T Item<T>(ItemID id, ItemType type, InteractableTypes interactable, Transform parent = null) where T : Interactable
        {
            T item = Prefabs.Item<T>(id, type, interactable, Vector3.one, dlc: DLCName.Horses, shelter: DestinedShelter.HorseShelter, parent: parent);
            GameObject model = new GameObject("Model", typeof(MeshFilter), typeof(MeshRenderer));
            model.transform.SetParent(item.transform, false);
            model.GetComponent<MeshRenderer>().sharedMaterial = new Material();
            return item;
        }

        /// <summary>
        /// The horse brush or comb: held and moved over a horse (usable mode), its comb collider reaches the mane and
        /// tail; its model is a child, which it scales while brushing.
        /// </summary>
        public static T Brush<T>(ItemID id) where T : BrushingTool
        {
            T brush = Item<T>(id, ItemType.Higiene, InteractableTypes.WashingTool);
            brush.gameObject.AddComponent<SpongeMove>();
            Prefabs.SetField(brush, "_comb", Prefabs.Child<CapsuleCollider>(brush.gameObject, "Comb"));
            brush.Interactions.Add(new Interaction("", InteractableTypes.Animal, InteractionTypes.EnterUsableMode, false, CursorType.Press));
            Placeholders.FillHierarchy(brush.gameObject);
            return brush;
        }

        /// <summary>Hay set down where horses are: a hungry horse eats it in bites (an accessory to the animals' queries).</summary>
        public static Hay Hay()
        {
            Hay hay = Item<Hay>(ItemID.Other_HorseFeedHay, ItemType.Accessorie, InteractableTypes.Default);
            Placeholders.FillHierarchy(hay.gameObject);
            return hay;
        }

        /// <summary>The salt cube: a bored horse licks it (an accessory to the animals' queries).</summary>
        public static SaltBlock SaltCube()
        {
            SaltBlock salt = Item<SaltBlock>(ItemID.Other_SaltCube, ItemType.Accessorie, InteractableTypes.Default);
            Placeholders.FillHierarchy(salt.gameObject);
            return salt;
        }

        /// <summary>
        /// A trough (built in the horse run in build mode, an accessory to the animals' queries): its furniture part and
        /// two slots, children each with the point a horse stands at.
        /// </summary>
        private static T Trough<T, TSlot>(ItemID id, InteractableTypes interactable, out List<TSlot> slots) where T : Interactable where TSlot : MonoBehaviour
        {
            T trough = Item<T>(id, ItemType.Accessorie, interactable);
            GameObject root = trough.gameObject;
            root.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.8f);
            Furniture furniture = root.AddComponent<Furniture>();
            Prefabs.SetField(furniture, "_info", root.GetComponent<ItemInfo>());
            Prefabs.SetField(furniture, "_compatibleBuildings", new[] { ItemID.Building_HorseFreeRunlvl1 });
            Prefabs.SetField(furniture, "_modelHolder", root.transform.Find("Model"));
            slots = new List<TSlot>();
            for (int i = 0; i < 2; i++)
            {
                TSlot slot = Prefabs.Child<TSlot>(root, "Slot " + (i + 1));
                slot.transform.localPosition = new Vector3(i == 0 ? -0.6f : 0.6f, 0f, 0.8f);
                Transform point = Prefabs.Child<Transform>(slot.gameObject, "Go To Point");
                point.localPosition = new Vector3(0f, 0f, 1.2f);
                Prefabs.SetField(slot, "_goToTransform", point);
                slots.Add(slot);
            }
            return trough;
        }

        /// <summary>The feed trough: a horse eats from one of its slots (full as built, the bowl's default).</summary>
        public static FoodTrough FeedTrough()
        {
            FoodTrough trough = Trough<FoodTrough, EatingTroughSlot>(ItemID.Furniture_FeedTrough, InteractableTypes.FoodTrough, out List<EatingTroughSlot> slots);
            Prefabs.SetField(trough, "_eatingTroughSlots", slots);
            Prefabs.SetField(trough, "_foodObj", Prefabs.Child<Transform>(trough.gameObject, "Food"));
            Prefabs.SetField(trough, "_eatingParticle", Prefabs.Child<ParticleSystem>(trough.gameObject, "Eating Particle"));
            Prefabs.SetField(trough, "_dropPos", Prefabs.Child<Transform>(trough.gameObject, "Drop Position").gameObject);
            trough.gameObject.AddComponent<Animator>();
            Placeholders.FillHierarchy(trough.gameObject);
            return trough;
        }

        /// <summary>The watering trough: a horse drinks at one of its slots; used, its tap fills it (a water surface that rises).</summary>
        public static WateringTrough WateringTrough()
        {
            WateringTrough trough = Trough<WateringTrough, WateringTroughSlot>(ItemID.Furniture_WateringTrough, InteractableTypes.Default, out List<WateringTroughSlot> slots);
            trough.Pickable = false;
            trough.Clickable = true;
            Prefabs.SetField(trough, "_wateringTroughSlots", slots);
            Prefabs.SetField(trough, "_tapObjectTransform", Prefabs.Child<Transform>(trough.gameObject, "Tap"));
            Prefabs.SetField(trough, "_waterParticle", Prefabs.Child<ParticleSystem>(trough.gameObject, "Water Particle"));
            Prefabs.SetField(trough, "_waterObject", Prefabs.Child<Transform>(trough.gameObject, "Water"));
            Prefabs.SetField(trough, "_maxWaterYpos", 0.4f);
            Placeholders.FillHierarchy(trough.gameObject);
            return trough;
        }

        /// <summary>The horse shovel: it takes up a heap of horse poop and throws it into a poop bag (the heap it holds shown).</summary>
        public static HorsePoopShovel Shovel()
        {
            HorsePoopShovel shovel = Item<HorsePoopShovel>(ItemID.Hygiene_HorseShovel, ItemType.Higiene, InteractableTypes.Default);
            Prefabs.SetField(shovel, "_audioSrc", shovel.gameObject.AddComponent<AudioSource>());
            GameObject dirt = Prefabs.Hidden(shovel.gameObject, "Dirt");
            Prefabs.SetField(shovel, "_dirtObject", dirt);
            shovel.Interactions.Add(new Interaction("", InteractableTypes.HorsePoop, InteractionTypes.UseBoth));
            shovel.Interactions.Add(new Interaction("", InteractableTypes.HorsePoopBag, InteractionTypes.UseBoth));
            Placeholders.FillHierarchy(shovel.gameObject);
            return shovel;
        }

        /// <summary>The horse poop bag: it takes the shovel's heaps (opened while one goes in) and swells with them.</summary>
        public static HorsePoopBag PoopBag()
        {
            HorsePoopBag bag = Item<HorsePoopBag>(ItemID.Hygiene_HorsePoopBag, ItemType.Higiene, InteractableTypes.HorsePoopBag);
            GameObject models = bag.transform.Find("Model").gameObject;
            Prefabs.SetField(bag, "_modelsParent", models);
            Prefabs.SetField(bag, "_closedBag", Prefabs.Child<Transform>(models, "Closed").gameObject);
            Prefabs.SetField(bag, "_openedBag", Prefabs.Child<Transform>(models, "Opened").gameObject);
            Prefabs.SetField(bag, "_maxPoopAmount", 2);
            Prefabs.SetField(bag, "<ReferenceShovelPosition>k__BackingField", Prefabs.Child<Transform>(bag.gameObject, "Shovel Position"));
            Placeholders.FillHierarchy(bag.gameObject);
            return bag;
        }

        /// <summary>
        /// A heap of horse poop (AnimalSetting's, plainly instantiated by a pooping horse, so its context injects it): its
        /// main heap, outlined, and where a bag takes it from; the shovel takes it up, not the hands. An excrement, as
        /// the horse litter asks of a box (CageDirtying).
        /// </summary>
        public static HorsePoop Poop()
        {
            HorsePoop poop = Item<HorsePoop>(ItemID.Other_HorsePoop, ItemType.Other, InteractableTypes.HorsePoop);
            poop.gameObject.AddComponent<Zenject.GameObjectContext>();
            poop.Pickable = false;
            GameObject main = poop.transform.Find("Model").gameObject;
            main.AddComponent<OutlineObject>();
            Prefabs.SetField(poop, "_mainPoopObject", main);
            Prefabs.SetField(poop, "<TakingPoopBagPos>k__BackingField", Prefabs.Child<Transform>(poop.gameObject, "Taking Poop Bag Position"));
            CareItemPrefabs.CageDirt(poop.gameObject, true);
            Placeholders.FillHierarchy(poop.gameObject);
            return poop;
        }

        /// <summary>One more piece a pooping horse lets fall on its heap (AnimalSetting's single horse poops): its outlined model.</summary>
        public static GameObject PoopPiece()
        {
            GameObject piece = PlayerLoop.CreatePrefab("Horse Poop Single");
            piece.AddComponent<MeshFilter>();
            piece.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            piece.AddComponent<OutlineObject>();
            Placeholders.FillHierarchy(piece);
            return piece;
        }

        /// <summary>
        /// The halter's lead (what a bridle spawns when the player leads its horse): held by the player, the bound horse
        /// walks after; used on the horse, it lets it go.
        /// </summary>
        public static Halter Halter()
        {
            GameObject root = PlayerLoop.CreatePrefab("Halter");
            root.AddComponent<Rigidbody>();
            root.AddComponent<BoxCollider>();
            Halter halter = root.AddComponent<Halter>();
            halter.InteractableType = InteractableTypes.Leash;
            halter.Interactions.Add(new Interaction("", InteractableTypes.Animal, InteractionTypes.UseBoth));
            Placeholders.FillHierarchy(root);
            return halter;
        }

        /// <summary>The halter (the leading harness): put on a horse's head, used it gives the player the horse's lead.</summary>
        public static BridleHalter LeadingHarness()
        {
            BridleHalter bridle = Item<BridleHalter>(ItemID.Other_LeadingHarness, ItemType.Other, InteractableTypes.HorseBridle);
            Prefabs.SetField(bridle, "_baseCollider", bridle.GetComponent<BoxCollider>());
            Prefabs.SetField(bridle, "_onHorseCollider", Prefabs.Child<BoxCollider>(bridle.gameObject, "On Horse Collider"));
            Prefabs.SetField(bridle, "_halterToSpawn", Resources.Load<GameObject>("Prefabs/Halter").GetComponent<Halter>());
            Placeholders.FillHierarchy(bridle.gameObject);
            return bridle;
        }

        /// <summary>
        /// The styling set of a horse box (a part of the box given as parent, which brings it back with a save; else the
        /// prefab ItemsFiles lists, whose box is a blank one): used while its box holds a horse, it poses the horse in the
        /// box facing the set and opens the appearance view, whose canvas's buttons step the horse's mane and tail through
        /// the manes and tails there are (blank art; its camera is blank too).
        /// </summary>
        public static HorseStylizationSet StylingSet(Cage box, Transform parent = null)
        {
            HorseStylizationSet set = Item<HorseStylizationSet>(ItemID.Accessories_StylingSet, ItemType.Accessorie, InteractableTypes.Default, parent);
            // A box's set is fixed to it: not carried off, and saved with the box.
            set.Pickable = set.GetComponent<ItemInfo>().CanBeSaved = parent == null;
            Prefabs.SetField(set, "_horseBox", box);
            HorsePoseAction pose = Prefabs.Child<HorsePoseAction>(set.gameObject, "Pose Action");
            Prefabs.SetField(pose, "_goToPoint", box.transform);
            Prefabs.SetField(pose, "_lookAtPoint", set.transform);
            Prefabs.SetField(set, "_poseActionObject", pose.gameObject);
            Prefabs.SetField(set, "_manesDatabase", DlcPrefabs.HairDatabase<HorseManesDatabase>("Mane"));
            Prefabs.SetField(set, "_tailsDatabase", DlcPrefabs.HairDatabase<HorseTailsDatabase>("Tail"));
            GameObject canvas = Prefabs.Child<Transform>(set.gameObject, "Canvas").gameObject;
            foreach ((string button, string method, int step) in new[] { ("Next Mane", nameof(HorseStylizationSet.ChangeMane), 1),
                ("Previous Mane", nameof(HorseStylizationSet.ChangeMane), -1), ("Next Tail", nameof(HorseStylizationSet.ChangeTail), 1),
                ("Previous Tail", nameof(HorseStylizationSet.ChangeTail), -1) })
            {
                PersistentListener.Button(canvas, button, set, method, step);
            }
            canvas.SetActive(false);
            Prefabs.SetField(set, "_canvas", canvas);
            if (parent == null)
            {
                Placeholders.FillHierarchy(set.gameObject);
            }
            return set;
        }
    }
}

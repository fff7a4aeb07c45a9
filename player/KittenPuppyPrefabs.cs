using Game.Databases.Upgrades;
using UnityEngine;
using Zenject;

namespace Player
{
    /// <summary>
    /// What the kittens and puppies add-on's items are (ItemsFiles' "Prefabs/&lt;id&gt;"), composed as Prefabs does:
    /// the kittens' and the puppies' building with their playpens (the cages the shelter counts for them), the kitten
    /// and the puppy cage (a kitten put in through its KittenCageInteractable, a sliding door), the puppy washing shelf
    /// (an animal kept on it by its action) and the cleaning tissue; those three go in any building.
    /// </summary>
    public static class KittenPuppyPrefabs
    {
        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_KittenCage, () => Cage(ItemID.Furniture_KittenCage).gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_PuppyCage, () => Cage(ItemID.Furniture_PuppyCage).gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_ShelfPuppyWashing, () => WashingShelf().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Higiene_CleaningTissue, () => Tissue().gameObject);
            foreach (ItemID id in new[] { ItemID.Building_KittensBuildinglvl1, ItemID.Building_PuppyBuildinglvl1 })
            {
                Resources.RegisterPrefab("Prefabs/" + id, () => Prefabs.Building(id).gameObject);
            }
            foreach (ItemID id in new[] { ItemID.Furniture_KittenPlaypenlvl1, ItemID.Furniture_PuppyPlaypenlvl1 })
            {
                Resources.RegisterPrefab("Prefabs/" + id, () => Playpen(id).gameObject);
            }
        }

        /// <summary>
        /// What makes a building the kittens' or the puppies' building: the add-on's, a kitty or puppy building location;
        /// a furnished one bought in build mode stands with its playpens (a saved one is rebuilt as the shell).
        /// </summary>
        public static void Building(Building building, bool furnished)
        {
            bool kittens = building.Info.ID == ItemID.Building_KittensBuildinglvl1;
            Prefabs.SetField(building.Info, "<DLC>k__BackingField", DLCName.KittensAndPuppies);
            Location location = building.Locations[0];
            location.ThisLocation = kittens ? LocationType.KittyBuilding : LocationType.PuppyBuilding;
            for (int i = 0; furnished && i < Prefabs.EnclosureCages; i++)
            {
                CageFurniture pen = Playpen(kittens ? ItemID.Furniture_KittenPlaypenlvl1 : ItemID.Furniture_PuppyPlaypenlvl1, location.ItemsParent);
                pen.transform.localPosition = new Vector3(-4.5f + 3f * i, 0f, 2f);
            }
        }

        /// <summary>
        /// A playpen, the add-on's cage that the shelter counts for kittens or puppies (KittensCage, the kitten cage's, is
        /// counted for none): a cage as the cat's and the dog's (Prefabs.Cage), of the KittenCage or PuppyCage function, a
        /// KittyCage or PuppyCage location, set in its building. A prefab, or a live part of the building given as parent.
        /// </summary>
        public static CageFurniture Playpen(ItemID id, Transform parent = null)
        {
            bool kitten = id == ItemID.Furniture_KittenPlaypenlvl1;
            ModuleFunctionType function = kitten ? ModuleFunctionType.KittenCage : ModuleFunctionType.PuppyCage;
            CageFurniture pen = Prefabs.Cage(id, parent);
            Prefabs.SetField(pen.Info, "_function", function);
            Prefabs.SetField(pen.Info, "<DLC>k__BackingField", DLCName.KittensAndPuppies);
            Prefabs.SetField(pen, "_compatibleBuildings", new[] { kitten ? ItemID.Building_KittensBuildinglvl1 : ItemID.Building_PuppyBuildinglvl1 });
            Cage cage = (Cage)Prefabs.GetField(pen, "_cage");
            Prefabs.SetField(cage, "<FunctionType>k__BackingField", function);
            cage.GetComponent<Location>().ThisLocation = kitten ? LocationType.KittyCage : LocationType.PuppyCage;
            return pen;
        }

        /// <summary>
        /// A kitten's or a puppy's cage, with its own context (CageInstaller declares its location's door signal): the
        /// KittensCage (one place, where the animal sits) with the Location an animal is put in and the
        /// KittenCageInteractable that puts a held one there (clicked, it takes the held animal), and its door.
        /// </summary>
        public static CageFurniture Cage(ItemID id)
        {
            bool kitten = id == ItemID.Furniture_KittenCage;
            CageFurniture furniture = Prefabs.Furniture<CageFurniture>(id, kitten ? ModuleFunctionType.KittenCage : ModuleFunctionType.PuppyCage,
                DLCName.KittensAndPuppies, new Vector3(1f, 1f, 1f), ItemID.ANY);
            GameObject root = furniture.gameObject;
            root.AddComponent<GameObjectContext>();
            root.AddComponent<CageInstaller>();

            GameObject inside = new GameObject("Cage");
            inside.transform.SetParent(root.transform, false);
            KittensCage cage = inside.AddComponent<KittensCage>();
            BoxCollider area = inside.AddComponent<BoxCollider>();
            area.size = new Vector3(0.8f, 0.8f, 0.8f);
            area.isTrigger = true;
            Location location = inside.AddComponent<Location>();
            location.ThisLocation = kitten ? LocationType.KittyCage : LocationType.PuppyCage;
            location.MyRootObj = inside;
            Prefabs.SetField(location, "_itemInfo", furniture.Info);
            Prefabs.SetField(location, "_locationPriority", 1);
            Prefabs.SetField(location, "_itemsParentObj", Prefabs.Child<Transform>(inside, "Items"));
            furniture.Locations.Add(location);
            Prefabs.SetField(cage, "<FunctionType>k__BackingField", furniture.Info.Function);
            Prefabs.SetField(cage, "_audioSource", root.AddComponent<AudioSource>());
            Transform[] corners = new Transform[4];
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = Prefabs.Child<Transform>(inside, "Size Point " + (i + 1));
                corners[i].localPosition = new Vector3(i < 2 ? -0.3f : 0.3f, 0f, i % 2 == 0 ? -0.3f : 0.3f);
            }
            Prefabs.SetField(cage, "_sizePoints", corners);
            Prefabs.SetField(cage, "_animalStatuses", new System.Collections.Generic.List<AnimalStatusesPassive> { Prefabs.StatusCard(root) });
            Transform seat = Prefabs.Child<Transform>(inside, "Animal Position");
            seat.localPosition = new Vector3(0f, 0.1f, 0f);
            Prefabs.SetField(cage, "_animalPosition", seat);
            Prefabs.SetField(furniture, "_cage", cage);

            KittenCageInteractable put = inside.AddComponent<KittenCageInteractable>();
            put.InteractableType = InteractableTypes.KittensCage;
            put.Pickable = false;
            put.Clickable = true;
            Prefabs.SetField(put, "_kittensCage", cage);

            KittensDoor door = Prefabs.Child<KittensDoor>(root, "Door");
            door.transform.localPosition = new Vector3(0f, 0f, 0.5f);
            door.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.05f);
            door.InteractableType = InteractableTypes.Door;
            door.Pickable = false;
            door.Clickable = true;
            Prefabs.SetField(door, "_audio", door.gameObject.AddComponent<AudioSource>());
            Placeholders.FillHierarchy(root);
            return furniture;
        }

        /// <summary>
        /// The puppy washing shelf: clicked with an animal held, it keeps the animal at its place, still (its healing
        /// action), while the player cares for it.
        /// </summary>
        public static Furniture WashingShelf()
        {
            Furniture shelf = Prefabs.Furniture<Furniture>(ItemID.Furniture_ShelfPuppyWashing, ModuleFunctionType.Default, DLCName.KittensAndPuppies,
                new Vector3(1.2f, 0.9f, 0.6f), ItemID.ANY);
            GameObject root = shelf.gameObject;
            WashingPuppyShelf table = root.AddComponent<WashingPuppyShelf>();
            table.InteractableType = InteractableTypes.WashingPuppiesStation;
            table.Pickable = false;
            table.Clickable = true;
            Transform place = Prefabs.Child<Transform>(root, "Animal Position");
            place.localPosition = new Vector3(0f, 0.9f, 0f);
            Prefabs.SetField(table, "_animalPosition", place);
            Prefabs.SetField(table, "_animalAction", Prefabs.Child<HealingAction>(root, "Animal Action").gameObject);
            Placeholders.FillHierarchy(root);
            return shelf;
        }

        /// <summary>
        /// The cleaning tissue: rubbed over a puppy or a kitten it cleans it (a cat or a dog it refuses); its model, whose
        /// holder BrushingTool scales, is laid flat or held crumpled.
        /// </summary>
        public static PuppiesTissue Tissue()
        {
            GameObject root = PlayerLoop.CreatePrefab(ItemID.Higiene_CleaningTissue.ToString());
            Prefabs.Info(root, ItemID.Higiene_CleaningTissue, ItemType.Higiene, DLCName.KittensAndPuppies);
            root.AddComponent<Rigidbody>();
            root.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.05f, 0.2f);
            root.AddComponent<AudioSource>();
            root.AddComponent<SpongeMove>();
            GameObject model = Prefabs.Child<Transform>(root, "Model").gameObject;
            MeshRenderer laying = Prefabs.Child<MeshRenderer>(model, "Laying Tissue");
            MeshRenderer cleaning = Prefabs.Child<MeshRenderer>(model, "Tissue While Cleaning");
            laying.sharedMaterial = cleaning.sharedMaterial = new Material();
            PuppiesTissue tissue = root.AddComponent<PuppiesTissue>();
            tissue.InteractableType = InteractableTypes.WashingTool;
            tissue.MyRenderer = laying;
            tissue.Interactions.Add(new Interaction("", InteractableTypes.Animal, InteractionTypes.EnterUsableMode, false, CursorType.Press));
            Prefabs.SetField(tissue, "_layingTissue", laying.gameObject);
            Prefabs.SetField(tissue, "_tissueWhileCleaning", cleaning.gameObject);
            // Its strength as the brush's on a cat (the class's default, 0.002 a second, cleans nothing one can see).
            Prefabs.SetField(tissue, "_cleaningStrength", 10f);
            Placeholders.FillHierarchy(root);
            return tissue;
        }
    }
}

using Game.Databases.Upgrades;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The horse shelter's stable (the Horses add-on's), composed as Prefabs composes the cat and dog enclosures: the
    /// stable building (a Stable location) with its horse boxes (cages of the HorseStall function, each a HorseBox
    /// location with its styling set), the horse run (composed as the cat and dog runs), and what the horse shelter
    /// starts with: its stable and its computer.
    /// </summary>
    public static class StablePrefabs
    {
        /// <summary>
        /// What makes a building the stable: the add-on's, for the horse shelter, a Stable location; the starting stable
        /// and a furnished one bought in build mode stand with their horse boxes (a saved one is rebuilt as the shell).
        /// </summary>
        public static void Stable(Building stable, bool withBoxes)
        {
            HorseBuilding(stable);
            Location location = stable.Locations[0];
            location.ThisLocation = LocationType.Stable;
            for (int i = 0; withBoxes && i < StableBoxes; i++)
            {
                CageFurniture box = Prefabs.Cage(ItemID.Furniture_HorseBoxlvl1, location.ItemsParent);
                box.transform.localPosition = new Vector3(-2f + 4f * i, 0f, 2f);
            }
        }

        /// <summary>
        /// What makes a building the horse run: the add-on's, for the horse shelter, a HorseRun location, where a led horse
        /// is let off, the troughs stand and the horses play.
        /// </summary>
        public static void Run(Building run)
        {
            HorseBuilding(run);
            run.Locations[0].ThisLocation = LocationType.HorseRun;
        }

        private static void HorseBuilding(Building building)
        {
            Prefabs.SetField(building.Info, "destinedDestinedShelter", DestinedShelter.HorseShelter);
            Prefabs.SetField(building.Info, "<DLC>k__BackingField", DLCName.Horses);
        }

        /// <summary>How many horse boxes a stable holds.</summary>
        public const int StableBoxes = 2;

        /// <summary>
        /// What makes a cage a horse box: the add-on's; the collider that fills it while it is dragged; its styling set,
        /// which styles the horse in this box.
        /// </summary>
        public static void Box(HorseBoxFurniture box, Cage cage)
        {
            Prefabs.SetField(box.Info, "<DLC>k__BackingField", DLCName.Horses);
            BoxCollider inside = Prefabs.Child<BoxCollider>(box.gameObject, "Inside Collider");
            inside.size = new Vector3(3f, 2.5f, 3f);
            inside.enabled = false;
            Prefabs.SetField(box, "_insideCollider", inside);
            HorseStylizationSet set = HorsePrefabs.StylingSet(cage, box.transform);
            set.transform.localPosition = new Vector3(1.4f, 1f, -1.4f);
        }

        /// <summary>
        /// The horse shelter's own parts, shown only with the add-on (ShowDLCObjects): the stable it starts with
        /// (OnStartGame's horse building, with its boxes) and its computer, a second one of the shelter's (its photos app
        /// too, printing on the shelter's printer): sitting at it the player is in the horse shelter, so its take-in lists
        /// the horses and its build mode builds there.
        /// </summary>
        public static void HorseShelter(Scenes.SceneKit scene)
        {
            ShowDLCObjects shown = scene.Add<ShowDLCObjects>("Horse Shelter");
            Building stable = Prefabs.Building(ItemID.Building_Stablelvl1, scene);
            stable.transform.position = ExpandPrefabs.HorseAreaPosition + new Vector3(30f, 0f, 30f);
            Prefabs.SetField(Object.FindObjectOfType<OnStartGame>(), "_buildingOnStartHorses", stable.gameObject);
            ComputerManager computer = Prefabs.Computer(scene);
            computer.transform.position = ExpandPrefabs.HorseAreaPosition + new Vector3(45f, 0f, 10f);
            SceneManagers.ComputerNotifications(computer.gameObject);
            ComputerScreens.Add(computer.gameObject);
            ComputerApps.Add(computer);
            PhotoPrefabs.PhotoScreens(computer.GetComponentInChildren<ComputerPhotosList>(true), Object.FindObjectOfType<Printer>());
            ExpandPrefabs.Tickets(computer.GetComponent<ComputerShopList>());
            Prefabs.SetField(shown, "_dlcObjects", new[] { HorsesOnly(stable.gameObject), HorsesOnly(computer.gameObject) });
        }

        private static DLCBlockade HorsesOnly(GameObject part)
        {
            DLCBlockade blockade = new DLCBlockade();
            Prefabs.SetField(blockade, "_dlcName", DLCName.Horses);
            Prefabs.SetField(blockade, "_icon", part);
            return blockade;
        }
    }
}

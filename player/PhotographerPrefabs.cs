using System.Collections.Generic;
using Game.Databases.Upgrades;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What the photographer add-on adds (ItemsFiles' "Prefabs/&lt;id&gt;"), composed as Prefabs does: the photo
    /// studio (its location is the photography building) and its furniture, the camera tripod, the softbox light, the
    /// wall monitor showing the tripods' cameras and the lifting photo table; their entries in the build menu, with
    /// the kittens and puppies add-on's furniture.
    /// </summary>
    public static class PhotographerPrefabs
    {
        private static readonly ItemID[] StudioBuildings = { ItemID.Building_PhotographerLvl1 };

        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Building_PhotographerLvl1, () => Studio().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_CameraTripod, () => Tripod().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_Softbox, () => Softbox().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_WallMonitor, () => WallMonitor().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_PhotoTable, () => PhotoTable().gameObject);
        }

        /// <summary>
        /// The build menu's entries for the add-ons' studio (with the buildings) and furniture (with the furniture), each
        /// shown only with its add-on.
        /// </summary>
        public static void BuildMenu()
        {
            CategoryObject[] categories = Object.FindObjectsOfType<CategoryObject>(true);
            CategoryObject buildings = System.Array.Find(categories, c => c.name == "Buildings");
            CategoryObject furniture = System.Array.Find(categories, c => c.name == "Furniture");
            foreach (ItemID id in new[]
            {
                ItemID.Building_PhotographerLvl1, ItemID.Furniture_CameraTripod, ItemID.Furniture_Softbox, ItemID.Furniture_WallMonitor,
                ItemID.Furniture_PhotoTable, ItemID.Furniture_KittenCage, ItemID.Furniture_PuppyCage, ItemID.Furniture_ShelfPuppyWashing
            })
            {
                Placeable item = Resources.Load<GameObject>("Prefabs/" + id).GetComponent<Placeable>();
                BuildMenuPrefabs.BuyButton(item is Building ? buildings : furniture, item, item);
            }
        }

        /// <summary>The photo studio: a building whose location (a trigger box over its floor) is the photography building.</summary>
        public static Building Studio()
        {
            Building studio = Prefabs.Building(ItemID.Building_PhotographerLvl1);
            Prefabs.SetField(studio, "_buildingType", BuildingType.Photograph);
            Prefabs.SetField(studio.Info, "<DLC>k__BackingField", DLCName.Photographer);
            studio.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 10f);
            Location location = studio.Locations[0];
            location.ThisLocation = LocationType.PhotographyBuilding;
            BoxCollider area = location.gameObject.AddComponent<BoxCollider>();
            area.size = new Vector3(10f, 4f, 10f);
            area.isTrigger = true;
            return studio;
        }

        /// <summary>The tripod: clicked with a camera held, it takes the camera at its mount (the camera then used from it).</summary>
        public static Furniture Tripod()
        {
            Tripod tripod = Clicked<Tripod>(ItemID.Furniture_CameraTripod, new Vector3(0.5f, 1.5f, 0.5f));
            tripod.InteractableType = InteractableTypes.Tripod;
            Transform mount = Prefabs.Child<Transform>(tripod.gameObject, "Camera Position");
            mount.localPosition = new Vector3(0f, 1.5f, 0f);
            Prefabs.SetField(tripod, "_cameraPosition", mount);
            Placeholders.FillHierarchy(tripod.gameObject);
            return tripod.GetComponent<Furniture>();
        }

        /// <summary>
        /// The softbox: clicked, its panel opens (colour buttons, colour, shade and intensity sliders, the light switch,
        /// its head's lift and turn, close); its head is the one segment its lift moves.
        /// </summary>
        public static Furniture Softbox()
        {
            Softbox softbox = Clicked<Softbox>(ItemID.Furniture_Softbox, new Vector3(0.6f, 1.8f, 0.6f));
            GameObject root = softbox.gameObject;
            GameObject head = Prefabs.Child<Transform>(root, "Head").gameObject;
            Prefabs.SetField(softbox, "_light", Prefabs.Child<Light>(head, "Light"));
            Prefabs.SetField(softbox, "_furnitureLift", Lift(root, head, true));
            Prefabs.SetField(softbox, "_cameraController", Prefabs.Child<ItemCameraController>(root, "Camera Controller"));
            Prefabs.SetField(softbox, "_audioColorSrc", Prefabs.Child<AudioSource>(root, "Colour Audio"));
            Prefabs.SetField(softbox, "_audioLightSrc", Prefabs.Child<AudioSource>(root, "Light Audio"));
            Gradient colours = new Gradient();
            colours.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.green, 0.5f), new GradientColorKey(Color.blue, 1f) },
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            Gradient shades = new Gradient();
            shades.SetKeys(new[] { new GradientColorKey(Color.black, 0f), new GradientColorKey(Color.white, 0.5f), new GradientColorKey(Color.white, 1f) },
                new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            Prefabs.SetField(softbox, "_customColorGradient", colours);
            Prefabs.SetField(softbox, "_blackWhiteGradient", shades);

            GameObject canvas = Canvas(softbox);
            List<Button> presets = new List<Button>();
            foreach ((string name, Color colour) in new[] { ("White", Color.white), ("Red", Color.red), ("Blue", Color.blue) })
            {
                Button preset = Prefabs.Child<Button>(canvas, name + " Button");
                preset.image = preset.gameObject.AddComponent<Image>();
                preset.image.color = colour;
                presets.Add(preset);
            }
            Prefabs.SetField(softbox, "_colors", presets.ToArray());
            Prefabs.SetField(softbox, "_colorsSlider", Slider(canvas, "Colour Slider", softbox, nameof(global::Softbox.UpdateCustomColor)));
            Prefabs.SetField(softbox, "_blackWhiteSlider", Slider(canvas, "Shade Slider", softbox, nameof(global::Softbox.UpdateCustomColor)));
            Prefabs.SetField(softbox, "_intensitySlider", Slider(canvas, "Intensity Slider", softbox, nameof(global::Softbox.UpdateCustomIntensity)));
            Prefabs.SetField(softbox, "_imagesToUpdateByColor", new[] { Prefabs.Child<Image>(canvas, "Custom Colour") });
            PersistentListener.Button(canvas, "Light Button", softbox, nameof(global::Softbox.ToggleLight));
            PersistentListener.Button(canvas, "Lift Up Button", softbox, nameof(global::Softbox.LiftUp), 0);
            PersistentListener.Button(canvas, "Lift Down Button", softbox, nameof(global::Softbox.LiftDown), 0);
            PersistentListener.Button(canvas, "Turn Left Button", softbox, nameof(global::Softbox.RotateLeft), 0);
            PersistentListener.Button(canvas, "Turn Right Button", softbox, nameof(global::Softbox.RotateRight), 0);
            PersistentListener.Button(canvas, "Stop Button", softbox, nameof(global::Softbox.ResetMovement));
            PersistentListener.Button(canvas, "Close Button", softbox, nameof(global::Softbox.EndUse));
            Placeholders.FillHierarchy(root);
            return softbox.GetComponent<Furniture>();
        }

        /// <summary>
        /// The wall monitor: it shows the camera of a tripod in the studio while the player is there; clicked, its panel
        /// opens (the next and previous camera, close).
        /// </summary>
        public static Furniture WallMonitor()
        {
            MonitorWall monitor = Clicked<MonitorWall>(ItemID.Furniture_WallMonitor, new Vector3(1.6f, 0.9f, 0.1f));
            GameObject root = monitor.gameObject;
            Prefabs.SetField(monitor, "_monitorScreen", Prefabs.Child<Transform>(root, "Screen").gameObject);
            Prefabs.SetField(monitor, "_monitorBackground", Prefabs.Child<Transform>(root, "Background").gameObject);
            Prefabs.SetField(monitor, "_cameraController", Prefabs.Child<ItemCameraController>(root, "Camera Controller"));
            GameObject canvas = Canvas(monitor);
            Prefabs.SetField(monitor, "_changeCameraArrows", Prefabs.Child<Transform>(canvas, "Arrows").gameObject);
            PersistentListener.Button(canvas, "Next Camera Button", monitor, nameof(MonitorWall.NextCamera));
            PersistentListener.Button(canvas, "Previous Camera Button", monitor, nameof(MonitorWall.PreviousCamera));
            PersistentListener.Button(canvas, "Close Button", monitor, nameof(MonitorWall.EndUse));
            Placeholders.FillHierarchy(root);
            return monitor.GetComponent<Furniture>();
        }

        /// <summary>
        /// The photo table: its top (which carries what is put on it) is the segment its lift raises and lowers, from the
        /// buttons of its panel.
        /// </summary>
        public static Furniture PhotoTable()
        {
            Furniture furniture = Prefabs.Furniture<Furniture>(ItemID.Furniture_PhotoTable, ModuleFunctionType.PhotoTable, DLCName.Photographer,
                new Vector3(1.2f, 0.8f, 0.8f), StudioBuildings);
            GameObject root = furniture.gameObject;
            PhotoTableTop top = Prefabs.Child<PhotoTableTop>(root, "Table Top");
            top.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.05f, 0.8f);
            PhotoTable table = root.AddComponent<PhotoTable>();
            Prefabs.SetField(table, "_furnitureLift", Lift(root, top.gameObject, false));
            GameObject canvas = Prefabs.Child<Transform>(root, "Canvas").gameObject;
            PersistentListener.Button(canvas, "Lift Up Button", table, nameof(global::PhotoTable.LiftUpAll));
            PersistentListener.Button(canvas, "Lift Down Button", table, nameof(global::PhotoTable.LiftDownAll));
            PersistentListener.Button(canvas, "Stop Button", table, nameof(global::PhotoTable.ResetMovement));
            Placeholders.FillHierarchy(root);
            return furniture;
        }

        /// <summary>A piece of the studio's furniture with the T the player clicks on its root.</summary>
        private static T Clicked<T>(ItemID id, Vector3 size) where T : Interactable
        {
            Furniture furniture = Prefabs.Furniture<Furniture>(id, ModuleFunctionType.Default, DLCName.Photographer, size, StudioBuildings);
            T part = furniture.gameObject.AddComponent<T>();
            part.Pickable = false;
            part.Clickable = true;
            return part;
        }

        /// <summary>The panel (hidden until used) its use opens.</summary>
        private static GameObject Canvas(Interactable owner)
        {
            GameObject canvas = Prefabs.Hidden(owner.gameObject, "Canvas");
            Prefabs.SetField(owner, "_canvas", canvas);
            return canvas;
        }

        /// <summary>A furniture's lift with one segment (raised between 0.5 m and 1.5 m a tenth at a time; turned 15° a step when it turns).</summary>
        private static FurnitureLift Lift(GameObject root, GameObject segment, bool turns)
        {
            FurnitureLift lift = root.AddComponent<FurnitureLift>();
            Prefabs.SetField(lift, "_furnitureSegments", new List<FurnitureSegment>
            {
                new FurnitureSegment { SegmentObject = segment, IsLiftable = true, LiftSpeed = 0.1f, LowestPoint = 0.5f, HighestPoint = 1.5f, IsRotatable = turns, RotateX = 15f, RotateY = 15f }
            });
            return lift;
        }

        /// <summary>A slider of a prefab's panel, wired to the target's method as in the inspector.</summary>
        private static Slider Slider(GameObject parent, string name, Component target, string method)
        {
            Slider slider = Prefabs.Child<Slider>(parent, name);
            PersistentListener.Add(slider, target, method);
            return slider;
        }
    }
}

using System.Linq;
using Game.Databases.Upgrades;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The taking in of animals: the computer's take-in screen (its take-in button, the naming panel, the offer
    /// panels' extend button), where each kind of animal may be put down, and the crocodile that sometimes turns up
    /// in an empty cage.
    /// </summary>
    public static class TakeInPrefabs
    {
        /// <summary>
        /// The take-in screen of the computer (an app window, hidden until the desktop's icon shows it): the offers' list
        /// (a toggle group: one offer chosen at a time) and the take-in button (ComputerManager.Adopt); the naming panel (hidden; its name field, Apply and Cancel, its
        /// Hide clip), and on the offer panel prefab the extend button.
        /// </summary>
        public static void TakeInScreen(ComputerManager computer)
        {
            GameObject root = computer.gameObject;
            GameObject screen = Prefabs.Child<Transform>(root, "Take In Screen").gameObject;
            Prefabs.SetField(root.GetComponent<ComputerAnimalListToAdopt>(), "_panelParent", Prefabs.Child<ToggleGroup>(screen, "Offers").transform);
            Button takeIn = Prefabs.Button(screen, "Take In Button", computer.Adopt);
            Prefabs.SetField(computer, "_takeInButton", takeIn);
            ComputerApps.App(screen);

            SetPetNamePanel naming = Prefabs.Child<SetPetNamePanel>(root, "Set Pet Name Panel");
            Prefabs.SetField(naming, "_enterNameNotificationInputField", Prefabs.Child<TMP_InputField>(naming.gameObject, "Name Field"));
            Prefabs.Button(naming.gameObject, "Apply Button", naming.Apply);
            Prefabs.Button(naming.gameObject, "Cancel Button", naming.Cancel);
            Prefabs.SetField(naming, "_animator", naming.gameObject.AddComponent<Animator>());
            naming.gameObject.AddComponent<AnimatorClips>().Add("Hide", (0.3f, nameof(AppWindow.DoneHide)));
            naming.gameObject.SetActive(false);
            Prefabs.SetField(computer, "_setPetNamePanel", naming);

            GameObject panel = (GameObject)Prefabs.GetField(root.GetComponent<ComputerAnimalListToAdopt>(), "_panel");
            AnimalComputerPanel offer = panel.GetComponent<AnimalComputerPanel>();
            Button extend = Prefabs.Child<Button>(panel, "Extend Button");
            Prefabs.SetField(offer, "_extendTimeButton", extend.gameObject);
            Prefabs.SetField(offer, "_extendTimeButtonButton", extend);
            Prefabs.SetField(offer, "_extendTimeButtonImage", extend.gameObject.AddComponent<Image>());
            Prefabs.SetField(offer, "_extendButtonText", Prefabs.Child<TextMeshProUGUI>(extend.gameObject, "Time"));
            PersistentListener.Add(extend, offer, nameof(AnimalComputerPanel.HandlExtendButtonClick));
        }

        /// <summary>
        /// The crocodile spawner of the shelter (each half hour of play a chance of a crocodile in an empty cage) and the
        /// crocodile it instantiates: a model (blank art).
        /// </summary>
        public static CrocodileSpawner Crocodile(Scenes.SceneKit scene)
        {
            CrocodileSpawner spawner = scene.Add<CrocodileSpawner>("Crocodile Spawner");
            GameObject crocodile = PlayerLoop.CreatePrefab("Crocodile");
            Prefabs.Child<MeshRenderer>(crocodile, "Model").sharedMaterial = new Material();
            Prefabs.SetField(spawner, "_crocodile", crocodile);
            return spawner;
        }

        /// <summary>
        /// Where an animal of a kind may be put down (AnimalInteraction.InsideAllowedLocation): its own cages, runs and
        /// building, and the shelter's buildings every animal is taken to (the office, washing, surgery, photography).
        /// </summary>
        public static LocationType[] PlacableLocations(AnimalType type)
        {
            LocationType[] own = type switch
            {
                AnimalType.Cat => new[] { LocationType.CatCage, LocationType.CatRun, LocationType.CatsBuilding },
                AnimalType.Dog => new[] { LocationType.DogCage, LocationType.DogRun, LocationType.DogsBuilding },
                AnimalType.Kitten => new[] { LocationType.KittyCage, LocationType.KittyRun, LocationType.KittyBuilding, LocationType.KittyAndPuppyBuilding },
                AnimalType.Puppy => new[] { LocationType.PuppyCage, LocationType.PuppyRun, LocationType.PuppyBuilding, LocationType.KittyAndPuppyBuilding },
                _ => new[] { LocationType.HorseBox, LocationType.HorseRun, LocationType.Stable }
            };
            return type == AnimalType.Horse ? own
                : own.Concat(new[] { LocationType.Office, LocationType.WashingBuilding, LocationType.Surgery, LocationType.PhotographyBuilding }).ToArray();
        }
    }
}

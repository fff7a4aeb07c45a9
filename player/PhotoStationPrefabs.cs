using System;
using System.Collections.Generic;
using Game.Databases.Upgrades;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The decoration job's parts, composed as Prefabs does: the photo station (ItemsFiles' "Prefabs/&lt;id&gt;") with
    /// its decorating of the animal put on it and its setup panels, whose buttons the prefab wires to the station and
    /// its AnimalDecoration; the decorations (blank art) the decoration collections in Resources/Decorations list; and
    /// on each animal the AnimalDecorationController that keeps what it wears.
    /// </summary>
    public static class PhotoStationPrefabs
    {
        /// <summary>Registers the photo station and the decorations by their Resources paths.</summary>
        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Furniture_PhotoStation, () => PhotoStation().gameObject);
            foreach (string decoration in new[] { "Hat", "Glasses", "Pipe", "Bow Tie", "Boots" })
            {
                Resources.RegisterPrefab("Prefabs/Decorations/" + decoration, () => Decoration(decoration));
            }
        }

        /// <summary>
        /// An animal's parts for the photo station: held, it is put on the station by clicking it; the station reads and
        /// writes the decoration it wears in each slot.
        /// </summary>
        public static void DressAnimal(GameObject animal)
        {
            animal.GetComponent<AnimalInteraction>().Interactions.Add(new Interaction("", InteractableTypes.PhotoTable, InteractionTypes.UseFocused));
            animal.AddComponent<AnimalDecorationController>();
        }

        /// <summary>A decoration (blank art): an animator that plays the animal's animations with it.</summary>
        private static GameObject Decoration(string name)
        {
            GameObject decoration = PlayerLoop.CreatePrefab(name);
            decoration.AddComponent<Animator>();
            return decoration;
        }

        /// <summary>
        /// The photo station (a furniture set in any building): clicked it opens its setup panels; an animal put on it
        /// poses at its point and is dressed by its AnimalDecoration from the decorations the database holds for its kind.
        /// </summary>
        public static PhotoStation PhotoStation()
        {
            GameObject root = Prefabs.Furniture<Furniture>(ItemID.Furniture_PhotoStation, ModuleFunctionType.PhotoTable, DLCName.Basic,
                new Vector3(1.5f, 1f, 1f), ItemID.ANY).gameObject;
            PhotoStation station = root.AddComponent<PhotoStation>();
            station.InteractableType = InteractableTypes.PhotoTable;
            station.Pickable = false;
            station.Clickable = true;
            Transform point = Prefabs.Child<Transform>(root, "Animal Position");
            point.localPosition = new Vector3(0f, 0.9f, 0f);
            Prefabs.SetField(station, "_animalPosition", point);
            PoseAction pose = Prefabs.Child<PoseAction>(root, "Pose Action");
            Prefabs.SetField(station, "_poseAction", pose);
            Prefabs.SetField(station, "_audioSource", root.AddComponent<AudioSource>());
            AnimalDecoration decoration = Prefabs.Child<AnimalDecoration>(root, "Animal Decoration");
            Prefabs.SetField(decoration, "_poseAction", pose);
            Prefabs.SetField(decoration, "_audioSrc", decoration.gameObject.AddComponent<AudioSource>());
            Prefabs.SetField(station, "_animalDecoration", decoration);
            Prefabs.SetField(station, "_animalPhotoUI", PhotoUI(station, decoration));
            Placeholders.FillHierarchy(root);
            return station;
        }

        /// <summary>
        /// The station's setup panels: the exit button (PhotoStation.ExitTable) and, for each decoration slot, a panel
        /// with a previous and a next button (AnimalDecoration.ChangeHeadIndex(-1/1)...).
        /// </summary>
        private static AnimalPhotoUI PhotoUI(PhotoStation station, AnimalDecoration decoration)
        {
            AnimalPhotoUI ui = Prefabs.Child<AnimalPhotoUI>(station.gameObject, "Photo UI");
            GameObject canvas = Panel(ui.gameObject, "Canvas");
            Prefabs.SetField(station, "_canvas", canvas);
            Prefabs.SetField(ui, "_canvas", canvas);
            GameObject panel = Panel(canvas, "Panel");
            Prefabs.SetField(ui, "_panel", panel);
            foreach (string field in new[] { "_tableRotation", "_animalRotation" })
            {
                Prefabs.SetField(ui, field, Panel(panel, field.TrimStart('_')));
            }
            GameObject backgrounds = Panel(panel, "Backgrounds");
            Prefabs.SetField(ui, "_backgrounds", backgrounds);
            Prefabs.SetField(ui, "_colors", Panel(backgrounds, "Colors"));
            Prefabs.SetField(ui, "_poses", Panel(backgrounds, "Poses"));
            GameObject exit = Panel(panel, "Exit");
            PersistentListener.Button(exit, "Exit Button", station, nameof(global::PhotoStation.ExitTable));
            Prefabs.SetField(ui, "_exit", exit);
            GameObject decorations = Panel(panel, "Animal Decorations");
            Prefabs.SetField(ui, "_animalDecorations", decorations);
            List<AnimalPhotoUI.DecorationsPanel> panels = new List<AnimalPhotoUI.DecorationsPanel>();
            foreach (DecorationType type in Enum.GetValues(typeof(DecorationType)))
            {
                GameObject slot = Panel(decorations, type.ToString());
                PersistentListener.Button(slot, "Previous", decoration, "Change" + type + "Index", -1);
                PersistentListener.Button(slot, "Next", decoration, "Change" + type + "Index", 1);
                panels.Add(new AnimalPhotoUI.DecorationsPanel { Panel = slot, Type = type });
            }
            Prefabs.SetField(ui, "_decorationsPanels", panels);
            canvas.SetActive(false);
            return ui;
        }

        private static GameObject Panel(GameObject parent, string name) => Prefabs.Child<RectTransform>(parent, name).gameObject;
    }
}

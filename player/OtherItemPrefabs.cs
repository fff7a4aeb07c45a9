using Game.Databases.Upgrades;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// ItemsFiles' "Other" items of the shelter's daily round (Resources path "Prefabs/&lt;id&gt;"): the trash bin held
    /// items are thrown out into (one stands in the shelter from the start), and the tablet, which unlocks the HUD's
    /// tablet view when it arrives. And the shelter's trash container, which the bin's full bags go into, and the
    /// ranking's prizes (decorations a prize package brings as the shelter moves up a league).
    /// </summary>
    public static class OtherItemPrefabs
    {
        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_TrashBin, () => TrashBin().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_Tablet, () => Tablet().gameObject);
            foreach (ItemID award in new[] { ItemID.Decorations_Award_WinLocalRanking, ItemID.Decorations_Award_WinRegionalRanking, ItemID.Decorations_Award_WinGlobalRanking })
            {
                Resources.RegisterPrefab("Prefabs/" + award, () => Award(award).gameObject);
            }
        }

        /// <summary>
        /// What the shelter holds for them from the start: a trash bin by the yard and the trash container beside it, and
        /// the HUD's button that switches its more-info mode between the tablet and the classic view (shown once the
        /// tablet is there).
        /// </summary>
        public static void Shelter()
        {
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + ItemID.Other_TrashBin), new Vector3(4f, 0f, 4f), Quaternion.identity);
            Bin container = Object.Instantiate(TrashContainer().gameObject, new Vector3(6f, 0f, 4f), Quaternion.identity).GetComponent<Bin>();
            // It leaves no bag (no bag spot: Bin.CreateTrashBag's check); filled now, the scene's placeholders leave the spot empty.
            Placeholders.FillHierarchy(container.gameObject);
            Prefabs.SetField(container, "_bagPos", null);
            HUDController hud = Object.FindObjectOfType<HUDController>();
            Button toggle = Prefabs.Button(hud.gameObject, "Toggle Tablet View Button", hud.ToggleTabletView);
            Prefabs.SetField(hud, "_toggleTabletViewButton", toggle.gameObject);
            Prefabs.SetField(hud, "_toggleTabletText", Prefabs.Child<Localize>(toggle.gameObject, "Label"));
        }

        /// <summary>
        /// The bin: its ItemInfo, a body, the point thrown items jump to, the trash level and the bag spot, its two
        /// sounds (throwing in, taking the full bag out), its lid's animator (Open, Close) and the full bag it leaves.
        /// </summary>
        public static Bin TrashBin()
        {
            Bin bin = Prefabs.Item<Bin>(ItemID.Other_TrashBin, ItemType.Other, InteractableTypes.Bin, new Vector3(0.6f, 1f, 0.6f), checker: false);
            GameObject root = bin.gameObject;
            root.GetComponent<Rigidbody>().isKinematic = true;
            bin.ThrowPoint = Prefabs.Child<Transform>(root, "Throw Point");
            bin.ThrowPoint.localPosition = new Vector3(0f, 1f, 0f);
            Prefabs.SetField(bin, "_trash", Prefabs.Child<Transform>(root, "Trash"));
            Prefabs.SetField(bin, "_bagPos", Prefabs.Child<Transform>(root, "Bag Position"));
            Prefabs.SetField(bin, "_throwingOutSource", Prefabs.Child<AudioSource>(root, "Throwing Out Sound"));
            Prefabs.SetField(bin, "_removingTrashesSource", Prefabs.Child<AudioSource>(root, "Removing Trashes Sound"));
            Prefabs.SetField(bin, "_binAnimator", Prefabs.Child<Animator>(root, "Lid"));
            Prefabs.SetField(bin, "_trashBagPref", Resources.Load<GameObject>("Prefabs/" + ItemID.Other_TrashBag));
            Placeholders.FillHierarchy(root);
            return bin;
        }

        /// <summary>
        /// The trash container: a bin of the container's kind (what the full trash bag and the poop bag are thrown out
        /// into), with its point thrown things jump to; a fixed part of the shelter, not a saved item.
        /// </summary>
        public static Bin TrashContainer()
        {
            Bin container = Prefabs.Item<Bin>(ItemID.Other_TrashContainer, ItemType.Other, InteractableTypes.TrashContainer, new Vector3(1.5f, 1.5f, 1f), checker: false);
            GameObject root = container.gameObject;
            root.GetComponent<Rigidbody>().isKinematic = true;
            container.ThrowPoint = Prefabs.Child<Transform>(root, "Throw Point");
            container.ThrowPoint.localPosition = new Vector3(0f, 1.5f, 0f);
            container.Pickable = false;
            ItemInfo info = root.GetComponent<ItemInfo>();
            info.CanBeSaved = false;
            Prefabs.SetField(info, "dontDestroyOnGameLoaded", true);
            Placeholders.FillHierarchy(root);
            return container;
        }

        /// <summary>A ranking's prize: a decoration with a blank model.</summary>
        public static Interactable Award(ItemID id)
        {
            Interactable award = Prefabs.Item<Interactable>(id, ItemType.Decoration, InteractableTypes.Default, Vector3.one, mesh: true, checker: false);
            Placeholders.FillHierarchy(award.gameObject);
            return award;
        }

        /// <summary>The tablet: an item to take from its package, whose TabletUnlocker unlocks the tablet (or refunds it) as it arrives.</summary>
        public static TabletUnlocker Tablet()
        {
            Interactable item = Prefabs.Item(ItemID.Other_Tablet, ItemType.Other);
            return item.gameObject.AddComponent<TabletUnlocker>();
        }
    }
}

using Game.Databases.Upgrades;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// ItemsFiles' "Other" items of the shelter's daily round (Resources path "Prefabs/&lt;id&gt;"): the trash bin held
    /// items are thrown out into (one stands in the shelter from the start), and the tablet, which unlocks the HUD's
    /// tablet view when it arrives.
    /// </summary>
    public static class OtherItemPrefabs
    {
        public static void Register()
        {
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_TrashBin, () => TrashBin().gameObject);
            Resources.RegisterPrefab("Prefabs/" + ItemID.Other_Tablet, () => Tablet().gameObject);
        }

        /// <summary>
        /// What the shelter holds for them from the start: a trash bin by the yard, and the HUD's button that switches its
        /// more-info mode between the tablet and the classic view (shown once the tablet is there).
        /// </summary>
        public static void Shelter()
        {
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + ItemID.Other_TrashBin), new Vector3(4f, 0f, 4f), Quaternion.identity);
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

        /// <summary>The tablet: an item to take from its package, whose TabletUnlocker unlocks the tablet (or refunds it) as it arrives.</summary>
        public static TabletUnlocker Tablet()
        {
            Interactable item = Prefabs.Item(ItemID.Other_Tablet, ItemType.Other);
            return item.gameObject.AddComponent<TabletUnlocker>();
        }
    }
}

using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The shelters' expansion: the expand tickets the computer's shop sells (their button prefab and their costs) and
    /// the horse shelter's expand area (the Horses add-on's), whose gate and the main shelter's lead to each other.
    /// </summary>
    public static class ExpandPrefabs
    {
        /// <summary>Where the horse shelter's plots start: beside the main shelter's, west of it.</summary>
        public static readonly Vector3 HorseAreaPosition = new Vector3(-140f, 0f, -25f);

        /// <summary>
        /// A computer's shop's ticket page: the button prefab ComputerShopList instantiates for each of its five tickets, and
        /// their costs (each the ticket button's own default, 30000).
        /// </summary>
        public static void Tickets(ComputerShopList shop)
        {
            ExpandTicketBuyButton button = Prefabs.New<ExpandTicketBuyButton>("Expand Ticket Button");
            Prefabs.SetField(button, "_costText", Prefabs.Child<TextMeshProUGUI>(button.gameObject, "Cost"));
            Prefabs.SetField(button, "_boughtBaner", Prefabs.Child<Transform>(button.gameObject, "Bought").gameObject);
            Prefabs.SetField(shop, "_ticketBuyButton", button);
            int[] costs = (int[])Prefabs.GetField(shop, "_ticketCosts");
            for (int i = 0; i < costs.Length; i++)
            {
                costs[i] = (int)Prefabs.GetField(button, "_cost");
            }
        }

        /// <summary>The horse shelter's expand area (the Horses add-on's): its plots, and its gate back to the main shelter.</summary>
        public static NewExpandArea HorseArea(Scenes.SceneKit scene)
        {
            NewExpandArea area = Prefabs.ExpandArea(scene, ShelterName.Horses, ShelterName.Main, HorseAreaPosition);
            Prefabs.SetField(area, "<AvailableInDLC>k__BackingField", DLCName.Horses);
            return area;
        }
    }
}

using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The computer's adoption app (its window, hidden until the desktop's icon shows it): the humans who want an animal
    /// (an entry each, clicked for the human's details, with a remove button), the human's details (a window of its own:
    /// remove, visitation, close), the match system with its match button, the shelter's animals (an entry each, clicked
    /// for the animal's details, with the button that cancels its ad) and the animal's details (hidden until then) with
    /// the buttons that put up its ad (AdScreen), cancel it, adopt it as the player's own pet or give it back.
    /// </summary>
    public static class AdoptionApp
    {
        public static void Add(GameObject computer)
        {
            GameObject app = Prefabs.Child<Transform>(computer, "Adoption").gameObject;
            HumanPanel human = Prefabs.Panel<HumanPanel>("Human Panel");
            PersistentListener.Add(human.GetComponent<Button>(), human, nameof(HumanPanel.MoreInfoClick));
            Button remove = Prefabs.Child<Button>(human.gameObject, "Remove Button");
            PersistentListener.Add(remove, human, nameof(HumanPanel.RemoveHuman));
            Prefabs.SetField(human, "_remove", remove);
            Prefabs.SetField(Prefabs.Child<ComputerHumanList>(app, "Humans"), "_humanPanelPrefab", human.gameObject);
            HumanInfo(app);

            AdoptionMatchSystem match = Prefabs.Child<AdoptionMatchSystem>(app, "Match System");
            Prefabs.SetField(match, "_matchButton", Prefabs.Child<Button>(match.gameObject, "Match Button"));

            OwnedAnimalComputerPanel owned = Prefabs.Panel<OwnedAnimalComputerPanel>("Owned Animal Panel");
            PersistentListener.Add(owned.GetComponent<Button>(), owned, nameof(OwnedAnimalComputerPanel.ShowMoreInfo));
            Button ad = Prefabs.Child<Button>(owned.gameObject, "Ad Button");
            PersistentListener.Add(ad, owned, nameof(OwnedAnimalComputerPanel.CancelAd));
            Prefabs.SetField(owned, "_adButton", ad);
            Prefabs.SetField(owned, "_animalStatuses", Prefabs.StatusCard(owned.gameObject));
            ComputerAdoptedAnimalsList adopted = Prefabs.Child<ComputerAdoptedAnimalsList>(app, "Adopted Animals");
            Prefabs.SetField(adopted, "_panel", owned.gameObject);
            Prefabs.SetField(adopted, "_moreInfoScreen", AnimalInfo(adopted.gameObject));
            Prefabs.SetField(adopted, "_animalsWindows", ComputerApps.App(app));
        }

        /// <summary>
        /// The ad screen (on the computer, where it hears which animal is to be advertised): its window, hidden until an
        /// animal's ad button opens it, with the ad's photo, the button that opens the gallery (given) to choose one and
        /// the post button; posted, the adoption app shows again.
        /// </summary>
        public static void AdScreen(GameObject computer, AppWindow gallery)
        {
            ComputerOfferForAdoptionScreen screen = computer.GetComponentInChildren<ComputerOfferForAdoptionScreen>(true);
            GameObject window = Prefabs.Child<Transform>(screen.gameObject, "Ad Window").gameObject;
            Prefabs.SetField(screen, "_image", Prefabs.Child<Image>(window, "Photo"));
            Button choose = Prefabs.Button(window, "Choose Photo Button", screen.UploadImage);
            Prefabs.SetField(screen, "_uploadPhotoButtonText", Prefabs.Child<TextMeshProUGUI>(choose.gameObject, "Label"));
            Prefabs.SetField(screen, "_postButton", Prefabs.Button(window, "Post Ad Button", screen.PutUpAnAd));
            Prefabs.SetField(screen, "_offerForAddoption", ComputerApps.App(window));
            Prefabs.SetField(screen, "_gallery", gallery);
            Prefabs.SetField(screen, "_adoptedListScreen", computer.transform.Find("Adoption").GetComponent<AppWindow>());
        }

        /// <summary>A human's details: a window of their own whose close button closes them; remove and visitation.</summary>
        private static void HumanInfo(GameObject app)
        {
            HumanMoreInfoPanel info = Prefabs.Child<HumanMoreInfoPanel>(app, "Human More Info");
            Prefabs.SetField(info, "_remove", Prefabs.Button(info.gameObject, "Remove Button", info.TryToRemoveHuman));
            Button visitation = Prefabs.Button(info.gameObject, "Visitation Button", info.PerformVisitationButton);
            Prefabs.SetField(info, "_visitation", visitation);
            Prefabs.SetField(info, "_visitationText", Prefabs.Child<TextMeshProUGUI>(visitation.gameObject, "Label"));
            Prefabs.SetField(info, "_app", ComputerApps.App(info.gameObject, info.CloseInfo));
        }

        /// <summary>
        /// An animal's details (hidden until its entry is clicked): its status card, the buttons that put up its ad (the
        /// list's put-to-adopt button, which a lock makes not interactable) and cancel it, the adopt-by-player button (among
        /// what the player's own pet does not show) and the give-back button (shown only for it).
        /// </summary>
        private static ComputerAnimalMoreInfo AnimalInfo(GameObject list)
        {
            ComputerAnimalMoreInfo info = Prefabs.Child<ComputerAnimalMoreInfo>(list, "More Info");
            Prefabs.SetField(info, "_animalStatuses", Prefabs.StatusCard(info.gameObject));
            Button ad = Prefabs.Button(info.gameObject, "Put Up Ad Button", info.CreateAd);
            Prefabs.SetField(info, "_adButton", ad.gameObject);
            Prefabs.SetField(list.GetComponent<ComputerAdoptedAnimalsList>(), "_putToAdoptButton", ad);
            Prefabs.SetField(info, "_cancelAdButton", Prefabs.Button(info.gameObject, "Cancel Ad Button", info.CancelAd).gameObject);
            GameObject notAdopted = Prefabs.Child<Transform>(info.gameObject, "Not Adopted").gameObject;
            Prefabs.SetField(info, "_adoptByPlayerButton", Prefabs.Button(notAdopted, "Adopt By Player Button", info.AdoptByPlayer).gameObject);
            GameObject unadopt = Prefabs.Button(info.gameObject, "Unadopt By Player Button", info.UnadoptByPlayer).gameObject;
            Prefabs.SetField(info, "_unadoptByPlayerButton", unadopt);
            Prefabs.SetField(info, "_objectsToDisableWhenPlayerAdopted", new List<GameObject> { notAdopted });
            Prefabs.SetField(info, "_objectsToEnableWhenPlayerAdopted", new List<GameObject> { unadopt });
            info.gameObject.SetActive(false);
            return info;
        }
    }
}

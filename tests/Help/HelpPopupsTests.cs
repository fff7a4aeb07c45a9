using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelpPopupsTests
{
    /// <summary>
    /// Job: the help popups and the encyclopedia. A new game shows the welcome popup (paged by its forward button and
    /// its thumbnails), then the new game's popup; entering the computer shows the computer's (Close clicked again while
    /// a popup hides closes that one only). Each closed popup's article then opens from its category button in the
    /// computer's encyclopedia and pages on; an article whose popup has not been shown stays locked, one no popup tells
    /// of opens, and the horses' (an add-on not owned) is hidden.
    /// </summary>
    [Fact]
    public void HelpPopupsShowOnTheGamesActionsAndUnlockTheirArticles()
    {
        using TestGame game = TestGame.New(AnimalType.Cat);
        Transform popups = TestGame.Find<PopupSystem>().transform;
        GameObject welcome = popups.Find("Welcome Popup").gameObject;
        Assert.True(Boot.RunUntil(() => welcome.activeSelf, 100));
        Boot.RunFrames(1);
        Button forward = welcome.transform.Find("Forward Button").GetComponent<Button>();
        OfficeWorld.Click(forward);
        OfficeWorld.Click(forward);
        Assert.True(welcome.transform.Find("Page 3").gameObject.activeSelf);
        Assert.False(forward.interactable);
        OfficeWorld.Click(welcome.transform.Find("Thumbnails/Thumbnail 1").GetComponent<Button>());
        Assert.True(forward.interactable);
        Close(welcome);

        Close(popups.Find("Shelter Popup").gameObject);
        CareWorld.Click(Object.FindObjectOfType<ComputerManager>());
        Close(popups.Find("Computer Popup").gameObject);

        Transform encyclopedia = TestGame.Find<ComputerEncycopedia>().transform;
        TMP_Text pages = encyclopedia.Find("Pages").GetComponent<TMP_Text>();
        OfficeWorld.Click(encyclopedia.parent.Find("Encyclopedia Button").GetComponent<Button>());
        ShelterWorld.Click(ShelterWorld.Part<Button>(encyclopedia, "Categories/Shelter"));
        Assert.True(encyclopedia.Find("Articles/Shelter/Page 1").gameObject.activeInHierarchy);
        Assert.Equal("1/2", pages.text);
        ShelterWorld.Click(ShelterWorld.Part<Button>(encyclopedia, "Next Page Button"));
        ShelterWorld.Click(ShelterWorld.Part<Button>(encyclopedia, "Next Page Button"));
        Assert.Equal("2/2", pages.text);
        ShelterWorld.Click(ShelterWorld.Part<Button>(encyclopedia, "Categories/Computer"));
        Assert.Equal("1/2", pages.text);
        Assert.False(encyclopedia.Find("Articles/Shelter").gameObject.activeSelf);

        ShelterWorld.Click(ShelterWorld.Part<Button>(encyclopedia, "Categories/BuildMode"));
        Assert.False(encyclopedia.Find("Articles/BuildMode").gameObject.activeSelf);
        Assert.True(encyclopedia.Find("Articles/Computer").gameObject.activeSelf);
        ShelterWorld.Click(ShelterWorld.Part<Button>(encyclopedia, "Categories/Washing"));
        Assert.True(encyclopedia.Find("Articles/Washing").gameObject.activeSelf);
        Assert.False(encyclopedia.Find("Categories/Horses").gameObject.activeSelf);
        game.AssertNoExceptions();
    }

    /// <summary>Waits for the popup to show, clicks its Close twice (the second while its hide clip plays) and waits for the clip to end.</summary>
    private static void Close(GameObject popup)
    {
        Assert.True(Boot.RunUntil(() => popup.activeSelf, 300), popup.name + " did not show");
        PopupCloser close = popup.transform.Find("Close").GetComponent<PopupCloser>();
        close.OnPointerClick(null);
        Boot.RunFrames(3);
        close.OnPointerClick(null);
        Assert.True(Boot.RunUntil(() => !popup.activeSelf, 300), popup.name + " did not close");
    }
}

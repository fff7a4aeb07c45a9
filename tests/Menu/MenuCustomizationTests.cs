using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuCustomizationTests
{
    private const string Window = "Settings/Content/Gameplay Customization/";

    /// <summary>
    /// Job: the gameplay customisation window before a new game. Its Advanced button shows the sliders; Easy and Hard
    /// put their presets on them and their labels (Easy turns achievements off, Hard keeps them); with infinite money
    /// ticked too, Save sets the game's difficulty, whose funds are the fixed infinite balance (the new game's window
    /// shows no Advanced button, and infinite money can't be unticked there), and which is saved with the game and
    /// comes back with it at the next start.
    /// </summary>
    [Fact]
    public void MenuCustomizationPresetGoesIntoTheGameAndItsSave()
    {
        string dataPath;
        using (TestGame game = TestGame.Menu())
        {
            dataPath = game.DataPath;
            MenuWorld.OpenSettings();
            Assert.Null(GameObject.Find(Window + "Advanced/price"));
            MenuWorld.Click(Window + "Advanced Button");
            Slider price = MenuWorld.Get<Slider>(Window + "Advanced/price");
            TextMeshProUGUI priceLabel = MenuWorld.Get<TextMeshProUGUI>(Window + "Advanced/price/Value");
            GameObject noAchievements = (GameObject)Prefabs.GetField(TestGame.Find<GameplayCustomizationWindow>(), "_achievementIcon");
            Assert.Equal(10f, price.value);
            Assert.Equal("1", priceLabel.text);

            MenuWorld.Click(Window + "Easy Button");
            Assert.Equal(5f, price.value);
            Assert.Equal("0.5", priceLabel.text);
            Assert.Equal("1.5", MenuWorld.Get<TextMeshProUGUI>(Window + "Advanced/baseGrants/Value").text);
            Assert.True(noAchievements.activeSelf);

            MenuWorld.Click(Window + "Hard Button");
            Assert.Equal(15f, price.value);
            Assert.Equal("1.5", priceLabel.text);
            Assert.Equal("2", MenuWorld.Get<TextMeshProUGUI>(Window + "Advanced/needChange/Value").text);
            Assert.False(noAchievements.activeSelf);
            ShelterWorld.Click(MenuWorld.Get<Toggle>(Window + "infiniteMoney"));
            ShelterWorld.Click(MenuWorld.Get<Toggle>(Window + "showMissions"));
            MenuWorld.Click(Window + "Save Button");
            Assert.Equal(1.5f, Boot.Resolve<GameDifficulty>().PriceMultiplier);

            Assert.True(Boot.NewGame(AnimalType.Cat));
            TestGame.DismissPopups();
            MenuWorld.OpenSettings();
            Assert.Null(GameObject.Find(Window + "Advanced Button"));
            Toggle infiniteMoney = MenuWorld.Get<Toggle>(Window + "infiniteMoney");
            Assert.True(infiniteMoney.isOn && !infiniteMoney.interactable);
            MenuWorld.CloseSettings();
            Assert.Equal(9999999, Boot.Resolve<FundsManager>().AvailableFunds);
            Assert.NotNull(Boot.Save("hard"));
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Load(dataPath, "hard"))
        {
            GameDifficulty difficulty = Boot.Resolve<GameDifficulty>();
            Assert.Equal(2f, difficulty.NeedChangeMultiplier);
            Assert.Equal(0.5f, difficulty.BaseGrantsMultiplier);
            Assert.Equal(1.5f, difficulty.PriceMultiplier);
            Assert.Equal(9999999, Boot.Resolve<FundsManager>().AvailableFunds);
            game.AssertNoExceptions();
        }
    }
}

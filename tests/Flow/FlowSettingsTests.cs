using I2.Loc;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowSettingsTests
{
    /// <summary>
    /// Job: the Settings panel's controls, applied, are stored in PlayerPrefs and come back at the next start
    /// (in GameSetting and in the panel's controls).
    /// </summary>
    [Fact]
    public void FlowSettingsAppliedInThePanelComeBackAtTheNextStart()
    {
        string dataPath;
        using (TestGame game = TestGame.Menu())
        {
            dataPath = game.DataPath;
            Settings panel = TestGame.Find<Settings>();
            ((Slider)Prefabs.GetField(panel, "_musicVolumeSlider")).value = 0.25f;
            ((TMP_Dropdown)Prefabs.GetField(panel, "_autoSave")).value = 4;
            ((Toggle)Prefabs.GetField(panel, "_runAsToggle")).isOn = true;
            ((Toggle)Prefabs.GetField(panel, "_interactionOnToggle")).isOn = true;
            panel.ApplyChanges();
            Assert.Empty(game.Exceptions);
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            GameSetting.GameSettingValue setting = Boot.Resolve<GameSetting>().CurrentSetting;
            Assert.Equal(0.25f, setting.MusicVolume);
            Assert.Equal(4, setting.AutoSave);
            Assert.True(setting.RunOnToggle);
            Assert.True(setting.InteractionOnToggle);
            Settings panel = TestGame.Find<Settings>();
            Assert.Equal(0.25f, ((Slider)Prefabs.GetField(panel, "_musicVolumeSlider")).value);
            Assert.Equal(4, ((TMP_Dropdown)Prefabs.GetField(panel, "_autoSave")).value);
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// Language: the panel's language dropdown sets I2's current language, which comes back at the next start; the
    /// CSV LanguageManager follows only its own language buttons (ChangeLanguageButton), and UIText shows its term
    /// in that language.
    /// </summary>
    [Fact]
    public void FlowLanguageChosenInSettingsReachesI2AndStays()
    {
        string dataPath;
        using (TestGame game = TestGame.Menu())
        {
            dataPath = game.DataPath;
            Settings panel = TestGame.Find<Settings>();
            int polish = LocalizationManager.GetAllLanguages().IndexOf("Polish");
            ((TMP_Dropdown)Prefabs.GetField(panel, "_language")).value = polish;
            panel.ApplyChanges();
            Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
            Assert.Empty(game.Exceptions);
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
            LanguageManager csv = Boot.Resolve<LanguageManager>();
            Assert.Equal(Game.Databases.Upgrades.Languages.ENGLISH, csv.currentLanguage);

            ChangeLanguageButton button = GameObject.Find("POLISH Button").GetComponent<ChangeLanguageButton>();
            UIText label = TestGame.Find<UIText>();
            Assert.Equal("ENGLISH", label.GetComponent<Text>().text);
            Boot.RunFrames(1);
            button.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(Game.Databases.Upgrades.Languages.POLISH, csv.currentLanguage);
            Assert.Equal("POLISH", label.GetComponent<Text>().text);
            Assert.Equal("", csv.GetString("no such key"));
            Assert.Empty(game.Exceptions);
        }
    }
}

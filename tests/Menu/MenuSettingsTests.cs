using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class MenuSettingsTests
{
    /// <summary>
    /// Job: the settings panel, opened by the menu's Settings and closed by its Cancel. The invert toggles, the field of
    /// view, the cursor size, shadows turned off (the graphics dropdown shows Custom) and the language (I2's current one)
    /// are applied and come back at the next start; so does Interact rebound to a free key, while a key already taken by
    /// another action is refused with a notice and the binding kept. The menu's own language buttons set the CSV
    /// LanguageManager's language, whose UIText follows.
    /// </summary>
    [Fact]
    public void MenuSettingsAppliedComeBackAndATakenKeyIsRefused()
    {
        string dataPath;
        using (TestGame game = TestGame.Menu())
        {
            dataPath = game.DataPath;
            MenuWorld.OpenSettings();
            Settings panel = TestGame.Find<Settings>();
            Control<Toggle>(panel, "_invertMouseCursorVertically").isOn = true;
            Control<Toggle>(panel, "_invertMouseCursorHorizontally").isOn = true;
            MenuWorld.Get<Slider>("Settings/Content/fieldOfView").value = 90f;
            MenuWorld.Get<Slider>("Settings/Content/centerCursorSize").value = 2.5f;
            Control<Toggle>(panel, "_shadowsOn").isOn = false;
            Assert.Equal("Custom", Control<TMP_Dropdown>(panel, "_graphicsDropdown").options.Last().text);

            RebindButton interact = TestGame.Find<KeybindingsSystem>().GetComponentsInChildren<RebindButton>().First(b => b.Action.name == "Interact");
            List<CreateNotificationEvent> notices = game.Record<CreateNotificationEvent>();
            OfficeWorld.Click(interact.Button);
            InputSystemDriver.Tap("<Keyboard>/c");
            Boot.RunFrames(30);
            Assert.Equal(TestGame.TranslationKey<string>("KeyIsTaken"), Assert.Single(notices).NotificationKey);
            TestGame.Answer(true);
            Assert.Equal("<Mouse>/leftButton", interact.Action.bindings[0].effectivePath);
            OfficeWorld.Click(interact.Button);
            InputSystemDriver.Tap("<Keyboard>/e");
            Boot.RunFrames(30);
            Assert.Equal("<Keyboard>/e", interact.Action.bindings[0].effectivePath);
            Assert.Equal("E", interact.Text.text);
            Control<TMP_Dropdown>(panel, "_language").value = LocalizationManager.GetAllLanguages().IndexOf("Polish");

            MenuWorld.Click("Settings/Content/Apply Button");
            Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
            MenuWorld.CloseSettings();
            Assert.Null(GameObject.Find("Settings/Content"));
            game.AssertNoExceptions();
        }

        using (TestGame game = TestGame.Menu(dataPath))
        {
            GameSetting.GameSettingValue setting = Boot.Resolve<GameSetting>().CurrentSetting;
            Assert.True(setting.InvertMouseCursorVertically);
            Assert.True(setting.InvertMouseCursorHorizontally);
            Assert.Equal(90, setting.FieldOfView);
            Assert.Equal(2.5f, setting.GameCursorSize);
            Assert.False(setting.ShadowsOn);
            Settings panel = TestGame.Find<Settings>();
            MenuWorld.OpenSettings();
            Assert.Equal(90f, MenuWorld.Get<Slider>("Settings/Content/fieldOfView").value);
            Assert.True(Control<Toggle>(panel, "_invertMouseCursorHorizontally").isOn);
            Assert.False(Control<Toggle>(panel, "_shadowsOn").isOn);
            Assert.Equal("<Keyboard>/e", Boot.Resolve<InputController>().PlayerInput.actions.FindAction("Player/Interact").bindings[0].effectivePath);
            Assert.Equal("Polish", LocalizationManager.CurrentLanguage);

            LanguageManager csv = Boot.Resolve<LanguageManager>();
            Assert.Equal(Game.Databases.Upgrades.Languages.ENGLISH, csv.currentLanguage);
            Text label = TestGame.Find<UIText>().GetComponent<Text>();
            Assert.Equal("ENGLISH", label.text);
            MenuWorld.Click("POLISH Button");
            Assert.Equal(Game.Databases.Upgrades.Languages.POLISH, csv.currentLanguage);
            Assert.Equal("POLISH", label.text);
            game.AssertNoExceptions();
        }
    }

    /// <summary>A control of the panel the start leaves a blank placeholder (toggles are not laid out by name).</summary>
    private static T Control<T>(Settings panel, string field) => (T)Prefabs.GetField(panel, field);
}

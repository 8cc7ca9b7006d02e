/*
 * Tests the components that follow settings, platform, input device and scene name. Each test
 * builds its objects into a level with StartLevelWith or into named scenes. It then changes
 * preferences through StatisticsManager.PlayerPrefs, or changes the platform or gamepad through
 * the engine, and checks the result after a frame or two. Preference keys such as settingMobile
 * are read by several components, so one write affects all of them, as the input method, platform
 * and mobile button tests show.
 */
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    static GameObject Make(string name, Transform parent = null) => Scenes.Make(name, parent);

    [Fact]
    public void TheInputMethodIsMobileThenControllerThenKeyboard()
    {
        InputMethodInstructions hints = null;
        StartLevelWith(() =>
        {
            hints = Make("Hints").AddComponent<InputMethodInstructions>();
            hints.keyboard = Make("Keyboard Hint");
            hints.controller = Make("Controller Hint");
            hints.mobile = Make("Mobile Hint");
        });
        // The method is detected in the first frame but the hints only switch on the next one, so
        // two frames pass before the hints are checked.
        Engine.Frame();
        Assert.Equal(InputMethodInstructions.InputMethod.Keyboard, InputMethodInstructions.inputMethod);
        Engine.Frame();
        Assert.True(hints.keyboard.activeSelf);
        Assert.False(hints.mobile.activeSelf);

        // Turning on settingMobile switches the method to Mobile within two frames.
        StatisticsManager.PlayerPrefs.SetInt("settingMobile", 1);
        Engine.Frame(2);
        Assert.Equal(InputMethodInstructions.InputMethod.Mobile, InputMethodInstructions.inputMethod);
        Assert.True(hints.mobile.activeSelf);

        // A plugged-in gamepad wins over the mobile setting and also writes settingMobile back to
        // 0.
        Engine.PlugGamepad();
        Engine.Frame(2);
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("settingMobile"));
        Assert.Equal(InputMethodInstructions.InputMethod.Controller, InputMethodInstructions.inputMethod);
        Assert.True(hints.controller.activeSelf);
    }

    [Fact]
    public void SettingTogglesWriteTheirPrefsAndMOnlyTogglesMobileOnPhones()
    {
        StartLevelWith(() =>
        {
            GameObject fog = Make("Fog Setting");
            fog.AddComponent<Toggle>();
            fog.AddComponent<Setting>().pref = "settingReduceFog";
            GameObject lights = Make("Lighting Setting");
            lights.AddComponent<Toggle>();
            lights.AddComponent<Setting>().pref = "settingLighting";
        });
        Engine.Frame();
        Setting lighting = Find<Setting>("Lighting Setting");
        // Lighting starts on, so one ToggleToggle writes 0.
        Assert.True(lighting.GetComponent<Toggle>().isOn);
        lighting.ToggleToggle();
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("settingLighting"));

        Setting setting = Find<Setting>("Fog Setting");
        // Fog starts off. Toggling it writes 1, and after a frame the Toggle shows it as on.
        setting.ToggleToggle();
        Engine.Frame();
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("settingReduceFog"));
        Assert.True(setting.GetComponent<Toggle>().isOn);
        setting.ToggleToggle();
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("settingReduceFog"));

        // M leaves settingMobile at 0 on the default platform. After a frame with the key released
        // and a switch to Android, holding M sets it to 1.
        Engine.Hold(KeyCode.M);
        Engine.Frame();
        Assert.Equal(0, StatisticsManager.PlayerPrefs.GetInt("settingMobile"));
        Engine.Hold();
        Engine.Frame();
        Engine.SetPlatform(RuntimePlatform.Android);
        Engine.Hold(KeyCode.M);
        Engine.Frame();
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("settingMobile"));
    }

    [Fact]
    public void TheMobileToggleSavesItsStateEveryFrame()
    {
        StartLevelWith(() =>
        {
            GameObject g = Make("Mobile Toggle");
            g.AddComponent<Toggle>();
            var toggle = g.AddComponent<MobileToggle>();
            toggle.desktop = Make("Desktop Picture");
            toggle.mobile = Make("Mobile Picture");
        });
        MobileToggle mobileToggle = Find<MobileToggle>("Mobile Toggle");
        // Only the Toggle's isOn is set here. One frame is enough for MobileToggle to save 1 and
        // swap which picture is shown.
        mobileToggle.GetComponent<Toggle>().isOn = true;
        Engine.Frame();
        Assert.Equal(1, StatisticsManager.PlayerPrefs.GetInt("settingMobile"));
        Assert.True(mobileToggle.mobile.activeSelf);
        Assert.False(mobileToggle.desktop.activeSelf);
    }

    [Fact]
    public void ObjectsFollowSettingsPlatformAndScene()
    {
        StartLevelWith(() =>
        {
            GameObject light = Make("Lamp");
            light.AddComponent<Light2D>().enabled = false;
            var lighting = light.AddComponent<EnableBasedOnSetting>();
            lighting.pref = "settingLighting";
            lighting.componentType = EnableBasedOnSetting.ComponentType.light2D;
            var ui = Make("UI Extras").AddComponent<EnableBasedOnSetting>();
            ui.pref = "settingUI";
            ui.componentType = EnableBasedOnSetting.ComponentType.gameObjectForRealThisTime;
            var demoOnly = Make("Demo Banner").AddComponent<EnableBasedOnSetting>();
            demoOnly.componentType = EnableBasedOnSetting.ComponentType.fullGame;

            var phone = Make("Phone Controls").AddComponent<ToggleBasedOnPlatform>();
            phone.platforms = new System.Collections.Generic.List<RuntimePlatform> { RuntimePlatform.Android };
            phone.enableOnPlatform = true;
            Make("Buttons", phone.transform);

            var backgrounds = Make("Backgrounds").AddComponent<BackgroundSwitcher>();
            backgrounds.defaultBackground = Make("Default Background");
            backgrounds.chapter1 = Make("Chapter 1 Background");
            backgrounds.chapter2 = Make("Chapter 2 Background");
            Make("Fullscreen").AddComponent<FullscreenSetter>();
        });
        Engine.Frame();
        // With default prefs, the lamp's Light2D is switched on and the UI Extras and the fullGame
        // Demo Banner are removed. The platform-limited Buttons are hidden off Android, the
        // chapter 1 background replaces the default, and fullscreen becomes FullScreenWindow.
        Assert.True(GameObject.Find("Lamp").GetComponent<Light2D>().enabled);
        Assert.Null(GameObject.Find("UI Extras"));
        Assert.Null(GameObject.Find("Demo Banner"));
        Assert.Null(GameObject.Find("Buttons"));
        Assert.NotNull(GameObject.Find("Chapter 1 Background"));
        Assert.Null(GameObject.Find("Chapter 2 Background"));
        Assert.Null(GameObject.Find("Default Background"));
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);

        // Switching to Android with settingMobile on brings the phone Buttons child back within
        // two frames.
        Engine.SetPlatform(RuntimePlatform.Android);
        StatisticsManager.PlayerPrefs.SetInt("settingMobile", 1);
        Engine.Frame(2);
        Assert.NotNull(GameObject.Find("Buttons"));
    }

    static void Backgrounds()
    {
        var backgrounds = Make("Backgrounds").AddComponent<BackgroundSwitcher>();
        backgrounds.defaultBackground = Make("Default Background");
        backgrounds.chapter2 = Make("Chapter 2 Background");
        backgrounds.chapter5 = Make("Chapter 5 Background");
    }

    [Fact]
    public void ChapterFiveAndShortLevelNamesGetTheirChaptersBackground()
    {
        // Level 5.1 is expected to pick chapter 5, and the shorter name Level 2 is expected to
        // pick chapter 2. In both scenes the default background is removed.
        Engine.AddScene("Level 5.1", Backgrounds);
        Engine.AddScene("Level 2", Backgrounds);
        Engine.Start(0);
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Chapter 5 Background"));
        Assert.Null(GameObject.Find("Default Background"));

        // The second scene is loaded by name directly, with no fade in between.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level 2");
        Engine.Frame(2);
        Assert.NotNull(GameObject.Find("Chapter 2 Background"));
        Assert.Null(GameObject.Find("Default Background"));
    }

    static MobileButton Button(string name) => Make(name).AddComponent<MobileButton>();

    [Fact]
    public void PointerEnterAndExitPressTheOnScreenButtonsThatMoveJumpAndMagnetize()
    {
        StartLevelWith(() =>
        {
            MobileButton left = Button("Left"), right = Button("Right"), jump = Button("Jump"), magnet = Button("Magnet");
            var controls = Make("Mobile Controls").AddComponent<MobileControlsController>();
            controls.mobileLeftButton = left;
            controls.mobileRightButton = right;
            controls.mobileJumpButton = jump;
            controls.mobileMagnetButton = magnet;
        });
        // settingMobile is turned on after the level starts. The buttons are driven by calling
        // their pointer handlers directly with a blank PointerEventData.
        StatisticsManager.PlayerPrefs.SetInt("settingMobile", 1);
        var pointer = new PointerEventData(EventSystem.current);
        PlayerMovement player = Player(1);

        // Pointer enter on Right sets virtualAxisX to 1, and 30 frames move the player past x 2.5.
        // Pointer exit returns the axis to 0.
        Find<MobileButton>("Right").OnPointerEnter(pointer);
        Engine.Frame(30);
        Assert.Equal(1f, player.virtualAxisX);
        Assert.True(player.transform.position.x > 2.5f);
        Find<MobileButton>("Right").OnPointerExit(pointer);
        Engine.Frame(30);
        Assert.Equal(0f, player.virtualAxisX);

        // Holding Jump for 20 frames lifts the player above 1.5, and the following 1.5 s wait runs
        // before the magnet step.
        Find<MobileButton>("Jump").OnPointerEnter(pointer);
        Engine.Frame(20);
        Find<MobileButton>("Jump").OnPointerExit(pointer);
        Assert.True(player.transform.position.y > 1.5f);
        Engine.Seconds(1.5f);

        // After the move to x 14.5 and two frames, three frames of holding Magnet must magnetize
        // the player and set the camera animator's magnet flag.
        player.transform.position = new Vector2(14.5f, 0.45f);
        Engine.Frame(2);
        Find<MobileButton>("Magnet").OnPointerEnter(pointer);
        Engine.Frame(3);
        Assert.True(player.magnetized);
        Assert.True(Camera.main.GetComponent<Animator>().GetBool("magnet"));
    }
}

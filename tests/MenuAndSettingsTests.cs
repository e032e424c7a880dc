/*
 * Drives the main menu, settings, clock, camera, debug console, message boxes, tooltips and screen
 * fitting through the test host's text commands and engine stepping, then checks component fields,
 * scene names and PlayerPrefs. Commands name components as "Type" or "Type#n" with a method or
 * field after a dot, and Find resolves the same references for assertions. Every test opens with
 * TestHost.Start; the settings test passes one data folder to two starts to see what persists
 * between them. Each test ends by requiring that no exception was recorded.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuAndSettingsTests
{
    /// <summary>
    /// Without a reference the type name is used as the reference, so Find&lt;SoundManage&gt;()
    /// resolves "SoundManage", and the result is cast to T.
    /// </summary>
    static T Find<T>(string reference = null) where T : Component => (T)HostApp.Find(reference ?? typeof(T).Name);

    [Fact]
    public void NewGameStartsInTheChosenStoryMode()
    {
        TestHost.Start();
        // The flag is set to 1 first so the later check for 0 shows that starting a new game
        // clears it.
        PlayerPrefs.SetInt("isLoad", 1);
        // Choosing story item #1 updates the story description text at once, before any scene
        // change.
        TestHost.Run("call StoryModeItem#1.OnClickStoryModeItem");
        Assert.StartsWith("【异族入侵】", Find<StoryModeManage>().storyInfoText.text);

        TestHost.Run("call MainGamePanel.OnClickNewGame");
        // Half a second is run before the new scene's managers are read.
        Engine.Run(0.5f);

        Assert.Equal(0, PlayerPrefs.GetInt("isLoad"));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal("异族入侵", Find<StoryModeManage>().CurrStoryMode.storyModeName);
        // This story mode starts with 2,000,000 cash, against the 5,000,000 a default new game has
        // in the room tests.
        Assert.Equal(2000000f, Find<PropertyManage>().Cash);
        Assert.True(Find<TechTreeManage>().IsTechUnlocked("军工制造技术"));
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void EscapeAsksThenQuitsOrSwitchesScenes()
    {
        TestHost.Start();
        // On the main scene Escape opens the exit box with the quit question, and Back closes it
        // without quitting.
        TestHost.Run("key Escape");
        ExitGamePanel exit = Find<ExitGamePanel>();
        Assert.True(exit.ExitGamePanelObj.activeSelf);
        Assert.Equal("确定要退出游戏吗?", exit.speakText.text);
        TestHost.Run("call ExitGamePanel.OnClickBackBtn");
        Assert.False(exit.ExitGamePanelObj.activeSelf);

        Find<Loading>().StartLoading(string.Empty);
        Engine.Step();
        // Loading GameScene through the loader takes simulated time, so three seconds run before
        // the scene name is checked.
        TestHost.Run("call Loading.StartLoading GameScene");
        Engine.Run(3f);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        TestHost.Run("key Escape");
        // In the game scene Escape asks about switching pages, and Exit there returns to MainScene
        // instead of ending the application.
        Assert.Equal("确定要切换页面吗?", Find<ExitGamePanel>().speakText.text);
        TestHost.Run("call ExitGamePanel.OnClickExitBtn");
        Engine.Step();
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        TestHost.Run("key Escape");
        TestHost.Run("call ExitGamePanel.OnClickExitBtn");
        // Only the second Exit, pressed on the main scene, requests quit.
        Assert.True(Engine.QuitRequested);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void SettingsAreKeptForTheNextStart()
    {
        // A unique folder under the temp path keeps these settings apart from other runs, and the
        // second start reads what the first wrote.
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        TestHost.Start(data);
        TestHost.Run("call SoundManage.LoadSoundPrefs");
        // Loading sound prefs from the fresh folder gives the default master volume of 100.
        Assert.Equal(100f, Find<SoundManage>().MasterVolume);
        // The panel call comes before and after the changes; the values are checked only after the
        // restart.
        TestHost.Run("call SetManage.OnClickSetPanel");
        TestHost.Run("set SetManage.masterSlider 40");
        TestHost.Run("set SetManage.autoSaveGameSlider 5");
        TestHost.Run("set SetManage.setFpsToggle0 1");
        TestHost.Run("call SetManage.OnClickSetPanel");
        TestHost.Run("call MainGamePanel.OnClickExitGame");

        // Starting again on the same folder, the slider and the sound manager both come back at
        // 40.
        TestHost.Start(data);
        Assert.Equal(40f, Find<SetManage>().masterSlider.value);
        Assert.Equal(40f, Find<SoundManage>().MasterVolume);
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        // These two settings are read once a game runs: slider value 5 becomes the autosave time,
        // and the first FPS toggle gives a target of 30.
        Assert.Equal(5f, Find<GameTimeManage>().AutoSaveGameTime);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void TheClockRunsHoursAndDays()
    {
        TestHost.Start();
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        // Twenty-five seconds reach 01:00 on the second day, which fits one game hour per second
        // from midnight of day 1: TotalDay is 1 and GameTimeInt, the hour of day, is 1.
        Engine.Run(25f);

        GameTimeManage clock = Find<GameTimeManage>();
        Assert.Equal(1f, clock.TotalDay);
        Assert.Equal(1, clock.GameTimeInt);
        Assert.Equal("2020年01月02日 01:00 第2天", clock.gameTimeText.text);
        Assert.Equal(2, Find<PropertyManage>().LastExplodeDay);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void CameraPansByKeysAndDragZoomsAndFollows()
    {
        TestHost.Start();
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        Transform camera = Camera.main.transform;

        // Holding W for two seconds raises the camera to about y = 2, roughly one unit per second.
        TestHost.Run("key W down");
        Engine.Run(2f);
        TestHost.Run("key W up");
        Assert.InRange(camera.position.y, 1.9f, 2.1f);

        // A one-finger drag held at 0.1 for three seconds pans the camera to x near -10, while z
        // stays at -10.
        TestHost.Run("touch 0 0 began");
        TestHost.Run("touch 0.1 0 moved");
        Engine.Run(3f);
        TestHost.Run("touch 0.1 0 ended");
        Assert.InRange(camera.position.x, -10.1f, -9.5f);
        Assert.Equal(-10f, camera.position.z);

        TestHost.Run("set MapCamera.mapSizeSlider 40");
        Assert.Equal(40f, Camera.main.orthographicSize);
        // Two fingers 10 apart spread to 20 apart, and the orthographic size drops from 40 to 39.
        TestHost.Run("touch 0 0 began 10 0 began");
        TestHost.Run("touch 0 0 moved 20 0 moved");
        TestHost.Run("touch 0 0 ended 20 0 ended");
        Assert.Equal(39f, Camera.main.orthographicSize);

        // Selecting a room and forcing focus centres the camera on it in x and y and keeps z.
        TestHost.Run("call FactoryInfoPanel.OnClickRommItem RoomItem#0");
        TestHost.Run("call FactoryInfoPanel.OnForceRoom");
        Assert.Equal((Vector2)HostApp.Find("RoomItem#0").transform.position, (Vector2)camera.position);
        Assert.Equal(-10f, camera.position.z);

        // Follow is requested twice in a row, and after two seconds the camera must still be
        // within 0.1 of the room.
        TestHost.Run("call MapCamera.ClickToFollow RoomItem#0");
        TestHost.Run("call MapCamera.ClickToFollow RoomItem#0");
        Engine.Run(2f);
        Assert.True(Vector2.Distance(camera.position, HostApp.Find("RoomItem#0").transform.position) < 0.1f);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void CodeOpensTheDebugConsoleWithLogAndFps()
    {
        TestHost.Start();
        DebugManage debug = Find<DebugManage>();
        // The sequence 0111 leaves the debug panel closed while 0010 opens it; only these two
        // sequences are tried.
        TestHost.Run("call DebugManage.OnClickCodeButton 0111");
        Assert.False(debug.debugPanelObj.activeSelf);
        TestHost.Run("call DebugManage.OnClickCodeButton 0010");
        Assert.True(debug.debugPanelObj.activeSelf);

        // Once the panel is open, a code button is written to the log in a black colour tag, and
        // Clear empties the log.
        TestHost.Run("call DebugManage.OnClickCodeButton 7");
        Assert.Contains("<color=#000000>7</color>", debug.logText.text);
        TestHost.Run("call DebugManage.OnClickClear");
        Assert.Equal("", debug.logText.text);
        // The FPS text is checked only after 3.5 seconds of running.
        Engine.Run(3.5f);
        Assert.StartsWith("FPS:", debug.fpsText.text);
        Assert.Equal("版本号:" + MainScene.Version, debug.versionText.text);
        TestHost.Run("call DebugManage.OnClickClosePanel");
        Assert.False(debug.debugPanelObj.activeSelf);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void ANewBoxReplacesTheOldAndConfirmRunsItsCallback()
    {
        TestHost.Start();
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Run(0.5f);
        // Both sliders are set before the two bulk calls. The second call's box, which mentions
        // the output port, replaces the first, so exactly one dialog exists.
        TestHost.Run("set SetManage.InCacheSlider 0.9");
        TestHost.Run("set SetManage.OutCacheSlider 0.8");
        TestHost.Run("call SetManage.OnClickSetAllMachineTaskValue 1");
        TestHost.Run("call SetManage.OnClickSetAllMachineTaskValue 2");
        Assert.Contains("出料口", Find<MessageBoxDialog>().MessageText.text);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MessageBoxDialog>());

        // Clicking the listener confirms the box. The output warning becomes 0.8 and the input
        // warning does not become 0.9, so only the surviving box's callback ran.
        TestHost.Run("call EventTriggerListener#0.OnPointerClick x");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MessageBoxDialog>());
        Machine machine = Find<FactoryInfoPanel>().roomItemList.Find(r => r.Machine != null).Machine;
        Assert.Equal(0.8f, machine.OutCacheBoxWaringPCT);
        Assert.NotEqual(0.9f, machine.InCacheBoxWaringPCT);

        // Joining the group is refused with a system notice, which is empty again after 3.5
        // seconds.
        TestHost.Run("call ForbesManage.OnClickJoinGroup");
        Assert.Equal("您还未跻身排行榜前十，暂无法加入商盟", Find<SystemNotice>().noticeText.text);
        Engine.Run(3.5f);
        Assert.Equal("", Find<SystemNotice>().noticeText.text);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void TooltipShowsWrappedTextWhilePressedAndTheAboutPanelOpens()
    {
        TestHost.Start();
        TooltipPanel tooltip = Find<TooltipPanel>();
        // The pointer is placed before the press. The shown text must equal the help text split at
        // width 20 and contain a line break.
        TestHost.Run("mouse 1500 900");
        TestHost.Run("call TooltipShowItem.OnPointerDown x");
        Assert.True(tooltip.TooltipPanelObj.activeSelf);
        Assert.Equal(BaseTools.GetSplitStr(ConfigDict.App["HOW_TO_PLAY"], 20), tooltip.toolTipText.text);
        Assert.Contains("\n", tooltip.toolTipText.text);
        TestHost.Run("call TooltipShowItem.OnPointerUp x");
        Assert.False(tooltip.TooltipPanelObj.activeSelf);
        TestHost.Run("call AboutManage.OnOpenPanel");
        Assert.True(Find<AboutManage>().aboutPanel.activeSelf);
        Assert.Equal(ConfigDict.App["ABOUT"], Find<AboutManage>().aboutText.text);

        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        // Item #2 in the game scene has the GameEvent type, and pressing it does not open the
        // tooltip panel.
        TestHost.Run("call TooltipShowItem#2.OnPointerDown x");
        Assert.Equal("GameEvent", Find<TooltipShowItem>("TooltipShowItem#2").tooltipType);
        Assert.False(Find<TooltipPanel>().TooltipPanelObj.activeSelf);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void CanvasFitsANarrowScreenByWidthAndTheLanguageIsSet()
    {
        // Screen width and language are global, so the finally block restores 1920 and Simplified
        // Chinese for the other tests.
        Screen.width = 1080;
        try
        {
            TestHost.Start();
            // At width 1080 the scaler matches by width (0), and the raycaster uses the main
            // camera.
            Assert.Equal(0f, Find<CanvasScaler>().matchWidthOrHeight);
            Assert.Same(Camera.main, Find<MyGraphicRaycaster>().eventCamera);

            // After switching to English, the exit box shows the English quit question.
            TestHost.Run("call LanguageSet.SetLanguage English");
            TestHost.Run("key Escape");
            Assert.Equal("Are you sure you want to quit the game?", Find<ExitGamePanel>().speakText.text);
            Assert.Empty(TestHost.Exceptions);
        }
        finally
        {
            Screen.width = 1920;
            LTLocalization.ManualSetLanguage(SystemLanguage.ChineseSimplified);
        }
    }
}

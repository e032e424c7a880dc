using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuAndSettingsTests
{
    static T Find<T>(string reference = null) where T : Component => (T)HostApp.Find(reference ?? typeof(T).Name);

    [Fact]
    public void J1_NewGameStartsInTheChosenStoryMode()
    {
        TestHost.Start();
        PlayerPrefs.SetInt("isLoad", 1);
        TestHost.Run("call StoryModeItem#1.OnClickStoryModeItem");
        Assert.StartsWith("【异族入侵】", Find<StoryModeManage>().storyInfoText.text);

        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Run(0.5f);

        Assert.Equal(0, PlayerPrefs.GetInt("isLoad"));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal("异族入侵", Find<StoryModeManage>().CurrStoryMode.storyModeName);
        Assert.Equal(2000000f, Find<PropertyManage>().Cash);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void J3_EscapeAsksThenQuitsOrSwitchesScenes()
    {
        TestHost.Start();
        TestHost.Run("key Escape");
        ExitGamePanel exit = Find<ExitGamePanel>();
        Assert.True(exit.ExitGamePanelObj.activeSelf);
        Assert.Equal("确定要退出游戏吗?", exit.speakText.text);
        TestHost.Run("call ExitGamePanel.OnClickBackBtn");
        Assert.False(exit.ExitGamePanelObj.activeSelf);

        TestHost.Run("call Loading.StartLoading GameScene");
        Engine.Run(3f);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        TestHost.Run("key Escape");
        Assert.Equal("确定要切换页面吗?", Find<ExitGamePanel>().speakText.text);
        TestHost.Run("call ExitGamePanel.OnClickExitBtn");
        Engine.Step();
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        TestHost.Run("key Escape");
        TestHost.Run("call ExitGamePanel.OnClickExitBtn");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(TestHost.Exceptions);
    }

    [Fact]
    public void J71_SettingsAreKeptForTheNextStart()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        TestHost.Start(data);
        TestHost.Run("call SetManage.OnClickSetPanel");
        TestHost.Run("set SetManage.masterSlider 40");
        TestHost.Run("set SetManage.autoSaveGameSlider 5");
        TestHost.Run("set SetManage.setFpsToggle0 1");
        TestHost.Run("call SetManage.OnClickSetPanel");
        TestHost.Run("call MainGamePanel.OnClickExitGame");

        TestHost.Start(data);
        Assert.Equal(40f, Find<SetManage>().masterSlider.value);
        Assert.Equal(40f, Find<SoundManage>().MasterVolume);
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        Assert.Equal(5f, Find<GameTimeManage>().AutoSaveGameTime);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Empty(TestHost.Exceptions);
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MainSceneTests
{
    [Fact]
    public void NewGameSwitchesToGameScene()
    {
        TestHost.Start();
        PlayerPrefs.SetInt("isLoad", 1);
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        Assert.Equal(0, PlayerPrefs.GetInt("isLoad"));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Empty(TestHost.Exceptions);
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameSceneTests
{
    [Fact]
    public void GameSceneRunsAGameDayWithoutExceptions()
    {
        TestHost.Start();
        TestHost.Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Empty(GameScene.Missing);
        Engine.Run(24f);
        Assert.Empty(TestHost.Exceptions);
    }
}

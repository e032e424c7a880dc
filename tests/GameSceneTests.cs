/*
 * Smoke test of the game scene. It starts a new game and runs one game day. It then lists and
 * shows, through host commands, every component whose type name ends in Manage. Each listing must
 * echo the name, and no show may report an error.
 */
using System.Linq;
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
        string[] managers = Engine.SceneObjects().SelectMany(go => go.GetComponents<MonoBehaviour>())
            .Select(c => c.GetType().Name).Where(n => n.EndsWith("Manage")).Distinct().ToArray();
        Assert.True(managers.Length > 30);
        foreach (string manager in managers)
        {
            Assert.StartsWith(manager, TestHost.Run("list " + manager));
            Assert.DoesNotContain("error:", TestHost.Run("show " + manager));
        }
    }
}

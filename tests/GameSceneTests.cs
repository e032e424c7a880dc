using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
    [Fact]
    public void GameSceneRunsAGameDayWithoutExceptions()
    {
        var exceptions = new List<string>();
        Application.LogCallback log = (message, stack, type) =>
        {
            if (type == LogType.Exception)
                exceptions.Add(message + "\n" + stack);
        };
        Application.logMessageReceived += log;
        try
        {
            Engine.Reset();
            Engine.ResourcesPath = ResourcesFolder();
            Engine.SceneBuilder = s => { if (s == "GameScene") GameScene.Build(); };
            Engine.Boot();
            Engine.LoadScene("GameScene");
            Engine.Run(24f);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        Assert.Empty(GameScene.Missing);
        Assert.Empty(exceptions);
    }

    static string ResourcesFolder()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
                return Path.Combine(dir.FullName, "src", "Resources");
        throw new DirectoryNotFoundException("src/Resources");
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host on a fresh data folder and records the exceptions the game logs.</summary>
public static class TestHost
{
    public static readonly List<string> Exceptions = new List<string>();
    static bool listening;

    public static void Start(string dataPath = null)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        Exceptions.Clear();
        if (!listening)
        {
            listening = true;
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Exception) Exceptions.Add(message + "\n" + stack);
            };
        }
        dataPath ??= Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        HostApp.Start(dataPath);
    }

    public static string Run(string command) => HostApp.Execute(command);
}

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
    /// <summary>Every line the game logged since the menu was built.</summary>
    public static readonly List<string> Logs = new List<string>();
    /// <summary>Every system notice since the menu was built (a newer one replaces the shown text).</summary>
    public static readonly List<string> Notices = new List<string>();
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
                Logs.Add(message);
                if (message.StartsWith("【通知】")) Notices.Add(message.Substring(4));
            };
        }
        dataPath ??= Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        HostApp.Start(dataPath);
        Logs.Clear();
        Notices.Clear();
    }

    public static string Run(string command) => HostApp.Execute(command);

    /// <summary>Starts the host and clicks the menu's new game.</summary>
    public static void NewGame()
    {
        Start();
        Run("call MainGamePanel.OnClickNewGame");
        Engine.Step();
    }

    /// <summary>Clicks a room on the map (press and release over it).</summary>
    public static RoomItem Click(RoomItem room)
    {
        Vector3 p = room.transform.position;
        Run($"mouse {p.x} {p.y} down");
        Run($"mouse {p.x} {p.y} up");
        return room;
    }

    /// <summary>Presses the open dialog's confirm button.</summary>
    public static string Confirm() => Run("call EventTriggerListener#0.OnPointerClick click");
}

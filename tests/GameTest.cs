/*
 * Base of the tests: each test runs on a fresh scene with fresh PlayerPrefs, collects what the game
 * logs (ad calls, analytics events, toasts) and fails if a script threw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly List<string> log = new List<string>();
    readonly List<string> exceptions = new List<string>();
    protected GameHost host;

    protected GameTest()
    {
        PlayerLoop.Reset();
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        log.Add(condition);
        if (type == LogType.Exception)
            exceptions.Add(condition + "\n" + stackTrace);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Assert.Empty(exceptions);
    }

    /// <summary>Starts the game as the host does.</summary>
    protected GameHost StartGame()
    {
        host = new GameHost();
        return host;
    }

    /// <summary>Runs typed lines; returns what the last one printed.</summary>
    protected string Run(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines)
            output = host.Execute(line);
        return output;
    }

    /// <summary>The text of the active Text whose object has that name, or null.</summary>
    protected static string TextOf(string name)
    {
        return PlayerLoop.SceneObjects()
            .Where(go => go.activeInHierarchy && go.name == name)
            .Select(go => go.GetComponents<Text>().FirstOrDefault())
            .FirstOrDefault(t => t != null)?.text;
    }

    protected bool Logged(string line)
    {
        return log.Contains(line);
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}

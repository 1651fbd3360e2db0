/*
 * Base class for the xUnit tests that drives the game through a console-like host. Each test
 * instance gets its own temporary data directory, an engine reset to offline state, all scenes
 * registered, and a host that writes into an in-memory StringWriter. Engine state is reached only
 * through static calls, so test parallelization is turned off for the whole assembly. Dispose
 * removes the directory afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "wordgame-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Output = new StringWriter();
    protected readonly Host Host;

    protected GameTest()
    {
        Engine.Reset(DataDir);
        Engine.InternetReachability = NetworkReachability.NotReachable;
        Scenes.RegisterAll();
        Host = new Host(Output);
    }

    protected void Start(string scene = "Loader")
    {
        Engine.LoadScene(scene);
        Engine.Settle();
    }

    protected string Do(string command)
    {
        // Recording the length first lets the method return only what this command wrote. For
        // example, 120 characters before and 150 after returns the last 30.
        var before = Output.ToString().Length;
        Host.Execute(command);
        return Output.ToString().Substring(before);
    }

    protected void Seed(int highestIndex, int credit = 50)
    {
        PlayerPrefs.SetInt("HighestPuzzleIndex", highestIndex);
        PlayerPrefs.SetInt("Credit", credit);
    }

    protected void SolvePuzzle()
    {
        // The snapshot is taken before any swipe so that the set of words to swipe stays fixed
        // while swipes mark words found.
        foreach (var word in LevelManager.instance.level.PuzzleWords.Where(w => !w.isFound).Select(w => w.word).ToList())
        {
            Do("swipe " + word);
        }
    }

    protected string Show()
    {
        return Host.Show();
    }

    protected void Restart()
    {
        Engine.Quit();
        // Reuses the constructor's data directory rather than a new one, and again forces the
        // engine offline before loading the default scene.
        Engine.Reset(DataDir);
        Engine.InternetReachability = NetworkReachability.NotReachable;
        Start();
    }

    protected void AssertNoErrors()
    {
        Assert.True(Debug.ErrorCount == 0, string.Join("\n", Debug.Entries));
    }

    public void Dispose()
    {
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
    }
}

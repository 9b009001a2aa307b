// Each test gets a fresh world: the stand-in emptied, the game's singletons cleared and its own
// PlayerPrefs file, then the scenes loaded as the start loads them.
using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string prefsPath = Path.GetTempFileName();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        NewWorld();
    }

    /// <summary>Starts the game again in a new world, as a new run would, on the same PlayerPrefs file.</summary>
    protected static void NewWorld()
    {
        Player.Reset();
        foreach (var type in typeof(CountUP).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
        Game.Start();
    }

    /// <summary>Saves these keys and restarts on them, so the game starts from a saved game.</summary>
    protected static void StartWith(params (string key, float value)[] saved)
    {
        foreach (var (key, value) in saved)
            if (key.EndsWith("Multiplier") || key.EndsWith("Interval")) PlayerPrefs.SetFloat(key, value); else PlayerPrefs.SetInt(key, (int)value);
        PlayerPrefs.Save();
        NewWorld();
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.True(Game.Do(command, TextWriter.Null));
    }

    protected static void SkipOpening() => Do("click OpeningScreenButton", "click OpeningScreenButton", "click OpeningScreenButton",
        "click OpeningScreenButton", "click OpeningScreenButton", "click OpeningScreenButton");

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static bool Shown(string name) => Find(name) != null;
    protected static string TextOf(string name) => Find(name).GetComponent<Text>()?.text ?? Find(name).GetComponent<TextMeshProUGUI>().text;
    protected static string Score => TextOf("ScoreText");

    protected static void WaitFor(string name, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && !Shown(name); t += 0.5f) Do("wait 0.5");
        Assert.True(Shown(name), name + " never appeared");
    }

    public void Dispose()
    {
        File.Delete(prefsPath);
        Assert.Equal(0, Player.Exceptions);
    }
}

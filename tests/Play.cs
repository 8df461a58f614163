using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays input lines through the example host (example/) in a fresh engine and returns what it printed.
/// </summary>
public static class Play
{
    public static string Run(int scene, params string[] lines)
    {
        return Run(null, scene, lines);
    }

    /// <summary>
    /// As Run, keeping PlayerPrefs in the given folder (a fresh one when null), so a second run
    /// on the same folder is a restart.
    /// </summary>
    public static string Run(string prefsFolder, int scene, params string[] lines)
    {
        return Run(prefsFolder, null, scene, lines);
    }

    /// <summary>
    /// As Run, with the assets (made anew after the engine's reset) changed by setup before the
    /// scene is built, as a level designer would set them.
    /// </summary>
    public static string RunWith(Action setup, int scene, params string[] lines)
    {
        return Run(null, setup, scene, lines);
    }

    /// <summary>
    /// The prefab of the named asset in the prefab libraries, for a RunWith setup to change.
    /// </summary>
    public static GameObject Prefab(string assetName)
    {
        return Assets.PrefabLibraries.SelectMany(l => l.Assets).Single(a => a.AssetName == assetName).Prefab;
    }

    static string Run(string prefsFolder, Action setup, int scene, string[] lines)
    {
        EngineHost.Reset();
        EngineHost.PlayerPrefsFolder = prefsFolder ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(1);
        setup?.Invoke();
        StringWriter output = new StringWriter();
        using (Session session = new Session(output))
        {
            session.Start(scene);
            foreach (string line in lines)
                Assert.True(session.Execute(line), line + "\n" + output);
        }
        Assert.Empty(EngineHost.Errors);
        return output.ToString();
    }

    public static string Sample()
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.txt"));
    }
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays input lines from the start (example/) in a fresh engine and returns what it printed.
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
        EngineHost.Reset();
        EngineHost.PlayerPrefsFolder = prefsFolder ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(1);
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

using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the player's loop the way a user does, each test on a PlayerPrefs file of its own.
/// </summary>
public static class Play
{
    public static void NewPrefs()
    {
        Engine.prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        // As at a program start the player data begins fresh: with no save to load,
        // UserData.LoadGameData leaves the last test's game (and its threats) in place.
        foreach (System.Reflection.FieldInfo field in typeof(UserData).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
        {
            field.SetValue(null, Activator.CreateInstance(field.FieldType));
        }
    }

    /// <summary>
    /// Runs the commands from the first scene and returns what the player printed.
    /// </summary>
    public static string Run(string firstScene, params string[] commands)
    {
        StringWriter output = new StringWriter();
        Player.Run(firstScene, new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }
}

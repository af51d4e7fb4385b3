using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes in a data folder of the test run's own and drives them with typed commands.</summary>
public static class Play
{
    public static readonly string Data = Path.Combine(Path.GetTempPath(), "program-tests-" + Environment.ProcessId);
    public static readonly List<string> Log = new List<string>();

    static Play() => Debug.Logged += line => Log.Add(line);

    /// <summary>Starts the program in a scene, with a new data folder unless it keeps the last one (a restart).</summary>
    public static void Start(int scene = 0, bool keepData = false)
    {
        if (!keepData && Directory.Exists(Data)) Directory.Delete(Data, true);
        Application.persistentDataPath = Data;
        Screen.SetResolution(1920, 1080, FullScreenMode.ExclusiveFullScreen);
        Log.Clear();
        // A new process would make the language singleton afresh from the saved preference.
        typeof(Language).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host.Start(scene);
    }

    /// <summary>Quits as the player would, then starts again with the same data folder.</summary>
    public static void Restart(int scene = 0)
    {
        Host.Run("quit");
        Start(scene, keepData: true);
    }

    /// <summary>Scene 1 with the opening monologue skipped: the player has control.</summary>
    public static void Playing()
    {
        Start(1);
        Do("wait 1.2", "key Space 100", "wait 2");
    }

    /// <summary>The player's root, which carries the body.</summary>
    public static Transform Player => Find<Controller>().transform.parent;

    public static string Do(params string[] commands) => string.Concat(commands.Select(Host.Run));

    public static T Find<T>(string name = null) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().First(c => name == null || c.gameObject.name == name);
}

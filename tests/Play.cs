// Shared by the tests: runs the player on a scene with its own data folder, and reads what it shows.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Starts the scene with fresh prefs and play-games files (or those already written to the folder); build, if given, builds its scenes.</summary>
    public static string Start(string scene, string dataDir = null, System.Action<string> build = null)
    {
        dataDir = dataDir ?? Directory.CreateTempSubdirectory("stubdata").FullName;
        StubHost.DataDir = dataDir;
        Player.Start(scene, build);
        return dataDir;
    }

    /// <summary>Runs the commands, one a line, and returns all they showed and the game logged meanwhile.</summary>
    public static List<string> Run(params string[] commands)
    {
        int from = StubHost.Log.Count;
        var shown = new List<string>();
        foreach (string c in commands) shown.AddRange(Player.Command(c));
        return StubHost.Log.Skip(from).Concat(shown).ToList();
    }

    public static T Get<T>(string name) => Player.Find(name).GetComponent<T>();
}

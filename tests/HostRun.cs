using System.IO;
using UnityEngine;
using Xunit;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

// Runs the host as a player would: a scene, then typed commands; collects what it prints.
public class HostRun
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter writer; // output under one lock: the save's continuation prints from the thread pool.
    public readonly GameHost Host;
    public readonly string SaveFolder;

    // A run may read its own copy of Assets (another language in its config.json).
    public HostRun(string scene, string saveFolder = null, string assets = null)
    {
        SaveFolder = saveFolder ?? Directory.CreateTempSubdirectory().FullName;
        writer = TextWriter.Synchronized(output);
        Host = new GameHost(writer, SaveFolder, assets);
        Host.Load(scene);
    }

    public string Run(params string[] commands)
    {
        int from = Text.Length;
        foreach (string c in commands) Host.Command(c);
        return Text.Substring(from);
    }

    // All the run has printed, read under the writes' lock.
    public string Text { get { lock (writer) return output.ToString(); } }

    // Clicks a door, then waits while the player walks there and the next scene fades in.
    public string Through(string door)
    {
        string output = Run("click " + door);
        for (int i = 0; i < 60 && !output.Contains("scene loaded"); i++) output += Run("wait 0.5");
        return output + Run("wait 2");
    }

    public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    // A copy of Assets whose config selects Chinese, with the player it names.
    public static string Chinese(string player = "None")
    {
        string assets = Directory.CreateTempSubdirectory().FullName, from = System.AppContext.BaseDirectory + "Assets/8_Translations/";
        Directory.CreateDirectory(assets + "/8_Translations");
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, assets + "/8_Translations/" + Path.GetFileName(f));
        File.WriteAllText(assets + "/8_Translations/config.json", File.ReadAllText(from + "config.json")
            .Replace("\"selected\": \"en\"", "\"selected\": \"ch\"").Replace("\"player\": \"None\"", "\"player\": \"" + player + "\""));
        return assets;
    }
}

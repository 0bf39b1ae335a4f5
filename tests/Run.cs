using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example host the way its users do: a command line and an input script.
/// </summary>
static class Run
{
    public static string Root = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../.."));

    /// <summary>
    /// A fresh data folder (PlayerPrefs and written maps) for the runs that follow.
    /// </summary>
    public static string Data()
    {
        string data = Path.Combine(Path.GetTempPath(), "fox-tests-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        Info.state = new[] { 5, 0 };
        Mouse.number = 0;
        return data;
    }

    /// <summary>
    /// Runs in a fresh data folder.
    /// </summary>
    public static string Script(string script, params string[] args)
    {
        Data();
        return Keep(script, args);
    }

    /// <summary>
    /// Runs in the data folder of the run before.
    /// </summary>
    public static string Keep(string script, params string[] args)
    {
        for (int i = 0; i < args.Length; i++)
            if (args[i].Contains('\n'))
            {
                string path = Path.Combine(Application.persistentDataPath, "map" + i + ".txt");
                File.WriteAllText(path, args[i]);
                args[i] = path;
            }
        Directory.SetCurrentDirectory(Root);
        Application.streamingAssetsPath = Path.Combine(Root, "src", "StreamingAssets");
        StringWriter output = new StringWriter();
        Program.Run(args, new StringReader(script), output);
        return output.ToString();
    }
}

// The start: the engine's part of running the app, with the console player on standard input.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Prepare(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "catalogue-player"));
        SceneManager.LoadScene("Startup");
        Host.Run(0.1f);
        Host.RunConsole(Console.In, Console.Out);
    }

    /// <summary>
    /// Sets the data folder, finds the assets and registers the scenes; loading a scene starts the app.
    /// </summary>
    public static void Prepare(string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Host.AssetsPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        Host.RegisterScene("Startup", Scenes.Startup);
        Host.RegisterScene("Showroom", Scenes.Showroom);
        Host.RegisterScene("AR", Scenes.AR);
    }
}

/*
 * Helpers that run the app end to end for the tests. One catalogue server is started on a free
 * loopback port and shared by the whole run, and the API and file URLs point at it. Start resets
 * the Host, prepares a data folder, points the first settings source at the server and loads the
 * Startup scene. The login helpers then drive the UI by object name through Host, and Until steps
 * the Host until a condition holds or fails the test. Parallel test runs are turned off, since
 * every test uses the same static Host and server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app as the player does, on a fresh data folder, against the catalogue server stand-in.
/// </summary>
static class App
{
    public const string Design1 = "Box one", Design2 = "Box two", Design3 = "Display three", VideoId = "abcDEF12345";
    /// <summary>
    /// Started once per run, on a port found free at that moment, and shared by every test.
    /// </summary>
    public static readonly CatalogServer.Server Server = CatalogServer.Server.Start(FreePort());
    public static string ApiUrl => "http://127.0.0.1:" + Server.Port + "/api/login";
    public static string FileUrl(string path) => "http://127.0.0.1:" + Server.Port + "/files/" + path;
    /// <summary>
    /// Nothing should be listening on a port that was just found free, so the app meets a failed
    /// connection, unless another process takes the port in the meantime.
    /// </summary>
    public static string UnreachableApiUrl() => "http://127.0.0.1:" + FreePort() + "/api/login";

    /// <summary>
    /// Binding to port 0 lets the system pick an unused port, and stopping the listener frees it
    /// again for the caller.
    /// </summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static string NewFolder()
    {
        // Each folder has a new GUID name under the temp directory, so a run given no folder
        // starts with no saved data.
        string path = Path.Combine(Path.GetTempPath(), "catalogue-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static SettingsData Settings => Host.LoadAsset<SettingsData>("Settings.json");

    /// <summary>A new run of the app; the same data folder again is a restart.</summary>
    public static string Start(string dataPath = null, string apiUrl = null, Action before = null)
    {
        // The settings URL and the before callback are applied before the Startup scene is loaded,
        // so that scene starts with them in place; passing a folder used before keeps its saved
        // data, which makes a restart.
        Host.Reset();
        GlobalPersistent.StartupMode = StartupOptions.Default;
        dataPath = dataPath ?? NewFolder();
        Program.Prepare(dataPath);
        Settings.sources[0].url = apiUrl ?? ApiUrl;
        if (before != null) before();
        SceneManager.LoadScene("Startup");
        // LoadScene only marks the scene as pending for the end of the frame, so stepping is what
        // brings the Startup scene up.
        Host.Step();
        Host.Step();
        return dataPath;
    }

    public static void LogIn(string user = "DEMO", string password = "demo", bool remember = false)
    {
        // The Login button is clicked only when it shows, and RememberMe is toggled once from
        // whatever state it is in.
        if (Active("Login")) Host.Click("Login");
        Host.Type("Username", user);
        Host.Type("Password", password);
        if (remember) Host.Toggle("RememberMe");
        Host.Click("Submit");
    }

    /// <summary>Logs in and waits for the finished content update.</summary>
    public static void LogInUpdated()
    {
        LogIn();
        Until(() => Active("Start"));
    }

    public static void ToShowroom()
    {
        LogInUpdated();
        Host.Click("Start");
        Until(() => Active("Circle") && Active(Design1));
    }

    /// <summary>
    /// Fails the test unless the condition holds within the given seconds (20 by default), as
    /// counted by Host.RunUntil.
    /// </summary>
    public static void Until(Func<bool> done, float seconds = 20f)
    {
        Assert.True(Host.RunUntil(done, seconds));
    }

    public static bool Active(string name) => Host.Find(name) != null;

    public static string Text(string name) => Host.Find(name).GetComponent<Text>().text;

    public static T Find<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();
}

/*
 * Tests the startup scene: first start, the login form, online and offline login, content download
 * with its progress labels, the cache on later starts, error alerts, navigation between the views,
 * and auto-login. Start returns the data folder and takes an optional API URL and a callback run
 * before startup; LogIn and LogInUpdated drive the login form. ShowsAlert compares the dialog text
 * with the message stored in the named alert asset, so the tests do not hard-code alert wording.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static App;

public class StartupTests
{
    /// <summary>
    /// Waits for the dialog first, because alerts appear after a request finishes and not on the
    /// frame the login is sent.
    /// </summary>
    static void ShowsAlert(string name)
    {
        Until(() => Active("AlertDialog"));
        Assert.Equal(Host.LoadAsset<UI_Dialog.AlertMessageData>("Alerts/" + name + ".json").DefaultMessage, Text("AlertMessage"));
    }

    [Fact]
    public void FirstStartMakesFoldersSavesSettingsAndAsksLoginOrDemo()
    {
        string data = Start();
        Assert.True(Directory.Exists(Path.Combine(data, "images")));
        Assert.True(Directory.Exists(Path.Combine(data, "users_designs")));
        Assert.True(File.Exists(Path.Combine(data, "settings.dat")));
        Assert.True(File.Exists(Path.Combine(data, "users.dat")));
        Assert.True(Active("LoginOrDemo"));
        Assert.False(Active("LoginForm"));
        Assert.True(Active("Demo") && Active("Login"));
    }

    [Fact]
    public void LogoutModeShowsTheLoginForm()
    {
        // The callback sets the startup mode before the scene starts, so the login form opens
        // directly and the choice view is skipped.
        Start(before: () => GlobalPersistent.StartupMode = StartupOptions.Logout);
        Assert.True(Active("LoginForm"));
        Assert.False(Active("LoginOrDemo"));
    }

    [Fact]
    public void OnlineLoginDownloadsContentAndBuildsCategories()
    {
        string data = Start();
        LogInUpdated();
        // The labels count finished items out of all items: all 3 bundles and all 17 images, and
        // the full progress bar shows its finished colour.
        Assert.Equal("3/3", Text("ABStatus"));
        Assert.Equal("17/17", Text("ImagesStatus"));
        var bar = Find<ProgressBar>("ImagesProgress");
        Assert.Equal(1f, bar.Bar.rectTransform.localScale.x);
        Assert.Equal(bar.LoadingFinishedColor, bar.Bar.color);
        var categories = GlobalPersistent.AppData.Categories;
        Assert.Equal(new[] { "All", "Free", "Favourites", "Boxes", "Displays" }, categories.Select(c => c.CategoryName));
        // Categories hold 3, 1, 1, 2 and 1 items in the order All, Free, Favourites, Boxes,
        // Displays, so All holds every design.
        Assert.Equal(new[] { 3, 1, 1, 2, 1 }, categories.Select(c => c.ItemList.Count));
        Assert.All(categories, c => Assert.NotNull(c.Icon));
        Assert.All(categories[0].ItemList, i => Assert.NotNull(i.Icon));
        Assert.Equal(17, Directory.GetFiles(Path.Combine(data, "images")).Length);
        Assert.True(File.Exists(Path.Combine(data, "users_designs", "DEMO_designs.dat")));
        Assert.Equal("DEMO", GlobalPersistent.AppData.LastUser.username);

        Host.Click("Start");
        Until(() => Active("Circle"));
    }

    [Fact]
    public void CachedContentCountsAsDoneAndIsNotDownloadedAgain()
    {
        // Test data is copied to a new folder so the server's files can be deleted without
        // touching the shared data.
        string source = Path.Combine(System.AppContext.BaseDirectory, "Data"), files = NewFolder();
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(files, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        var server = CatalogServer.Server.Start(FreePort(), files);
        string api = "http://127.0.0.1:" + server.Port + "/api/login";
        string data = Start(apiUrl: api);
        LogInUpdated();

        // The server keeps only what the device no longer holds: anything else fetched again fails.
        File.Delete(Path.Combine(data, "images", "D1_design_icon.png"));
        Directory.Delete(Path.Combine(files, "bundles"), true);
        foreach (string image in Directory.GetFiles(Path.Combine(files, "images")))
            if (Path.GetFileName(image) != "D1.png") File.Delete(image);
        // The app starts again over the same data folder in update mode; it can only reach Start
        // with all items counted as done if it takes what it already holds from the device.
        Start(data, api, () => GlobalPersistent.StartupMode = StartupOptions.Update);
        Assert.True(Active("Spinner") || Active("ContentUpdate"));
        Until(() => Active("Start"));
        server.Stop();
        Assert.Equal("3/3", Text("ABStatus"));
        Assert.Equal("17/17", Text("ImagesStatus"));
        Assert.Equal(17, Directory.GetFiles(Path.Combine(data, "images")).Length);
    }

    [Fact]
    public void SubmitNeedsBothFieldsAndAnEmptyFieldMakesNoRequest()
    {
        Start();
        Host.Click("Login");
        var submit = Find<Button>("Submit");
        // Submit is enabled only while both fields are non-empty, and clearing the username
        // disables it again.
        Assert.False(submit.interactable);
        Host.Type("Username", "DEMO");
        Assert.False(submit.interactable);
        Host.Type("Password", "demo");
        Assert.True(submit.interactable);
        Host.Type("Username", "");
        Assert.False(submit.interactable);

        // Calling LogIn directly with an empty username sends no request, so after half a second
        // the form is still there and no spinner is shown.
        Find<Startup>("Startup").LogIn("", "demo", false);
        Host.Run(0.5f);
        Assert.True(Active("LoginForm"));
        Assert.False(Active("Spinner"));
    }

    [Fact]
    public void WrongPasswordAlertsAndGoesBackToTheLoginForm()
    {
        Start();
        LogIn("DEMO", "wrong");
        ShowsAlert("WrongCredentials");
        Assert.True(Active("LoginForm"));
        // A rejected login must not add a user, so the saved users list stays empty.
        Assert.Empty(GlobalPersistent.AppData.Users);

        Host.Click("AlertClose");
        LogInUpdated();
        Assert.Equal("Start", Text("CONTENT_UPDATE_START"));
    }

    [Fact]
    public void APasswordWithReservedCharactersLogsIn()
    {
        Start();
        // The password contains characters that have a meaning in URLs and form data, so login
        // works only if they are sent as given.
        LogIn("SYMBOLS", "p&ss+w#rd");
        Until(() => Active("Start"));
        Assert.Equal("SYMBOLS", GlobalPersistent.AppData.LastUser.username);
    }

    [Fact]
    public void UnreadableAnswerShowsTheParseErrorAndGoesBackToTheLoginForm()
    {
        // The API URL points at a PNG, so the answer cannot be parsed and, with debug on, its
        // error text is shown.
        Start(apiUrl: FileUrl("images/D1.png"));
        Settings.DebugOn = true;
        LogIn();
        Until(() => Active("AlertDialog"));
        Assert.Equal("Error while parsing api response", Text("AlertMessage"));
        Assert.True(Active("LoginForm"));
    }

    [Fact]
    public void OfflineLoginUsesTheSavedUserAndDesigns()
    {
        string data = Start();
        LogInUpdated();
        // The first login saves the user and designs online; the later starts use an unreachable
        // API, so only saved data can be used.
        string offline = UnreachableApiUrl();

        Start(data, offline);
        LogInUpdated();
        Assert.Equal("3/3", Text("ABStatus"));
        Assert.Equal("17/17", Text("ImagesStatus"));
        Assert.Equal(5, GlobalPersistent.AppData.Categories.Count);

        Start(data, offline);
        // Offline, a user who was never saved gets the wrong-credentials alert, not a connection
        // error.
        LogIn("OTHER", "demo");
        ShowsAlert("WrongCredentials");

        // Without the saved designs file the saved user can still be matched, but there is no
        // content, so the login form comes back with that alert.
        File.Delete(Path.Combine(data, "users_designs", "DEMO_designs.dat"));
        Start(data, offline);
        LogIn();
        ShowsAlert("NoContentInLocal");
        Assert.True(Active("LoginForm"));
    }

    [Fact]
    public void OfflineLoginWithoutSavedUsersIsAConnectionError()
    {
        // Offline with no saved users, nothing can be checked, so the failure is shown as a
        // connection error.
        Start(apiUrl: UnreachableApiUrl());
        LogIn();
        ShowsAlert("ConnectionError");
        Assert.True(Active("LoginForm"));
    }

    [Fact]
    public void CancelAndDemoNavigateBetweenTheViews()
    {
        Start();
        Host.Click("Demo");
        Assert.True(Active("ContentUpdate"));
        Assert.True(Active("Start"));
        // Demo mode counts one bundle and no images.
        Assert.Equal("1/1", Text("ABStatus"));
        Assert.Equal("0/0", Text("ImagesStatus"));
        Host.Click("CancelUpdate");
        Assert.True(Active("LoginForm"));
        Host.Click("Cancel");
        Assert.True(Active("LoginOrDemo"));
        Host.Click("Login");
        Assert.True(Active("LoginForm"));
        Host.Click("Register");
        Assert.Contains(Find<LoginForm>("LoginForm").ArtioscadRegisterPage, Application.openedURLs);

        // Cancelling the update while it runs and then logging in again must still give every item
        // in All an icon.
        Find<Startup>("Startup").LogIn("DEMO", "demo", false);
        Until(() => Active("ContentUpdate"));
        Host.Click("CancelUpdate");
        LogInUpdated();
        Assert.All(GlobalPersistent.AppData.Categories[0].ItemList, i => Assert.NotNull(i.Icon));
    }

    [Fact]
    public void RememberMeLogsTheUserInAtTheNextStart()
    {
        string data = Start();
        LogIn(remember: true);
        Until(() => Active("Start"));

        // With remember me set, the next start logs in alone and reaches Start without the form.
        Start(data);
        Assert.True(GlobalPersistent.Settings.AutoLogin);
        Until(() => Active("Start"));
        Assert.Equal("DEMO", GlobalPersistent.AppData.LastUser.username);

        // Cancelling from there shows the login form filled from the saved settings.
        Host.Click("CancelUpdate");
        Assert.True(Find<Toggle>("RememberMe").isOn);
        Assert.Equal("DEMO", Find<InputField>("Username").text);
    }
}

/*
 * Tests the queued alert dialog, debug-only messages, switching languages and keeping the choice,
 * the range check on the API source index, and the upkeep buttons that clear images, cached
 * bundles, users and settings. Each test starts from Start, which returns the data folder; passing
 * that folder back to Start runs the app again over the same saved files.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;
using static App;

public class SettingsTests
{
    /// <summary>
    /// Builds an alert asset in code, so each test can set the text and the timeout, where a
    /// timeout of 0 leaves the dialog open until it is closed.
    /// </summary>
    static UI_Dialog.AlertMessageData Message(string text, float timeout = 0f)
    {
        var data = ScriptableObject.CreateInstance<UI_Dialog.AlertMessageData>();
        data.DefaultMessage = text;
        data.timeout = timeout;
        return data;
    }

    [Fact]
    public void AlertsShowQueuedMessagesOneAtATimeClosingByButtonOrTimeout()
    {
        Start();
        GlobalPersistent.Alert.Add(Message("first"));
        // Both alerts are queued before any frame runs, so the second must wait until the first is
        // closed.
        GlobalPersistent.Alert.Add(Message("second", 0.3f));
        Host.Step();
        Assert.Equal("first", Text("AlertMessage"));
        // Half a second goes by, yet the first alert stays because its timeout is 0; the second
        // closes itself within the 0.5 s run because its timeout is 0.3 s.
        Host.Run(0.5f);
        Assert.Equal("first", Text("AlertMessage"));
        Host.Click("AlertClose");
        Assert.Equal("second", Text("AlertMessage"));
        Host.Run(0.5f);
        Assert.False(Active("AlertDialog"));

        // With Settings.DebugOn off, a debug message is dropped even as an error; once it is on,
        // the message shows and closes on its 0.2 s timeout.
        GlobalPersistent.DebugMessage("hidden", UI_Dialog.DialogType.ERROR);
        Host.Step();
        Assert.False(Active("AlertDialog"));
        Settings.DebugOn = true;
        GlobalPersistent.DebugMessage("shown", UI_Dialog.DialogType.WARNING, 0.2f);
        Host.Step();
        Assert.Equal("shown", Text("AlertMessage"));
        Host.Run(0.4f);
        Assert.False(Active("AlertDialog"));
    }

    static Translation Lang(string name) => Host.LoadAsset<Translation>("Translations/" + name + ".json");

    [Fact]
    public void LanguagesRelabelTheTextsAndAreKept()
    {
        string data = Start();
        Host.Click("Login");
        Assert.Equal(Lang("English").LOGIN_FORM_TITLE, Text("LOGIN_FORM_TITLE"));
        // With the system language off, index 1 is taken as given and in this setup it selects
        // Italian.
        Assert.Equal(1, GlobalPersistent.SetLanguageByIndex(1, false));
        Assert.Equal(SystemLanguage.Italian, GlobalPersistent.Settings.LangCode);
        Host.Click("Cancel");
        Host.Click("Login");
        Assert.Equal(Lang("Italian").LOGIN_FORM_TITLE, Text("LOGIN_FORM_TITLE"));
        GlobalPersistent.Alert.Add(Message("x"));
        Host.Step();
        Assert.Equal(Lang("Italian").CLOSE_BUTTON, Text("CLOSE_BUTTON"));

        // Starting again over the same data folder must bring back Italian from the saved
        // settings.
        Start(data);
        Host.Click("Login");
        Assert.Equal(Lang("Italian").LOGIN_FORM_TITLE, Text("LOGIN_FORM_TITLE"));

        var culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("en-GB");
            // With the system language on, the index is overridden by the UI culture: en-GB gives
            // English, and the call returns index 0, not the 1 it was given.
            Assert.Equal(0, GlobalPersistent.SetLanguageByIndex(1, true));
            Assert.True(GlobalPersistent.Settings.UseSystemLanguage);
            Host.Click("Cancel");
            Host.Click("Login");
            Assert.Equal(Lang("English").LOGIN_FORM_TITLE, Text("LOGIN_FORM_TITLE"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void SetApiUrlRefusesAnIndexOutOfRange()
    {
        Start();
        // Length is one past the last valid index, so the call must leave source 0 and its URL
        // unchanged.
        GlobalPersistent.Settings.SetApiUrl(GlobalPersistent.Settings.sources.Length);
        Assert.Equal(0, GlobalPersistent.Settings.currentApiSourceIndex);
        Assert.Equal(ApiUrl, GlobalPersistent.Settings.GetApiUrl());
    }

    [Fact]
    public void UpkeepButtonsClearUsersSettingsCacheAndImages()
    {
        string data = Start();
        LogInUpdated();
        var design = GlobalPersistent.AppData.CurrentUserDesignItems.Designs[0];
        // The first design's bundle is cached after login, which makes the later ClearCache check
        // meaningful.
        Assert.True(Caching.IsVersionCached(design.UriCurrentPlatformAB, design.Version));
        Host.Click("ClearImages");
        Assert.Empty(Directory.GetFiles(Path.Combine(data, "images")));

        Host.Click("Start");
        Until(() => Active("Menu"));
        Host.Click("ClearCache");
        Assert.False(Caching.IsVersionCached(design.UriCurrentPlatformAB, design.Version));
        Host.Click("ClearUsersData");
        Assert.False(File.Exists(Path.Combine(data, "users.dat")));
        Assert.False(File.Exists(Path.Combine(data, "users_designs", "DEMO_designs.dat")));
        Host.Click("RemoveSettings");
        Assert.False(File.Exists(Path.Combine(data, "settings.dat")));
    }
}

/*
 * Keeps one object alive across scenes and publishes its inspector-assigned AppData, Translations,
 * Alert and Settings as static fields, so other scripts reach them without references. At startup
 * it makes sure the images and users folders exist, initialises alerts, loads settings, applies
 * the saved or system language, and loads the user list. Static helpers change the language at
 * runtime and post debug alerts.
 */
using UnityEngine;
using UnityEngine.UI;
using UI_Dialog;


public class GlobalPersistent : MonoBehaviour {


    public static AppData AppData;
    public static Translations  Translations;
    public static Alert         Alert;
    public static SettingsData  Settings;

    public SettingsData SettingsDataRef;
    public AppData      AppDataRef;
    public Translations TranslationsRef;
    public Alert        AlertRef;
    public Material     GhostMatRef;
  
	public static GlobalPersistent Instance = null;
    
    public static StartupOptions StartupMode;

    /// <summary>
    /// A second copy, such as one created when a scene holding this object loads again, destroys
    /// itself before touching the statics, so the first instance's references stay in place.
    /// </summary>
    void Awake()
    {
        if(Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        

        DontDestroyOnLoad(this.gameObject);
        Instance = this;
        AppData = AppDataRef;
        Translations = TranslationsRef;
        Alert = AlertRef;
        Settings = SettingsDataRef;
    }

    // Use this for initialization
    void Start () {


        //-- Create folders if needed 
        string imagesFolder = System.IO.Path.Combine(Application.persistentDataPath, AppData.ImagesSubfolder);
        if (!System.IO.Directory.Exists(imagesFolder))
        {
            System.IO.Directory.CreateDirectory(imagesFolder);
        }

        string usersFolder = System.IO.Path.Combine(Application.persistentDataPath, AppData.UsersDataSubfolder);
        if (!System.IO.Directory.Exists(usersFolder))
        {
            System.IO.Directory.CreateDirectory(usersFolder);
        }
        //-- End Create folders

        Alert.Init();

        Settings.Load();
        Translation lang;
        if(!Settings.UseSystemLanguage)
        {
            lang = Translations.ApplyTranslation(Settings.LangCode);
        }
        else
        {
            lang = Translations.ApplyTranslation(Application.systemLanguage);
        }
        // Saves the language actually applied, which is the first translation when none matches
        // the requested one.
        Settings.SetLanguage(lang.LangCode, Settings.UseSystemLanguage);

        AppData.LoadUsersData();

        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneManager_sceneLoaded;


    }

    private void SceneManager_sceneLoaded(UnityEngine.SceneManagement.Scene arg0, UnityEngine.SceneManagement.LoadSceneMode arg1)
    {
        Debug.Log(arg0.name + " has been loaded");
    }

    /// <summary>
    /// Returns the position of the applied translation in Translations.TranslationLanguages; when
    /// useSystemLang is true, the index argument is ignored.
    /// </summary>
    public static int SetLanguageByIndex(int index, bool useSystemLang)
    {
         Translation lang;
        if(useSystemLang)
        {
            lang = Translations.ApplyTranslation(Application.systemLanguage);
        }
        else
        {
            lang = Translations.ApplyTranslation(index);
        }

        Settings.SetLanguage(lang.LangCode, useSystemLang);
        return Translations.GetTranslationIndex(lang);
    }

    public static void DebugMessage(string msg , DialogType type)
    {
        // Does nothing, not even a console log, unless debug mode is on in settings.
        if(Settings.DebugOn)
        {
            var data = ScriptableObject.CreateInstance<AlertMessageData>();
            data.Debug = true;
            data.DefaultMessage = msg;
            data.Type = type;
            Alert.Add(data);
            Debug.Log(msg);
        }
    }

    public static void DebugMessage(string msg , DialogType type, float timeout)
    {
        if(Settings.DebugOn)
        {
            var data = ScriptableObject.CreateInstance<AlertMessageData>();
            data.Debug = true;
            data.DefaultMessage = msg;
            data.Type = type;
            data.timeout = timeout;
             Alert.Add(data);
             Debug.Log(msg);
        }
    }
}

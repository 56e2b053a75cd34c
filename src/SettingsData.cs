/*
 * Keeps user settings on an asset and mirrors part of them to settings.dat through DataPersister.
 * Every setter saves immediately. Save copies only DebugOn, LangCode, AutoLogin, UseSystemLanguage
 * and the API source index; EnableMock and the sources list live only on the asset. Load restores
 * those five values, or, when the file is missing or unreadable, writes the current values to
 * create it.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Settings", menuName = "Application Data/Settings", order = 2)]
public class SettingsData : ScriptableObject {

    private const string Filename = "settings";
    public bool DebugOn = false;
    public bool EnableMock = false;
    public bool UseSystemLanguage = false;
    public SystemLanguage LangCode = SystemLanguage.English;
    public bool AutoLogin = false;

	[System.Serializable]
	public struct ApiSource
	{
		public string name;
		public string  url;
	}

	public ApiSource[] sources;
	/// <summary>
	/// Index into sources; stored in the file as ApiMode.
	/// </summary>
	public int currentApiSourceIndex;

	public string GetApiUrl()
	{
		return sources[currentApiSourceIndex].url;
	}

	/// <summary>
	/// Unity calls this in the editor when the asset is loaded or edited, so inspector changes also
	/// reach the settings file.
	/// </summary>
	void OnValidate()
	{
		Save();
	}

    public void EnableAutologin(bool enable)
    {
        AutoLogin = enable;
        Save();
    }

    public void SetApiUrl(int index)
	{
		// Indexes at or past the end are refused, and the current source is kept.
		if(index >= sources.Length)
		{
			Debug.LogError("api sources index out of range");
			return;
		}
		currentApiSourceIndex = index;
		Save();
	}
	
    public void SetLanguage(SystemLanguage lang, bool useSystemLang = false)
    {
        UseSystemLanguage = useSystemLang;
        LangCode = lang;
        Save();
    }

    public void Save()
    {
        SettingsContainer container = new SettingsContainer();
        container.DebugOn = this.DebugOn;
        container.LangCode = this.LangCode;
        container.AutoLogin = this.AutoLogin;
		container.ApiMode = this.currentApiSourceIndex;
        container.UseSystemLanguage = this.UseSystemLanguage;


        string path = DataPersister.GetDataFilePathOnRoot(Filename);
        if (!DataPersister.Save(path, container))
        {
            // Reported only when debug mode is on.
            GlobalPersistent.DebugMessage("Settings saving failed", UI_Dialog.DialogType.ERROR);
        }
    }

    public void Load()
    {
        
        string path = DataPersister.GetDataFilePathOnRoot(Filename);
        SettingsContainer container = new SettingsContainer();

        if(DataPersister.Load(path, ref container))
        {
            DebugOn = container.DebugOn;
            AutoLogin = container.AutoLogin;
            currentApiSourceIndex = container.ApiMode;
            LangCode = container.LangCode;
            UseSystemLanguage = container.UseSystemLanguage;
        }
        else
        {
            GlobalPersistent.DebugMessage("Settings loading failed", UI_Dialog.DialogType.ERROR);
            Save();
        }

        
    }

    public void RemoveSavedFile()
    {
        string path = DataPersister.GetDataFilePathOnRoot(Filename);
        DataPersister.RemoveFile(path);
    }
}

[System.Serializable]
public class SettingsContainer
{
    public bool DebugOn;
    public SystemLanguage LangCode; 
    public bool AutoLogin;
    public bool UseSystemLanguage;
    public int ApiMode;
}

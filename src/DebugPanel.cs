/*
 * Debug buttons that delete the saved users, their design files and the saved settings file.
 */
using UnityEngine;

public class DebugPanel : MonoBehaviour {

    public void ClearAllUsersData()
    {
        GlobalPersistent.AppData.ClearAllUsersData();
    }

    public void RemoveSettingsFile()
    {
        GlobalPersistent.Settings.RemoveSavedFile();
    }
}

/*
 * Holds the known local users, the last signed-in user and the current user's designs, and stores
 * them as XML under the persistent data folder through DataPersister. The user list goes to one
 * root file, users.dat, while each user's designs go to a separate file in the users_designs
 * subfolder, named after the username. UpdateOrCreateUserData runs after a sign-in: it writes that
 * user's designs, adds the user if unknown, then rewrites the user list. GlobalPersistent.Start
 * calls LoadUsersData once at startup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "AppData", menuName = "Application Data/Main App Data", order = 1)]
public class AppData : ScriptableObject {
    
    [Header("Icons")]
    public Sprite AllItemsCategotyIcon;
    public Sprite FreeItemsCategoryIcon;
    public Sprite FavoritesCategoryIcon;
    
    [Space]

	public UserData LastUser;
    public UserData DemoUser;
    public List<UserData> Users;

    /// <summary>
    /// These strings form file names on disk, so changing one means files written under the old
    /// name are no longer found. Example: username demo gives users_designs/demo_designs.dat under
    /// the persistent data path.
    /// </summary>
    [Header("Paths. Do not modify!")]
    public string UsersDataSubfolder = "users_designs";
    public string UsersDesignsFilenameSuffix = "_designs";
    public string ImagesSubfolder = "images";
    public string DesignIconSuffix = "_design_icon";
    public string SlideImageSuffix = "_slide_image";
    public string SlideThumbSuffix = "_slide_thumb";
    public string UsersDataFilename = "users";

    /// <summary>
    /// Holds the designs of whichever user was last loaded or updated; LoadUserLocalDesignItems
    /// replaces it only when the file loads.
    /// </summary>
    public DesignsContainer CurrentUserDesignItems;
    [System.Serializable]
    public class DesignsContainer
    {
        public DesignItem[] Designs;
    }

    public List<ItemCategory> Categories;   
  
    public void UpdateOrCreateUserData(UserData userData, DesignItem[] userDesignItems)
    {
        LastUser = userData;
        CurrentUserDesignItems.Designs = userDesignItems;
        
        // The design file is written before the user list and is keyed by username alone.
        SaveUserDesignItems(userData, CurrentUserDesignItems);

        // A user counts as known only when both username and password match a stored entry, so a
        // new password for the same username adds another entry.
        if (!LocalUserExists(userData))
        {
            Users.Add(userData);
        }
        
        SaveUsersData();
    }

    public void SaveUsersData()
    {
        UsersContainer usersContainer = new UsersContainer();
        usersContainer.LastUser = LastUser;
        usersContainer.Users = Users.ToArray();

        string path = DataPersister.GetDataFilePathOnRoot(UsersDataFilename);
        DataPersister.Save(path, usersContainer);
    }

    /// <summary>
    /// Any load failure, including a missing file on the first run, resets to an empty user list
    /// and writes that empty list back, so the next run finds a file.
    /// </summary>
    public void LoadUsersData()
    {
        string path = DataPersister.GetDataFilePathOnRoot( UsersDataFilename);
        UsersContainer container = new UsersContainer();

        if (DataPersister.Load(path, ref container))
        {
            LastUser = container.LastUser;
            Users = container.Users.ToList();
        }
        else
        {
            // Shown only when debug mode is on; otherwise the reset happens silently.
            GlobalPersistent.DebugMessage("App data loading error", UI_Dialog.DialogType.ERROR);
            InitUsersData();
        }
    }

    /// <summary>
    /// Deletes each user's design file first, because the usernames are gone once Users is cleared,
    /// and then deletes the user list file itself.
    /// </summary>
    public void ClearAllUsersData()
    {
        foreach (var item in Users)
        {
            RemoveUserDesignItems(item);
        }

        Users.Clear();
        LastUser = null;

        string path = DataPersister.GetDataFilePathOnRoot(UsersDataFilename);
        DataPersister.RemoveFile(path);
    }

    private void InitUsersData()
    {
        Users = new List<UserData>();
        LastUser = null; 
        SaveUsersData();
    }

    #region Local users data
    public bool LocalUserExists(UserData loginCredentials)
    {
        foreach (var user in Users)
        {
            if( loginCredentials.username == user.username && loginCredentials.password == user.password)
                             return true;         
        }
        return false;
    }

    /// <summary>
    /// Returns false when the file is missing or unreadable; CurrentUserDesignItems then keeps its
    /// earlier content, because DataPersister.Load assigns only on success.
    /// </summary>
    public bool LoadUserLocalDesignItems(UserData loginCredentials)
    {
        string path = DataPersister.GetDataFilePathInSubFolder(loginCredentials.username + UsersDesignsFilenameSuffix, UsersDataSubfolder );

       

        if (DataPersister.Load(path, ref CurrentUserDesignItems))
        {
            return true;
        }
        else
        {
            return false; // no file , create one later on before download and save 
        }
       
    }
   
    /// <summary>
    /// Overwrites any existing design file for that username.
    /// </summary>
    public void SaveUserDesignItems(UserData userData, DesignsContainer designsContainer)
    {
        string path = DataPersister.GetDataFilePathInSubFolder( userData.username + UsersDesignsFilenameSuffix, UsersDataSubfolder );
        DataPersister.Save(path, designsContainer);
    }

    public void RemoveUserDesignItems(UserData userData)
    {
        string path = DataPersister.GetDataFilePathInSubFolder( userData.username + UsersDesignsFilenameSuffix, UsersDataSubfolder );
        DataPersister.RemoveFile(path);
    }

    #endregion
}

[System.Serializable]
public class UserData
{
    public string username;
    public string password;
}

[System.Serializable]
public class UsersContainer
{
    public UserData LastUser;
    public UserData[] Users;
}

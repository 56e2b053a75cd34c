using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class Startup : MonoBehaviour {

    /// <summary>
    /// Alert payloads queued on GlobalPersistent.Alert: ConnectionError when the request fails and
    /// no local users exist, WrongCredentials on a rejected or locally unknown login,
    /// NoContentInLocal when a known local user has no loadable design items.
    /// </summary>
    public UI_Dialog.AlertMessageData ConnectionError;
    public UI_Dialog.AlertMessageData WrongCredentials;
    public UI_Dialog.AlertMessageData NoContentInLocal;

    [Space]
    public GameObject SpinnerView;

    public GameObject LoginView;
    public GameObject LoginOrDemo;
    public GameObject ContentUpdateView;
    public GameObject CanvasBackground;

    /// <summary>
    /// Progress view component taken from ContentUpdateView in Start; each login path drives it
    /// through Init, the two Update...Status methods and UpdateDone.
    /// </summary>
    private ContentUpdate ContentUpdate;

    /// <summary>
    /// Shows one startup view at a time; every view change below goes through Switch.
    /// </summary>
    private ViewsSwitcher startupViewsSwitcher;

    /// <summary>
    /// Credentials of the current attempt, with the username upper-cased; LocalLogIn and
    /// AfterContentUpdated read them after the request has finished.
    /// </summary>
    private UserData loginCredentials;
    /// <summary>
    /// Kept by OnServerLogin because the download callbacks only receive a progress status, yet
    /// OnABDownloaded needs the designs to queue images and AfterContentUpdated needs them to save.
    /// </summary>
    private ApiResponse.RawApiResponse rawApiResponseAfterServerLogin;
    /// <summary>
    /// Copied from LogIn and written to the auto-login setting only after a successful server
    /// login.
    /// </summary>
    private bool rememberme;



    /// <summary>
    /// Launch 
    /// </summary>
    void Start()
    {
        // prepare view
        CanvasBackground.SetActive(true);

        // component reference
        ContentUpdate = ContentUpdateView.GetComponent<ContentUpdate>();
        // Created before any Switch call, since LogIn below can run in this same Start and
        // switches to the spinner.
        startupViewsSwitcher = new ViewsSwitcher();
        
        // check for updates (in case of update flag) or login credentials
        if (GlobalPersistent.StartupMode == StartupOptions.Logout)
        {
            startupViewsSwitcher.Switch(LoginView);
        }
        else
        {
            // Auto-login needs the setting or an Update start, plus a stored last user; e.g.
            // AutoLogin off with StartupMode Update still logs in, passing true for remember-me,
            // so the download flow runs again.
            if ((GlobalPersistent.Settings.AutoLogin || GlobalPersistent.StartupMode == StartupOptions.Update) && GlobalPersistent.AppData.LastUser != null)
            {
                LogIn(GlobalPersistent.AppData.LastUser.username, GlobalPersistent.AppData.LastUser.password, true);
            }
            else
            {
                // With no stored user or no reason to log in automatically, the user picks between
                // logging in and the demo.
                startupViewsSwitcher.Switch(LoginOrDemo);
            }
        }
    }

    /// <summary>
    /// Stops all coroutines on the shared cacher singleton and unhooks both download callbacks, so
    /// a later login that subscribes again does not get each event twice; removing a handler that
    /// is not attached does nothing.
    /// </summary>
    public void CancelUpdate()
    {
        Singleton<DownloadableResourceCacher>.Instance.StopAllCoroutines();
        DownloadableResourceCacher.OnAbDownloaded -= OnABDownloaded;
        DownloadableResourceCacher.OnImageDownloaded -= OnImageDownloaded;
        startupViewsSwitcher.Switch(LoginView);
    }
    
    public void CancelLogin()
    {
        startupViewsSwitcher.Switch(LoginOrDemo);
    }

    /// <summary>
    /// Shows the progress view already finished without any request: bundles as 1 of 1, images as 0
    /// of 0, then UpdateDone. No credentials are set and no catalog is built here.
    /// </summary>
    public void LoadDemo()
    {
        ContentUpdate.UpdateAbStatus(1, 1);
        ContentUpdate.UpdateImagesStatus(0, 0);
        ContentUpdate.UpdateDone();
        startupViewsSwitcher.Switch(ContentUpdateView);
    }


    /// <summary>
    /// Try to Log in into app
    /// </summary>
    public void LogIn(string username, string password, bool _rememberme)
    {
        // Empty username or password stops here with a debug message and leaves the current view
        // unchanged.
        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
        {
            GlobalPersistent.DebugMessage("no credentials", UI_Dialog.DialogType.ERROR, 1f);
            return;
        }

        loginCredentials = new UserData();
        // Upper-cased before use, so the query, the local lookups and the saved user data all see
        // the same form.
        loginCredentials.username = username.ToUpper();
        loginCredentials.password = password;
        rememberme = _rememberme;

        // Both values go through Uri.EscapeDataString so characters such as & or = inside them
        // cannot split the query string.
        string relativeUrl = GlobalPersistent.Settings.GetApiUrl() + "?user=" + System.Uri.EscapeDataString(loginCredentials.username) + "&pass=" + System.Uri.EscapeDataString(loginCredentials.password) + "&cult=it";

        // The logged URL leaves out the password parameter.
        Debug.Log(GlobalPersistent.Settings.GetApiUrl() + "?user=" + loginCredentials.username + "&cult=it");

        // The request runs as a coroutine while the spinner is shown in the same frame; Request
        // later replaces the spinner with another view.
        StartCoroutine(Request(relativeUrl));
        startupViewsSwitcher.Switch(SpinnerView);
    }


    /// <summary>
    /// Waits for the WWW response, then branches three ways: parsed and authenticated goes to
    /// OnServerLogin, a parse failure returns to the login view, a transport error tries the local
    /// fallback.
    /// </summary>
    System.Collections.IEnumerator Request(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            ApiResponse.RawApiResponse responseObj = new ApiResponse.RawApiResponse();
            // ApiParser fills responseObj through ref and returns false when the text cannot be
            // parsed.
            if (ApiParser.Parse(www.text, ref responseObj))
            {
                // check right credentials
                if (!responseObj.OperationResult || !responseObj.AuthenticatedUser)
                {
                    ContentUpdate.Init();   // needed to reset error state
                    GlobalPersistent.Alert.Add(WrongCredentials);
                    startupViewsSwitcher.Switch(LoginView);
                    // Disposed here because yield break skips the Dispose at the end of the
                    // coroutine.
                    www.Dispose();
                    yield break;
                }

                OnServerLogin(responseObj);
            }
            else
            {
                GlobalPersistent.DebugMessage("Error while parsing api response", UI_Dialog.DialogType.ERROR, 2f);
                startupViewsSwitcher.Switch(LoginView);
            }
        }
        else
        {
            // Reported only as a warning, because the login can still continue from local data
            // below.
            GlobalPersistent.DebugMessage(www.error, UI_Dialog.DialogType.WARNING, 2f);

            // Fail to log in: server not available and local content available? -->
            if (GlobalPersistent.AppData.Users.Count > 0)
            {
                // go local log in
                LocalLogIn();
            }
            else
            {
                // no content available --> error
                GlobalPersistent.Alert.Add(ConnectionError);
                startupViewsSwitcher.Switch(LoginView);
            }
        }
        www.Dispose();
    }


    /// <summary>
    /// Download si e le imm
    /// </summary>
    private void OnServerLogin(ApiResponse.RawApiResponse response)
    {
        // Stored before downloads start; OnABDownloaded and AfterContentUpdated both read it
        // later.
        rawApiResponseAfterServerLogin = response;
        startupViewsSwitcher.Switch(ContentUpdateView);
        // Init resets the progress view after it becomes visible and before any progress counts
        // arrive.
        ContentUpdate.Init();

        // save rember me
        GlobalPersistent.Settings.EnableAutologin(rememberme);

        // Only bundles are queued here; images follow once the bundle queue reports allDone.
        DownloadAllItemAB(response);
    }


    

    /// <summary>
    /// Queues one png thumbnail per design and, per slide, a full image and a thumbnail as jpg,
    /// each saved in the images subfolder as id plus suffix. The local path is set on the item
    /// before queuing so saved data and PrepareRuntimeItems can find the files. E.g. 2 designs with
    /// 3 slides each queue 2 + 2×3×2 = 14 images.
    /// </summary>
    private void DownloadAllImages(ApiResponse.RawApiResponse response)
    {
        // Subscribed before downloading starts; OnImageDownloaded removes itself once all are
        // done.
        DownloadableResourceCacher.OnImageDownloaded += OnImageDownloaded;
        Singleton<DownloadableResourceCacher>.Instance.InitNewImagesDownloading();

        foreach (DesignItem item in response.Designs)
        {
            // main thumb and logo
            item.LocalUri2Thumbview = DataPersister.GetDataFilePathInSubFolder(item.Id + GlobalPersistent.AppData.DesignIconSuffix, "png", GlobalPersistent.AppData.ImagesSubfolder);
            Singleton<DownloadableResourceCacher>.Instance.AddImageToDownloadQueue(item.Uri2Thumbview, item.LocalUri2Thumbview, "png");

            // slider
            foreach (ImageSlide image in item.SliderResources)
            {
                // slider img
                image.LocaImage = DataPersister.GetDataFilePathInSubFolder(image.ID + GlobalPersistent.AppData.SlideImageSuffix, "jpg", GlobalPersistent.AppData.ImagesSubfolder);
                Singleton<DownloadableResourceCacher>.Instance.AddImageToDownloadQueue(image.HandlerForImage, image.LocaImage, "jpg");

                // slider tatx
                image.LocalThumbview = DataPersister.GetDataFilePathInSubFolder(image.ID + GlobalPersistent.AppData.SlideThumbSuffix, "jpg", GlobalPersistent.AppData.ImagesSubfolder);
                Singleton<DownloadableResourceCacher>.Instance.AddImageToDownloadQueue(image.HandlerForThumbview, image.LocalThumbview, "jpg");
            }
        }

        Singleton<DownloadableResourceCacher>.Instance.StartDownloadingImages(5);
    }

    /// <summary>
    /// Queues, with the design's version, only designs that have a bundle URI for the current
    /// platform, then starts the cacher's bundle download.
    /// </summary>
    private void DownloadAllItemAB(ApiResponse.RawApiResponse response)
    {
        DownloadableResourceCacher.OnAbDownloaded += OnABDownloaded;
        Singleton<DownloadableResourceCacher>.Instance.InitNewABDownloading();
        
        foreach (DesignItem item in response.Designs)
        {
            // Designs without a bundle URI are skipped; LocalLogIn counts bundles with the same
            // rule.
            if (!string.IsNullOrEmpty(item.UriCurrentPlatformAB))
            {
                Singleton<DownloadableResourceCacher>.Instance.AddAbTODownloadQueue(item.UriCurrentPlatformAB, item.Version);
            }
        }

        Singleton<DownloadableResourceCacher>.Instance.StartDownloadingAssetBundles(2);
    }

    /// <summary>
    /// Forwards completed and total counts to the progress view; on allDone it unhooks itself and
    /// finishes the login.
    /// </summary>
    private void OnImageDownloaded(ResourceDownloadingStack status)
    {
        ContentUpdate.UpdateImagesStatus(status.completed, status.total);

        if (status.allDone)
        {
            DownloadableResourceCacher.OnImageDownloaded -= OnImageDownloaded;
            AfterContentUpdated();
        }
    }

    /// <summary>
    /// Same pattern as the image callback, but completion starts the image downloads, so this class
    /// starts images only after bundles report allDone.
    /// </summary>
    private void OnABDownloaded(ResourceDownloadingStack status)
    {
        ContentUpdate.UpdateAbStatus(status.completed, status.total);

        if (status.allDone)
        {
            DownloadableResourceCacher.OnAbDownloaded -= OnABDownloaded;
            DownloadAllImages(rawApiResponseAfterServerLogin);
        }
    }



    /// <summary>
    /// Both images and asset bundles are ready at this point. We can save all and prepare the runtime elements
    /// </summary>
    private void AfterContentUpdated()
    {
        // Saves or updates this user with the server designs, which now carry their local image
        // paths; PrepareRuntimeItems then reads GlobalPersistent.AppData.CurrentUserDesignItems.
        GlobalPersistent.AppData.UpdateOrCreateUserData(loginCredentials, rawApiResponseAfterServerLogin.Designs);
        ContentUpdate.UpdateDone();
        PrepareRuntimeItems();
    }






    /// <summary>
    /// Attempt to log in and load content from device
    /// </summary>
    private void LocalLogIn()
    {
        // check if local content exists
        if (!GlobalPersistent.AppData.LocalUserExists(loginCredentials))
        {
            // A user not stored on the device is treated the same as rejected credentials.
            GlobalPersistent.Alert.Add(WrongCredentials);
            startupViewsSwitcher.Switch(LoginView);
            return;
        }

        // Loads this user's saved designs; false means no usable content and leads to
        // NoContentInLocal below.
        if (GlobalPersistent.AppData.LoadUserLocalDesignItems(loginCredentials))
        {
            startupViewsSwitcher.Switch(ContentUpdateView);
            ContentUpdate.Init();

            // all AB ok
            int totalAB = 0;
            // Counts bundles with the same rule as DownloadAllItemAB, so the view shows e.g. 4/4
            // when 4 designs have a platform bundle URI.
            foreach (DesignItem item in GlobalPersistent.AppData.CurrentUserDesignItems.Designs)
            {
                if (!string.IsNullOrEmpty(item.UriCurrentPlatformAB)) totalAB++;
            }

            // show all in Ok state
            ContentUpdate.UpdateAbStatus(totalAB, totalAB);


            // all images ok
            int totalImages = 0;
            // Counts images with the same rule as DownloadAllImages: one thumbnail per design plus
            // two per slide, e.g. 3 designs with 2 slides each give 3 + 12 = 15.
            foreach (DesignItem item in GlobalPersistent.AppData.CurrentUserDesignItems.Designs)
            {
                totalImages++; // thumbview

                foreach (ImageSlide slideImage in item.SliderResources)
                {
                    totalImages += 2; // image + thumb
                }
            }

            // show all in Ok state
            ContentUpdate.UpdateImagesStatus(totalImages, totalImages);

            // content has already been prepared, so we don't need anything else
            ContentUpdate.UpdateDone();
            PrepareRuntimeItems();
        }
        else
        {
            // fail - no content at all
            GlobalPersistent.Alert.Add(NoContentInLocal);
            startupViewsSwitcher.Switch(LoginView);
        }
    }




    /// <summary>
    /// create all data here to be consumed onward by the catalog (fill Categories and ItemsList)
    ///  
    /// - crea categorie
    /// - poppola categorie
    /// - aggiunge tutti i design in categoria GENERICA
    /// - aggiunge quelli a pagamento in categoria A PAGAMENTO
    /// - aggiunge quelli preferiti in categoria PREFERITI
    /// - aggiunge ogni design in ApiReturnedData.Categories quella designata da client
    /// </summary>
    private void PrepareRuntimeItems()
    {
        DesignItem[] items = GlobalPersistent.AppData.CurrentUserDesignItems.Designs;

        // create categories and fill with related data
        GlobalPersistent.AppData.Categories = new List<ItemCategory>();
        // 1 - all 
        ItemCategory allItems = new ItemCategory
        {
            CategoryName = GlobalPersistent.Translations.Get("CATEGORIES_ALL"),
            Icon = GlobalPersistent.AppData.AllItemsCategotyIcon
        };

        // 2 - Free
        ItemCategory freeItems = new ItemCategory
        {
            CategoryName = GlobalPersistent.Translations.Get("CATEGORIES_FREE"),
            Icon = GlobalPersistent.AppData.FreeItemsCategoryIcon
        };

        // 3 - Favorites
        ItemCategory favorites = new ItemCategory
        {
            CategoryName = GlobalPersistent.Translations.Get("CATEGORIES_FAVORITES"),
            Icon = GlobalPersistent.AppData.FavoritesCategoryIcon
        };

        // The three fixed categories come first in this order, ahead of the per-design categories
        // added in the loop.
        GlobalPersistent.AppData.Categories.Add(allItems);
        GlobalPersistent.AppData.Categories.Add(freeItems);
        GlobalPersistent.AppData.Categories.Add(favorites);


        // Maps a category name to its ItemCategory so each distinct name is created once; the
        // default string comparer makes names case-sensitive.
        Dictionary<string, ItemCategory> categoriesDictionary = new Dictionary<string, ItemCategory>();

        foreach (DesignItem item in items)
        {
            // One Item per design; the same Item instance is shared by every category it is added
            // to.
            Item itemObj = new Item();
            itemObj.ItemName = item.FileDesc; // title
            itemObj.RawData = item;

            // item icon
            Texture2D iconText = ImageCachingHelper.LoadTextureFromDevice(item.LocalUri2Thumbview);
            // A missing or unreadable thumbnail leaves Icon unset, but the item is still added to
            // its categories.
            if (iconText != null)
            {
                // The sprite covers the whole texture with a centered pivot at 150 pixels per
                // unit.
                itemObj.Icon = Sprite.Create(iconText, new Rect(0f, 0f, iconText.width, iconText.height), new Vector2(.5f, .5f), 150);
            }
            else
            {
                Debug.Log("failed to load icon texture for an Item");
            }

            // 1 - add all in generic collection
            allItems.ItemList.Add(itemObj);

            // 2 - free items
            if(item.FilePriceValue == 0f) freeItems.ItemList.Add(itemObj);

            // 3 - favorites
            if (item.Favorite) favorites.ItemList.Add(itemObj);

            // 4 - by category
            ItemCategory currentCategory;
            // The first design seen for a name creates its category and lends it its icon, which
            // may be null. E.g. designs A in x, B in y, C in x create x with A's icon, then y, and
            // C joins x.
            if (!categoriesDictionary.ContainsKey(item.Category))
            {
                currentCategory = new ItemCategory();
                currentCategory.CategoryName = item.Category;
                currentCategory.Icon = itemObj.Icon;
                categoriesDictionary.Add(item.Category, currentCategory);

                // Appended after the three fixed categories, in order of first appearance.
                GlobalPersistent.AppData.Categories.Add(currentCategory);
            }
            else
            {
                currentCategory = categoriesDictionary[item.Category];
            }

            currentCategory.ItemList.Add(itemObj);
        }
    }




    /// <summary>
    /// Deletes the files in the images subfolder; the local paths stored on design items are not
    /// changed here.
    /// </summary>
    public void ClearAllImages()
    {
        ImageCachingHelper.DeleteAllFilesInFolder(GlobalPersistent.AppData.ImagesSubfolder);
    }

}

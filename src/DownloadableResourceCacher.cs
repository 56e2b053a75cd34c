/*
 * Queues image and asset-bundle downloads in two separate status stacks, runs them a few at a time
 * as coroutines, and raises a static event after each step so listeners can show progress. Callers
 * must call an Init method, add resources, and then call a Start method. Each finished coroutine
 * calls the matching DownloadNext method, which keeps a fixed number of downloads running until
 * the stack is empty. Resources already on disk or in the bundle cache are counted as completed
 * without any network call. It also loads single textures and item bundles on request, with
 * results returned through callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DownloadableResourceCacher : Singleton<DownloadableResourceCacher> {

	/// <summary>
	/// Handlers receive the live stack object itself, so the counters they read keep changing after
	/// the call returns.
	/// </summary>
	public delegate void ResourceDownloadedEventHandler(ResourceDownloadingStack status);
	public static event ResourceDownloadedEventHandler OnImageDownloaded;
	public static event ResourceDownloadedEventHandler OnAbDownloaded;

	/// <summary>
	/// Replaced by InitNewImagesDownloading and set to null by CancelAllDownloading, so the Add and
	/// Start methods need an Init call first.
	/// </summary>
	ResourceDownloadingStack imagesStatus;
	ResourceDownloadingStack abStatus;
	/// <summary>
	/// Counts DownloadNextImage calls and is never read here.
	/// </summary>
	int callCounter;

    protected DownloadableResourceCacher() { }


	public void InitNewImagesDownloading(){
		imagesStatus = new ResourceDownloadingStack("Images");
	}

	/// <summary>
	/// The stack pops the most recently added resource first.
	/// </summary>
	public void AddImageToDownloadQueue(string url, string cachingPath, string extension) {
		DownloadabaleResource newRes = new DownloadabaleResource(url, cachingPath, extension);
        imagesStatus.Add(newRes);
	}

    public void InitNewABDownloading() {
        abStatus = new ResourceDownloadingStack("AB status");
    }

    public void AddAbTODownloadQueue(string url, int version) {
        DownloadabaleResource newRes = new DownloadabaleResource(url, version);
        abStatus.Add(newRes);
    }

	/// <summary>
	/// Starts up to contemporaryDownloadableImages chains at once, and never more than the queued
	/// total. For example, 2 with 5 queued starts two chains, and each chain pulls the next image
	/// when its download ends. The event fires first, so listeners see the starting totals even
	/// when nothing is queued.
	/// </summary>
	public void StartDownloadingImages(int contemporaryDownloadableImages = 1){
		imagesStatus.InitBeforeDownloading();
		ResourceDownloadingStack status = imagesStatus.GetStatus();
        TriggerEvent(OnImageDownloaded, status);
        if (status.total > 0) {
            for (int i = 0; i < contemporaryDownloadableImages; i++) {
                if (i >= imagesStatus.total) break;
                DownloadNextImage();
            }
		}
	}

	public void StartDownloadingAssetBundles(int contemporaryDownloadableABs = 1){

		abStatus.InitBeforeDownloading();
		ResourceDownloadingStack status = abStatus.GetStatus();
		TriggerEvent(OnAbDownloaded, status);
		if (status.total > 0) {
            for (int i = 0; i < contemporaryDownloadableABs; i++) {
                if (i >= status.total) break;
                DownloadNextAB();
            }
		}
	}

	void StatusDebugMessage(ResourceDownloadingStack status) {
        Debug.Log(status.statusName
            + " | COMPLETED: " + status.completed
            + " | FAILED: " + status.failed
            + " | TOTAL: " + status.total
            + " | REMAINING: " + status.remaining
            + " | ALL DONE: " + status.allDone
        );
	}

	/// <summary>
	/// Files already on disk are counted as completed and skipped by recursion, so a long run of
	/// cached files recurses once for each file. When items are still in flight but the stack is
	/// empty, nothing new starts. The event fires on every call.
	/// </summary>
	void DownloadNextImage(){
        callCounter++;
		ResourceDownloadingStack status = imagesStatus.GetStatus();

        if (!status.allDone){
			DownloadabaleResource next = imagesStatus.GetNext();
			if (next != null) {
				if (File.Exists(next.cachingPath)) {
                    imagesStatus.completed += 1;
                    DownloadNextImage();
				} else {
                    StartCoroutine(DownloadImageFromStack(next));
				}
			}
        }

        TriggerEvent(OnImageDownloaded, status);
    }

  	/// <summary>
  	/// Gates on remaining items rather than allDone, so the final completing coroutine also reaches
  	/// the log branch. A bundle version that is already cached counts as completed without a
  	/// download.
  	/// </summary>
  	void DownloadNextAB() {
		ResourceDownloadingStack status = abStatus.GetStatus();
		if (status.remaining > 0){
			DownloadabaleResource next = abStatus.GetNext();
			if (next != null){
				if (Caching.IsVersionCached(next.url, next.version)) {
					abStatus.completed += 1;
					DownloadNextAB();
				} else {
                    StartCoroutine(DownloadABFromStack(next));
                }
			}
        } else Debug.Log("Call DownloadNextAB with empty stack");
        TriggerEvent(OnAbDownloaded, status);
    }

    public void TriggerEvent(ResourceDownloadedEventHandler ev, ResourceDownloadingStack status) {
        if (ev != null) ev(status);
    }

	/// <summary>
	/// Stops every coroutine on this object, including single texture and item loads, and drops
	/// both stacks.
	/// </summary>
	public void CancelAllDownloading() {
        StopAllCoroutines();
		imagesStatus = null;
		abStatus = null;
	}

    /// <summary>
    /// The callback runs at once for a cached file, or after the download. On a download error it
    /// is never invoked.
    /// </summary>
    public void LoadTextureFromServerOrCache(string cachingPath, string url, System.Action<Texture2D> callback) {
        if (!File.Exists(cachingPath)) {
            StartCoroutine(DownloadImageAndCallbackWithTexture(cachingPath, url, callback));
        }
        else {
            GetFromLocal(cachingPath, callback);
        }
    }

    void GetFromLocal(string cachingPath, System.Action<Texture2D> callback) {
        callback(ImageCachingHelper.LoadTextureFromDevice(cachingPath));
    }

    /// <summary>
    /// The downloaded image is saved as PNG, whatever the URL's format.
    /// </summary>
    IEnumerator DownloadImageAndCallbackWithTexture(string cachingPath, string url, System.Action<Texture2D> callback) {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            Texture2D texture = new Texture2D(1, 1);
            www.LoadImageIntoTexture(texture);
            ImageCachingHelper.SaveTextureToDevice(texture, cachingPath);
            callback(texture);
        } else {
            Debug.LogError(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// The texture is destroyed right after saving because only the file is kept. Calling
    /// DownloadNextImage afterwards, on success or failure, keeps the chain going.
    /// </summary>
    IEnumerator DownloadImageFromStack(DownloadabaleResource image) {
        WWW www = new WWW(image.url);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            Texture2D texture = www.texture;
            ImageCachingHelper.SaveTextureToDevice(texture, image.cachingPath, image.extension);
            imagesStatus.completed += 1;
            DestroyImmediate(texture);
        } else {
            Debug.LogError(www.error);
            imagesStatus.failed += 1;
        }
        www.Dispose();

        DownloadNextImage();
    }

    IEnumerator DownloadABFromStack(DownloadabaleResource abResource) {
        // The bundle cache cannot be queried until Caching.ready, so the coroutine polls once per
        // frame.
        while (!Caching.ready)
            yield return null;
        WWW www = WWW.LoadFromCacheOrDownload(abResource.url, abResource.version);
        yield return www;

        if (string.IsNullOrEmpty(www.error)) {
            abStatus.completed += 1;
            // Unload(false) frees the bundle in memory while the cached copy stays on disk for
            // later LoadAB calls.
            www.assetBundle.Unload(false);
        } else {
            Debug.LogError(www.error);
            abStatus.failed += 1;
        }
        www.Dispose();
        DownloadNextAB();
    }



    /// <summary>
    /// Only bundles that are already cached are loaded here. Otherwise the callback gets the item
    /// unchanged, with no Bundle or ItemAB set.
    /// </summary>
    public void LoadItemFromCache(Item item, System.Action<Item> callback) {
        if (Caching.IsVersionCached(item.RawData.UriCurrentPlatformAB, item.RawData.Version)) {
            StopCoroutine("LoadAB");
            StartCoroutine(LoadAB(item, callback));
        } else {
            callback(item);
        }
    }

    IEnumerator LoadAB(Item item, System.Action<Item> callback) {
        WWW www = WWW.LoadFromCacheOrDownload(item.RawData.UriCurrentPlatformAB, item.RawData.Version);
        yield return www;

        if (string.IsNullOrEmpty(www.error)) {

            AssetBundle bundle = www.assetBundle;
            // Loads the asset named IdAlternative as ItemAB. The as-cast leaves ItemAB null if the
            // asset is missing or has another type.
            AssetBundleRequest request = bundle.LoadAssetAsync(item.RawData.IdAlternative, typeof(ItemAB));
            yield return request;
            ItemAB itemAB = request.asset as ItemAB;

            // The bundle is kept loaded and handed to the item, which then owns its unloading.
            item.Bundle = bundle;
            item.ItemAB = itemAB;
            callback(item);
        } else {
            Debug.LogError(www.error);
        }

        www.Dispose();
    }

}

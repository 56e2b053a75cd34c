/*
 * Tests the texture cache and the image save/load helper against a data folder that Start sets up.
 * The cacher is tested as a shared singleton: the first request downloads the image and writes it
 * to the given path, later requests for that path read the file, and cancelling stops pending
 * downloads. The helper is tested by writing a texture as PNG and JPG, checking the first byte of
 * each file, and reading it back.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static App;

public class CachingTests
{
    [Fact]
    public void LoadTextureFromServerOrCacheDownloadsOnceThenReadsTheFile()
    {
        string data = Start();
        string path = Path.Combine(data, "thumb.png");
        string url = FileUrl("images/D1.png");
        var cacher = Singleton<DownloadableResourceCacher>.Instance;
        Texture2D first = null, second = null;
        cacher.LoadTextureFromServerOrCache(path, url, t => first = t);
        Until(() => first != null);
        Assert.True(File.Exists(path));
        // The URL now points nowhere, so a texture can only come from the file saved above, and
        // the assertion right after the call shows the cached path answers before any frame is
        // run.
        cacher.LoadTextureFromServerOrCache(path, url + ".missing", t => second = t);
        Assert.NotNull(second);
        Assert.Equal(first.width, second.width);

        Texture2D never = null;
        // This download is cancelled straight away, so its callback must never fire and no file
        // may be written, even after half a second of frames.
        cacher.LoadTextureFromServerOrCache(Path.Combine(data, "other.png"), url, t => never = t);
        cacher.CancelAllDownloading();
        Host.Run(0.5f);
        Assert.Null(never);
        Assert.False(File.Exists(Path.Combine(data, "other.png")));
    }

    [Fact]
    public void ImageCachingHelperSavesAndLoadsPngAndJpg()
    {
        string data = Start();
        var texture = new Texture2D(1, 1);
        Assert.True(texture.LoadImage(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Data", "images", "D1.png"))));
        foreach (var ext in new[] { "png", "jpg" })
        {
            string path = Path.Combine(data, "saved." + ext);
            ImageCachingHelper.SaveTextureToDevice(texture, path, ext);
            byte[] head = File.ReadAllBytes(path);
            // A PNG file starts with byte 0x89 and a JPEG file with 0xFF, so this shows that the
            // format follows the extension argument.
            Assert.Equal(ext == "png" ? 0x89 : 0xFF, head[0]);
            var loaded = ImageCachingHelper.LoadTextureFromDevice(path);
            Assert.Equal(texture.width, loaded.width);
            Assert.Equal(texture.height, loaded.height);
        }
        Assert.Null(ImageCachingHelper.LoadTextureFromDevice(Path.Combine(data, "none.png")));
    }
}

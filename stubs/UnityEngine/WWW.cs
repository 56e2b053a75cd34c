// Stand-in for the engine: WWW, fetching http(s) and file URLs in the background.
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        string err;
        byte[] data;
        AssetBundle bundle;

        public string url { get; }

        public WWW(string url) : this(url, null) { }

        WWW(string url, string cacheFile)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    if (cacheFile != null && File.Exists(cacheFile)) data = File.ReadAllBytes(cacheFile);
                    else
                    {
                        await Fetch();
                        if (err == null && cacheFile != null)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                            File.WriteAllBytes(cacheFile + ".part", data);
                            File.Move(cacheFile + ".part", cacheFile, true);
                        }
                    }
                }
                catch (Exception e) { err = e.Message; }
                done = true;
            });
        }

        async Task Fetch()
        {
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else err = "Couldn't open file " + path;
                return;
            }
            // Besides file URLs, only http and https are fetched in this stub; Unity's WWW also
            // accepts ftp.
            if (url == null || !(url.StartsWith("http://") || url.StartsWith("https://")))
            {
                err = "Malformed URL: " + url;
                return;
            }
            try
            {
                using var response = await client.GetAsync(url);
                data = await response.Content.ReadAsByteArrayAsync();
                int code = (int)response.StatusCode;
                if (code >= 400) err = code + " " + (string.IsNullOrEmpty(response.ReasonPhrase) ? response.StatusCode.ToString() : response.ReasonPhrase);
            }
            catch (Exception e) { err = "Cannot connect to destination host (" + e.Message + ")"; }
        }

        /// <summary>
        /// This stub keeps the bytes from any URL as a file in the data folder, named from a hash
        /// of the URL and the version; Unity's version caches only asset bundles.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, CacheFile(url, version));

        internal static string CacheFolder => Path.Combine(Application.persistentDataPath, "Cache");

        internal static string CacheFile(string url, int version) =>
            Path.Combine(CacheFolder, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url ?? ""))).Substring(0, 32) + "_" + version);

        public override bool keepWaiting => !done;
        public string error => done ? err ?? "" : null;
        public byte[] bytes => done && data != null ? data : Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);

        public AssetBundle assetBundle => bundle ??= done ? AssetBundle.FromBytes(bytes) : null;

        /// <summary>
        /// The background download keeps running in this stub, while Unity's Dispose aborts a
        /// pending one.
        /// </summary>
        public void Dispose()
        {
            data = null;
            bundle = null;
        }
    }
}

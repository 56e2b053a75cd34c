// Stand-in for the engine: the asset bundle cache folder.
using System.IO;

namespace UnityEngine
{
    public static class Caching
    {
        /// <summary>
        /// Always true; Unity's can be false.
        /// </summary>
        public static bool ready => true;

        public static bool IsVersionCached(string url, int version) => File.Exists(WWW.CacheFile(url, version));

        public static bool CleanCache()
        {
            if (Directory.Exists(WWW.CacheFolder))
                foreach (var file in Directory.GetFiles(WWW.CacheFolder)) File.Delete(file);
            return true;
        }
    }
}

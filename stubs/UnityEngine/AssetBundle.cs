// Stand-in for the engine: asset bundles in the stand-in's JSON format.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        Dictionary<string, JsonElement> entries;
        readonly List<Object> made = new List<Object>();

        internal static AssetBundle FromBytes(byte[] data)
        {
            try { return new AssetBundle { entries = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(data) }; }
            catch (Exception) { Debug.LogError("Failed to decompress data for the AssetBundle"); return null; }
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            // The request is already finished when it is returned. In Unity the load can take
            // several frames.
            var request = new AssetBundleRequest { isDone = true };
            if (entries != null && entries.TryGetValue(name, out var data))
            {
                var asset = ScriptableObject.CreateInstance(type);
                asset.name = name;
                made.Add(asset);
                AssetData.Fill(asset, data, made);
                request.asset = asset;
            }
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in made) DestroyImmediate(o);
            made.Clear();
            entries = null;
            DestroyImmediate(this);
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}

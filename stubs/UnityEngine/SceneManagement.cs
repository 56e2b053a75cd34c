// Stand-in for the engine: scenes loaded by name from the host's builders.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        // Carried out at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            if (Engine.builders.ContainsKey(sceneName)) Engine.pending = sceneName;
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
        }

        internal static void Loaded(Scene s) => Engine.Safe(() => sceneLoaded?.Invoke(s, LoadSceneMode.Single));
        internal static void Unloaded(Scene s) => Engine.Safe(() => sceneUnloaded?.Invoke(s));
        internal static void Clear() { sceneLoaded = null; sceneUnloaded = null; }
    }
}

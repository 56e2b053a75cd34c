/*
 * Gives each MonoBehaviour subclass one shared instance, found in the scene or created on a
 * persistent GameObject the first time it is requested. Once any instance is destroyed, Instance
 * returns null for the rest of the session.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    public static T Instance {
        get {
            if (applicationIsQuitting) {
                return null;
            }

            lock (_lock) {
                if (_instance == null) {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // When several instances exist, the first one found is returned and no new
                    // object is created.
                    if (FindObjectsOfType(typeof(T)).Length > 1) {
                        return _instance;
                    }

                    if (_instance == null) {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();

                        // Keeps the created instance alive across scene loads.
                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }
    }

    private static T _instance;
    private static object _lock = new object();
    /// <summary>
    /// Static per closed generic type, so each T has its own instance and its own flag.
    /// </summary>
    private static bool applicationIsQuitting = false;

    /// <summary>
    /// Destroying any instance, not only at quit, makes Instance return null from then on.
    /// </summary>
    public void OnDestroy() {
        applicationIsQuitting = true;
    }
}

using UnityEngine;

// Inherit from this base class to create a singleton.
// e.g. public class MyClassName : Singleton<MyClassName> {}
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static object _lock = new object();
    static T _instance;
    private static bool applicationIsQuitting = false;

    // Access singleton instance through this propriety.
    public static T Instance
    {
        // Returns null once the application is quitting, so a call during shutdown does not create
        // a new object that outlives it.
        get
        {
            if (applicationIsQuitting)
            {
                Debug.LogWarning("Application is quitting and singleton '" + typeof(T) +
                   "' is already destroyed. Returning null.");
                return default(T);
            }

            // lock thread
            lock (_lock)
            {
                // Unity's null check also treats a destroyed instance as null, so after a scene
                // unload the next call finds or creates another one.
                if (_instance == null)
                {
                    //Search for existing instance
                    _instance = (T)FindObjectOfType(typeof(T));

                    // With duplicates it logs an error and returns the first instance found.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        Debug.LogError("There should never be more than one singleton of type '" + typeof(T) + "'");
                        return _instance;
                    }

                    //Create new singleton
                    if (_instance == null)
                    {
                        var singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = typeof(T).ToString() + "(singleton)";

                        // Only a created instance persists across loads. A scene-placed one is
                        // found again in each scene.
                        DontDestroyOnLoad(singleton);

                        Debug.Log("Created singleton '" + typeof(T) + "'");
                    }
                }
                return _instance;
            }
        }
    }

    // Unity sends OnApplicationQuit when the application quits; OnDestroy comes on every level load too
    public void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}

using UnityEngine;

// A MonoBehaviour that automatically creates an instance when it is referenced.
// Attach this script to an empty GameObject to act as a manager instance of any Type
// Improves encapsulation.
//
// Include a check for Singleton.isQuitting before doing things like creating new GameObjects
// or adding components to existing GameObjects on destroy, otherwise it will re-instantiate the Singleton!

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static object _lock = new object();
    private static T _instance;

    public static bool isQuitting { get; private set; }

    public static T instance
    {
        get
        {
            // Once an instance of this T is destroyed, instance returns null for the rest of the
            // session instead of recreating one.
            if (isQuitting)
                return default(T);

            if (_instance != null)
                return _instance;

            // acquire lock
            lock (_lock)
            {
                // Checked again inside the lock because another thread may have set it while this
                // one waited.
                if (_instance != null)
                    return _instance;

                // An object already in the scene is reused; with several, the first one found is
                // taken.
                var instances = FindObjectsOfType(typeof(T));
                if (instances != null && 0 < instances.Length)
                {
                    _instance = (T)instances[0];
                    return _instance;
                }

                var singletonObject = new GameObject();
                _instance = singletonObject.AddComponent<T>();
                singletonObject.name = typeof(T).ToString();

                // Only a singleton created here is made persistent; one found in the scene is not.
                DontDestroyOnLoad(singletonObject); // Make instance persistent.
                return _instance;
            }
        }
    }

    public static void SafeInvoke(System.Action callback)
    {
        if (isQuitting) return;
        // Runs the callback only while an instance exists; it never creates one.
        if (null == _instance) return;
        if (callback != null) callback();
    }


    public void OnDestroy()
    {
        isQuitting = true;
    }
}

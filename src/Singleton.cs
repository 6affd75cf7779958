using UnityEngine;

/// <summary>
/// One shared component of type T. Instance finds the active one in the scenes first; with none,
/// it makes a GameObject named after T, adds T and keeps it across scene loads. Subclasses keep
/// their own Awake: Instance does not depend on one here.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                {
                    var singleton = new GameObject(typeof(T).Name);
                    // Awake of the new component may already ask for Instance; it then finds itself.
                    instance = singleton.AddComponent<T>();
                    DontDestroyOnLoad(singleton);
                }
            }

            return instance;
        }
    }
}

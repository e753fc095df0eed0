using UnityEngine;

/// <summary>
/// Base of the component singletons: T.Instance is the scene's T, or a new GameObject named after T
/// holding a new T when the scene has none. A destroyed instance is looked up again.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>The scene's T (found or created on first use and after it was destroyed).</summary>
    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed object as null, so a stale cache is found again.
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();

                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                }
            }

            return instance;
        }
    }
}

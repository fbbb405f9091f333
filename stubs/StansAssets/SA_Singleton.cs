// Stand-in for the mobile-services plugin's SA_Singleton<T>: the one component T, added to a new GameObject
// (kept across scene loads) when first asked.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    public static T Instance { get { return instance; } }
}

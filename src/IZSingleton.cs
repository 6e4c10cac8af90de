using UnityEngine;

/// <summary>
/// One instance per type: the one in the scene, else one made from the Resources prefab named by
/// [Prefab] (the type's name when empty), else a new GameObject. Init replaces Awake in subclasses.
/// </summary>
public class IZSingleton<T> : MonoBehaviour where T : IZSingleton<T>
{
    private static T instance;

    /// <summary>
    /// True while the instance is being destroyed or the game quits.
    /// </summary>
    public static bool IsDestroying { get; private set; }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                PrefabAttribute[] attributes = (PrefabAttribute[])typeof(T).GetCustomAttributes(typeof(PrefabAttribute), true);
                GameObject prefab = null;
                if (attributes.Length > 0)
                {
                    string prefabName = string.IsNullOrEmpty(attributes[0].Name) ? typeof(T).Name : attributes[0].Name;
                    prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
                }
                // Instantiate and AddComponent wake the new instance, which sets instance in Awake.
                GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(typeof(T).Name);
                instance = go.GetComponent<T>();
                if (instance == null)
                {
                    instance = go.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public virtual void Init()
    {
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
        else if (!ReferenceEquals(instance, this))
        {
            // A second copy (e.g. a reloaded scene's) gives way to the one already alive.
            Destroy(gameObject);
            return;
        }
        IsDestroying = false;
        Init();
        // The [Prefab] singletons outlive scene loads (they handle OnLevelWasLoaded).
        if (typeof(T).IsDefined(typeof(PrefabAttribute), true))
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
        {
            IsDestroying = true;
        }
    }

    protected virtual void OnApplicationQuit()
    {
        IsDestroying = true;
    }
}

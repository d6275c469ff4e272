using UnityEngine;

/// <summary>
/// Unity Singleton Pattern.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour
	where T : Component
{
    public abstract void Init();
	#region Singleton

	static T instance;
	
	/// <summary>
	/// Instance of this singleton class. If it doesn't exist, create automatically.
	/// </summary>
	public static T Instance {
		get {
			if (instance == null) {
				// Reuse a component already in the scene before creating a new GameObject named
				// after T.
				instance = FindObjectOfType (typeof(T)) as T;
                
                if (instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).ToString());
                    // AddComponent runs Awake at once, which claims the slot and calls Init.
                    instance = obj.AddComponent<T>();
				}
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Get true if instance already created.
	/// </summary>
	public static bool IsInit{
		get{
			return instance != null;
		}
	}
	
	#endregion
	
	public virtual void Awake()
	{
		// The first instance to wake claims the slot and runs Init. A later duplicate destroys its
		// whole GameObject.
		if (instance == null || instance == this) {
			instance = this as T;
            Init();
		} else {
			Destroy(gameObject); // This is now destroying whatever object this script is attached to
		}
	}
	

	
	public virtual void OnApplicationQuit()
	{
		// release reference on exit
		instance = null;
	}
	protected virtual void OnDestroy()
	{
		// Only the registered instance clears the slot, so a destroyed duplicate leaves the live
		// one in place.
		if (instance == this) {
			instance = null;
		}
	}
}

// Stand-in for the Android native plug-in (common base): SA_Singleton<T>, the plug-in's MonoBehaviour singleton.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T s_instance;

	// Made on first use, as the plug-in's base does: a GameObject named after T holding a T, kept across level loads.
	// A destroyed instance (EngineLoop.Reset) compares equal to null and is made again.
	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<T>();
			}
			return s_instance;
		}
	}
}

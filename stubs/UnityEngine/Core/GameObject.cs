// Stand-in for Unity's engine: UnityEngine.GameObject (components, activation, hierarchy lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_components = new List<Component>();
		[NonSerialized] internal bool m_activeSelf = true;
		[NonSerialized] internal bool m_dontDestroyOnLoad;
		// A prefab asset (Resources, AssetBundle): outside the scene, its scripts never run.
		[NonSerialized] internal bool m_isAsset;
		[NonSerialized] Transform m_transform;
		[NonSerialized] int m_layer;
		[NonSerialized] string m_tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!asset)
				EngineLoop.Register(this);
		}

		internal static GameObject CreateAsset(string name)
		{
			return new GameObject(name, true);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }

		public int layer
		{
			get { return m_layer; }
			// This stub stores any int. Unity accepts only layers 0 to 31: for any other value it
			// reports an error and leaves the layer unchanged.
			set { m_layer = value; }
		}

		public string tag
		{
			get { return m_tag; }
			// This stub stores any string. Unity throws when the tag is not defined in the
			// project's tag list.
			set { m_tag = value; }
		}

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed)
					return false;
				for (Transform t = m_transform; t != null; t = t.parent)
					if (!t.gameObject.m_activeSelf)
						return false;
				return true;
			}
		}

		// Unity 4's old flag: reads activeInHierarchy, sets activeSelf.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			bool isActive = activeInHierarchy;
			if (m_isAsset || wasActive == isActive)
				return;
			if (isActive)
				EngineLoop.Activate(this);
			else
				EngineLoop.Deactivate(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in m_transform.SelfAndDescendants())
				t.gameObject.SetActive(state);
		}

		// Components ------------------------------------------------------------------------
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
				return m_transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			Cloner.FillSerializedDefaults(c);
			m_components.Add(c);
			if (!m_isAsset && activeInHierarchy)
				EngineLoop.Awaken(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = EngineLoop.FindType(className);
			return t == null ? null : AddComponent(t);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			Type t = EngineLoop.FindType(type);
			return t == null ? null : GetComponent(t);
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return Convert<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach (Transform t in m_transform.SelfAndDescendants())
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			foreach (Transform t in m_transform.SelfAndDescendants())
				if (includeInactive || t.gameObject.activeInHierarchy)
					list.AddRange(t.gameObject.GetComponents(type));
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Convert<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		/// <summary>
		/// This stub returns a match from an inactive object or parent too. Unity's version without
		/// an includeInactive argument returns only components on active GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		static T[] Convert<T>(Component[] src)
		{
			T[] res = new T[src.Length];
			for (int i = 0; i < src.Length; ++i)
				res[i] = (T)(object)src[i];
			return res;
		}

		// Shortcuts of Unity 4 --------------------------------------------------------------
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>
		/// The body is empty, so the object is left unchanged. Unity instead applies every property
		/// the clip animates, with the values the clip has at the given time.
		/// </summary>
		public void SampleAnimation(AnimationClip clip, float time)
		{
		}

		// Finding ---------------------------------------------------------------------------
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (name.IndexOf('/') < 0 ? go.name == name : go.transform.PathMatches(name))
					return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.SceneObjects())
				if (go.activeInHierarchy && go.m_tag == tag)
					list.Add(go);
			return list.ToArray();
		}

		public bool CompareTag(string tag)
		{
			return m_tag == tag;
		}

		internal override void DestroyNow()
		{
			EngineLoop.DestroyGameObject(this);
		}
	}
}

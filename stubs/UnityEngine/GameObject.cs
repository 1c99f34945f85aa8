// Stand-in for the Unity engine: GameObject, with its components, activation and the scene's object list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_scene = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true, m_keep, m_asset, m_registered;
		internal int m_layer;
		internal string m_tag = "Untagged";
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			if (register) Register();
		}

		internal void Register()
		{
			if (m_registered) return;
			m_registered = true;
			s_scene.Add(this);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		// Live: in the scene (not an asset), active in the hierarchy, not destroyed.
		internal bool IsAsset { get { return transform.root.gameObject.m_asset; } }
		internal bool IsLive { get { return !m_destroyed && activeInHierarchy && !IsAsset; } }

		internal static List<GameObject> Live()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in s_scene) if (go.IsLive) live.Add(go);
			return live;
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is accepted here. Unity refuses values outside 0 to 31 and logs an error.
		/// </summary>
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			List<GameObject> before = LiveSubtree();
			m_activeSelf = value;
			Host.Transition(before, LiveSubtree());
		}

		internal List<GameObject> LiveSubtree()
		{
			List<GameObject> list = new List<GameObject>();
			Collect(list, true);
			return list;
		}

		void Collect(List<GameObject> list, bool liveOnly)
		{
			if (liveOnly && !IsLive) return;
			list.Add(this);
			foreach (Transform c in m_transform.m_children) c.gameObject.Collect(list, liveOnly);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		/// <summary>
		/// Does nothing in this stub, while Unity poses the object as the clip stands at that time.
		/// </summary>
		public void SampleAnimation(AnimationClip animation, float time) { }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components) if (!c.m_destroyed && c is T) list.Add((T)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<GameObject> objects = new List<GameObject>();
			Collect(objects, false);
			List<T> list = new List<T>();
			foreach (GameObject go in objects)
				if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}
		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in SafeTypes(a))
					if (t.Name == className && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
			Debug.LogError("AddComponent asking for invalid class name '" + className + "'");
			return null;
		}

		static Type[] SafeTypes(System.Reflection.Assembly a)
		{
			try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			// Only the attribute's first type is added here. Unity also adds the second and third
			// types when they are set.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (IsLive) Host.AwakeAndEnable(c);
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Host.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.m_parent) any |= Host.Deliver(t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject go in LiveSubtree()) any |= Host.Deliver(go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in Live())
			{
				if (go.name != path[0] || (path.Length > 1 || name.StartsWith("/")) && go.transform.parent != null) continue;
				Transform t = path.Length > 1 ? go.transform.Find(name.TrimStart('/').Substring(path[0].Length + 1)) : go.transform;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// Any tag string is accepted here, and an unknown tag gives an empty array. Unity
			// throws when the tag is not defined in its tag manager.
			return Live().FindAll(go => go.m_tag == tag).ToArray();
		}

		internal void KillHierarchy()
		{
			if (m_destroyed) return;
			foreach (Transform c in m_transform.m_children.ToArray()) c.gameObject.KillHierarchy();
			Host.Transition(LiveSubtree(), new List<GameObject>());
			foreach (Component c in m_components.ToArray()) c.KillComponent(false);
			m_destroyed = true;
			Transform p = m_transform.m_parent;
			if (p != null) p.m_children.Remove(m_transform);
			s_scene.Remove(this);
		}
	}
}

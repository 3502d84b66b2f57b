// Stand-in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), tags, Find, SendMessage, destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each game object keeps its components in a list that starts with its Transform. Register
	/// adds the whole tree to Scene, and UpdateActivation then walks it to bring every behaviour
	/// into line with activeInHierarchy (Awake, OnEnable, OnDisable). CloneTree builds an
	/// unregistered copy for Object.Instantiate to fill and register.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_template;   // a loaded prefab: outside the scene, never awoken
		internal bool m_registered;
		bool m_activeSelf = true;
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { Register(); }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t, false);
			Register();
		}
		internal GameObject(string name, bool template)
		{
			this.name = name;
			m_template = template;
			m_transform = new Transform();
			m_transform.gameObject = this;
			m_components.Add(m_transform);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag that
		/// is not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		/// <summary>
		/// This stub only compares the strings, unlike Unity, which logs an error for a tag that is
		/// not defined.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.parent)
					if (!t.gameObject.m_activeSelf) return false;
				return true;
			}
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			UpdateActivation();
		}

		/// <summary>Brings every behaviour of this tree in line with its active/enabled state (Awake, OnEnable, OnDisable).</summary>
		internal void UpdateActivation()
		{
			if (!m_registered || m_destroyed) return;
			bool active = activeInHierarchy;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb) mb.UpdateState(active);
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.UpdateActivation();
		}

		/// <summary>Puts the tree into the scene and wakes it (objects made by new, Instantiate).</summary>
		internal void Register()
		{
			if (m_registered) return;
			foreach (GameObject go in Tree())
			{
				go.m_template = false;
				go.m_registered = true;
				Scene.Objects.Add(go);
				foreach (Component c in go.m_components)
					if (c is MonoBehaviour mb) Scene.Behaviours.Add(mb);
			}
			UpdateActivation();
		}

		internal List<GameObject> Tree()
		{
			var res = new List<GameObject> { this };
			for (int i = 0; i < res.Count; i++)
				foreach (Transform t in res[i].m_transform.m_children) res.Add(t.gameObject);
			return res;
		}

		internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			map[src.m_transform] = go.m_transform;
			go.m_transform.CopyLocal(src.m_transform);
			foreach (Component c in src.m_components)
			{
				if (c is Transform) continue;
				Component n = go.Attach(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
				map[c] = n;
			}
			foreach (Transform child in src.m_transform.m_children)
				CloneTree(child.gameObject, map).m_transform.SetParent(go.m_transform, false);
			return go;
		}

		// ---- components
		Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return AddComponent(type, true); }
		internal Component AddComponent(Type type, bool wake)
		{
			if (type == typeof(Transform)) return m_transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req, false) == null) AddComponent(req, wake);
			Component c = Attach(type);
			if (!(c.GetType().Assembly == typeof(Object).Assembly)) Serialization.FillDefaults(c);
			if (m_registered && c is MonoBehaviour mb)
			{
				Scene.Behaviours.Add(mb);
				if (wake) mb.UpdateState(activeInHierarchy);
			}
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
			if (c is MonoBehaviour mb) { mb.Shutdown(); Scene.Behaviours.Remove(mb); }
			m_components.Remove(c);
			c.m_destroyed = true;
		}

		internal void DestroyTree()
		{
			if (m_destroyed) return;
			List<GameObject> tree = Tree();
			foreach (GameObject go in tree)
				foreach (Component c in go.m_components.ToArray())
					if (c is MonoBehaviour mb) mb.Shutdown();
			m_transform.SetParent(null, false);
			foreach (GameObject go in tree)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
				Scene.Objects.Remove(go);
			}
			Scene.Behaviours.RemoveAll(b => b.m_destroyed);
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
				&& t != typeof(Transform) && !typeof(MonoBehaviour).IsAssignableFrom(t);
		}

		internal Component GetComponent(Type type, bool supply)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			// engine components a scene object would carry are supplied blank on demand
			return supply && IsEngineType(type) ? AddComponent(type, true) : null;
		}
		/// <summary>
		/// Unity returns null for a missing component, while here an engine component type that is
		/// missing is added blank on demand.
		/// </summary>
		public Component GetComponent(Type type) { return GetComponent(type, true); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T), true); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return m_components.FindAll(c => type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject go in Tree())
			{
				if (!includeInactive && !go.activeInHierarchy && go != this) continue;
				Component c = go.GetComponent(type, false);
				if (c != null) return c;
			}
			// When nothing in the tree matches, an engine component type is added blank to this
			// object, where Unity returns null.
			return IsEngineType(type) ? GetComponent(type, true) : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var res = new List<Component>();
			foreach (GameObject go in Tree())
				if (includeInactive || go.activeInHierarchy || m_template) res.AddRange(go.GetComponents(type));
			return res.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type, false);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		// ---- finding
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int i = path.IndexOf('/');
				foreach (GameObject go in Scene.Objects)
					if (go.m_transform.parent == null && go.activeInHierarchy && go.name == path.Substring(0, i))
					{
						Transform t = go.m_transform.FindPath(path.Substring(i + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Scene.Objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// An undefined tag gives null here, and an empty array below, unlike Unity, which throws
		/// for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Scene.Objects)
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Scene.Objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		// ---- messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			if (activeInHierarchy || m_template)
			foreach (Component c in m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				MethodInfo m = Messages.Find(mb.GetType(), methodName);
				if (m == null) continue;
				found = true;
				Messages.Invoke(mb, m, value);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>
		/// The options argument is ignored and every object is sent DontRequireReceiver, so no
		/// error is logged when nothing receives, unlike Unity with RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject go in Tree())
				if (go.activeInHierarchy) go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

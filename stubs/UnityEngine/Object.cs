// Stand-in for UnityEngine.Object: names, the destroyed-object null rule, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{

	/// <summary>
	/// Gives every object an id and the rule that a destroyed object equals null, which ==, the
	/// bool conversion and Equals all follow. Instantiate copies a game object tree through
	/// GameObject.CloneTree, remaps references into the copy and then registers it, while Destroy
	/// only schedules the removal in PlayerLoop.
	/// </summary>
	public class Object
	{
		static int s_nextId;
		internal bool m_destroyed;
		internal bool m_dontDestroyOnLoad;
		int m_id = System.Threading.Interlocked.Increment(ref s_nextId);
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public int GetInstanceID() { return m_id; }

		internal static bool Alive(Object o) { return (object)o != null && !o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && !Alive(this); }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- Instantiate
		public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, position, rotation, false); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, Vector3.zero, Quaternion.identity, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, false, Vector3.zero, Quaternion.identity, instantiateInWorldSpace); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

		static Object Clone(Object original, Transform parent, bool placed, Vector3 pos, Quaternion rot, bool worldSpace)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component c ? c.gameObject : null);
			if (srcGo == null)
			{
				// assets (materials, textures, ...): a member-wise copy
				Object copy = (Object)original.MemberwiseClone();
				copy.m_id = System.Threading.Interlocked.Increment(ref s_nextId);
				copy.m_destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject go = GameObject.CloneTree(srcGo, map);
			go.name = srcGo.name + "(Clone)";
			if (parent != null) go.transform.SetParent(parent, worldSpace);
			if (placed) { go.transform.position = pos; go.transform.rotation = rot; }
			foreach (var kv in map)
				if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
			go.Register();
			return map[original];
		}

		// Unity copies serialized fields (all state of engine components); references into the original's own hierarchy point into the copy.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			bool engine = src.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !Serialization.IsSerialized(f)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return o != null && map.TryGetValue(o, out Object r) ? r : v;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(Remap(e, map));
				return n;
			}
			return v;
		}

		// ---- Destroy
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			PlayerLoop.ScheduleDestroy(obj, Time.time + t);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Alive(obj)) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj.m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (target is Component c) target = c.gameObject;
			// A child object marks its root in this stub, unlike Unity, which accepts only root
			// objects (or their components) and warns otherwise.
			if (target is GameObject go) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			else if (Alive(target)) target.m_dontDestroyOnLoad = true;
		}
	}

	/// <summary>The scene: every live (non-template) game object.</summary>
	internal static class Scene
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
	}
}

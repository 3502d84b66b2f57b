// Stand-in for Unity's player loop: script messages found by name, Start/FixedUpdate/Update/LateUpdate/OnGUI, Invoke, coroutines, delayed Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Script methods looked up by name (private ones too), cached per type, called with exceptions logged.</summary>
	internal static class Messages
	{
		/// <summary>
		/// Messages finds script methods by name, prefers an overload with no parameter, caches
		/// each result per type (a missing method too), and logs exceptions instead of letting them
		/// escape. PlayerLoop.Frame advances Time and raises FrameStarted so Input plays its next
		/// step. It then starts pending behaviours and runs, in this order, the fixed steps,
		/// Update, Invoke calls, coroutines, LateUpdate, scheduled Destroys, OnGUI and end-of-frame
		/// coroutines.
		/// </summary>
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			lock (cache)
			{
				if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == 0)) m = mi;
				cache[(type, name)] = m;
				return m;
			}
		}

		internal static void Send(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m != null) Invoke(mb, m, arg);
		}

		/// <summary>Calls a script method; one returning IEnumerator runs as a coroutine (as Unity does for Start).</summary>
		internal static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				object r = m.Invoke(mb, args);
				if (r is IEnumerator e && !mb.m_destroyed) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	internal static class PlayerLoop
	{
		sealed class InvokeCall { public MonoBehaviour mb; public string method; public float time, repeat; }

		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

		internal static void Reset() { invokes.Clear(); coroutines.Clear(); destroys.Clear(); }

		// ---- Invoke
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new InvokeCall { mb = mb, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvokes(MonoBehaviour mb, string method) { invokes.RemoveAll(c => c.mb == (object)mb && (method == null || c.method == method)); }
		internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Exists(c => c.mb == (object)mb && (method == null || c.method == method)); }

		static void RunInvokes()
		{
			foreach (InvokeCall c in invokes.ToArray())
			{
				if (c.mb.m_destroyed) { invokes.Remove(c); continue; }
				if (c.time > Time.time || !invokes.Contains(c)) continue;
				if (c.repeat < 0) invokes.Remove(c);
				else c.time = c.repeat > 0 ? c.time + c.repeat : Time.time + 1e-6f;
				MethodInfo m = Messages.Find(c.mb.GetType(), c.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + c.mb.GetType().Name + "." + c.method + " couldn't be called.");
				else Messages.Invoke(c.mb, m, null);
			}
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine(owner, routine) { m_methodName = method };
			coroutines.Add(c);
			c.Step();
			if (c.m_done) coroutines.Remove(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.m_owner == (object)owner && which(c)) { c.m_done = true; coroutines.Remove(c); }
		}
		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.m_done || c.m_owner.m_destroyed) { coroutines.Remove(c); continue; }
				if (!ready(c)) continue;
				c.Step();
				if (c.m_done) Finished(c);
			}
		}
		/// <summary>A finished coroutine wakes the ones that yielded it, at once.</summary>
		static void Finished(Coroutine done)
		{
			coroutines.Remove(done);
			foreach (Coroutine c in coroutines.ToArray())
				if (c.m_wait == done && !c.m_done)
				{
					c.m_wait = null;
					c.Step();
					if (c.m_done) Finished(c);
				}
		}

		// ---- Destroy
		internal static void ScheduleDestroy(Object obj, float at) { destroys.Add(new KeyValuePair<Object, float>(obj, at)); }
		static void RunDestroys()
		{
			foreach (var d in destroys.ToArray())
				if (d.Value <= Time.time) { destroys.Remove(d); Object.DestroyNow(d.Key); }
		}

		// ---- the frame
		static bool Live(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_onEnabled; }
		static void Call(MonoBehaviour[] all, string name)
		{
			foreach (MonoBehaviour mb in all)
			{
				if (!Live(mb) || !mb.m_started) continue;
				MethodInfo m = Messages.Find(mb.GetType(), name);
				if (m != null) Messages.Invoke(mb, m, null);
			}
		}

		/// <summary>Start for every live behaviour that has not started yet; returns the behaviours of the scene.</summary>
		static MonoBehaviour[] StartPending()
		{
			MonoBehaviour[] all = Scene.Behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
				if (Live(mb) && !mb.m_started) { mb.m_started = true; Messages.Send(mb, "Start"); }
			return all;
		}

		internal static void Frame(float dt)
		{
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += dt;
			Time.realtimeSinceStartup += dt;
			Time.frameCount++;
			EngineHost.RaiseFrameStarted();

			MonoBehaviour[] all = StartPending();

			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time && Time.fixedDeltaTime > 0)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Call(all, "FixedUpdate");
				ResumeCoroutines(c => c.m_wait is WaitForFixedUpdate);
			}
			Call(all, "Update");
			RunInvokes();
			ResumeCoroutines(c => c.Ready());
			Call(StartPending(), "LateUpdate");
			RunDestroys();   // as in Unity, what the frame destroyed is gone before rendering (and OnGUI)

			var gui = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in StartPending())
				if (Live(mb) && mb.m_started && Messages.Find(mb.GetType(), "OnGUI") != null) gui.Add(mb);
			GUIFrame.Run(gui, mb => { if (Live(mb)) Messages.Send(mb, "OnGUI"); });

			ResumeCoroutines(c => c.m_wait is WaitForEndOfFrame);
			RunDestroys();
		}

		internal static void SendAll(string name, object arg)
		{
			foreach (MonoBehaviour mb in Scene.Behaviours.ToArray())
				if (!mb.m_destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, name, arg);
		}
	}
}

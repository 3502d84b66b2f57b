// Stand-in for the LeanTween tweening plug-in (LeanTween, LTDescr, LTRect, LeanTweenType): small tweens that interpolate every frame by Time.deltaTime, driven by EngineHost.FrameStarted.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
	easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
	/// <summary>
	/// The list ends with the back eases; LeanTween's own enum goes on with elastic and other ease
	/// types, which have no value here.
	/// </summary>
	easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
}

/// <summary>A GUI rect LeanTween can move, scale, rotate and fade. Once its alpha has been set or tweened, reading rect applies that alpha to GUI.color.</summary>
public class LTRect
{
	Rect r;
	float a = 1f;
	internal bool alphaEnabled;

	public LTRect(Rect rect) { r = rect; }
	public LTRect(float x, float y, float width, float height) : this(new Rect(x, y, width, height)) { }
	public LTRect(float x, float y, float width, float height, float alpha) : this(new Rect(x, y, width, height)) { a = alpha; }

	public float x { get { return r.x; } set { r.x = value; } }
	public float y { get { return r.y; } set { r.y = value; } }
	public float width { get { return r.width; } set { r.width = value; } }
	public float height { get { return r.height; } set { r.height = value; } }
	public float rotation;
	public float alpha { get { return a; } set { a = value; alphaEnabled = true; } }

	public Rect rect
	{
		get
		{
			if (alphaEnabled) { Color c = GUI.color; GUI.color = new Color(c.r, c.g, c.b, a); }
			return r;
		}
		set { r = value; }
	}
}

public class LTDescr
{
	static int lastId;
	internal readonly int id = ++lastId;
	internal float time, delay, passed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal bool pingPong, reversed, started, cancelled;
	internal int legs;                 // ping-pong legs left, -1 = for ever
	internal Func<bool> alive;
	internal Func<float[]> read;
	internal Action<float[]> write;
	internal float[] from, to;
	internal Action onComplete;

	/// <summary>
	/// The unique id here is the running count of tweens made since start, whereas LeanTween packs
	/// a slot index and a reuse counter into it.
	/// </summary>
	public int uniqueId { get { return id; } }

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setEaseInCirc() { return setEase(LeanTweenType.easeInCirc); }
	public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	/// <summary>Back and forth: loops round trips, or for ever when loops is negative.</summary>
	public LTDescr setLoopPingPong(int loops = -1) { pingPong = true; legs = loops < 0 ? -1 : loops * 2; return this; }

	/// <summary>Advances the tween by dt seconds; true when it has finished.</summary>
	internal bool Step(float dt)
	{
		if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; delay = 0; }
		if (!started) { started = true; from = read(); }
		passed += dt;
		float t = time > 0 ? Math.Min(passed / time, 1f) : 1f;
		if (t < 1f) { Write(Ease(ease, reversed ? 1f - t : t)); return false; }
		Write(reversed ? 0f : 1f);
		if (pingPong && (legs < 0 || --legs > 0))
		{
			reversed = !reversed;
			passed = time > 0 ? passed - time : 0;
			return false;
		}
		return true;
	}

	void Write(float k)
	{
		var v = new float[to.Length];
		for (int i = 0; i < v.Length; i++) v[i] = k == 1f ? to[i] : k == 0f ? from[i] : from[i] + (to[i] - from[i]) * k;
		write(v);
	}

	internal static float Ease(LeanTweenType type, float t)
	{
		string n = type.ToString();
		if (!n.StartsWith("ease")) return t;
		Func<float, float> f = In(n.Substring(n.StartsWith("easeInOut") ? 9 : n.StartsWith("easeOut") ? 7 : 6));
		if (n.StartsWith("easeInOut")) return t < 0.5f ? f(2f * t) / 2f : 1f - f(2f - 2f * t) / 2f;
		if (n.StartsWith("easeOut")) return 1f - f(1f - t);
		return f(t);
	}

	/// <summary>The ease-in curve of a family; the out and in-out forms are mirrored from it.</summary>
	static Func<float, float> In(string family)
	{
		switch (family)
		{
			case "Quad": return t => t * t;
			case "Cubic": return t => t * t * t;
			case "Quart": return t => t * t * t * t;
			case "Quint": return t => t * t * t * t * t;
			case "Sine": return t => 1f - (float)Math.Cos(t * Math.PI / 2);
			case "Expo": return t => t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
			case "Circ": return t => 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
			case "Back": return t => t * t * (2.70158f * t - 1.70158f);
			case "Bounce": return t => 1f - BounceOut(1f - t);
			default: return t => t;
		}
	}

	static float BounceOut(float t)
	{
		if (t < 1 / 2.75f) return 7.5625f * t * t;
		if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static bool hooked;
	static int epoch;

	static void CheckEpoch()
	{
		if (epoch != StandInQueue.Epoch) { tweens.Clear(); epoch = StandInQueue.Epoch; }
	}

	static LTDescr Add(float time, Func<bool> alive, Func<float[]> read, Action<float[]> write, params float[] to)
	{
		// Tweens advance on EngineHost.FrameStarted, hooked once by the first tween added, whereas
		// LeanTween runs its updates from a component on a hidden game object that it creates.
		if (!hooked) { hooked = true; EngineHost.FrameStarted += Update; }
		CheckEpoch();
		var d = new LTDescr { time = time, alive = alive, read = read, write = write, to = to };
		tweens.Add(d);
		return d;
	}

	static void Update()
	{
		CheckEpoch();
		float dt = Time.deltaTime;
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.cancelled) continue;
			bool done;
			try
			{
				if (d.alive != null && !d.alive()) { Remove(d); continue; }
				done = d.Step(dt);
			}
			catch (Exception e) { Debug.LogException(e); Remove(d); continue; }
			if (!done) continue;
			Remove(d);
			if (d.onComplete == null) continue;
			try { d.onComplete(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	static void Remove(LTDescr d) { d.cancelled = true; tweens.Remove(d); }

	public static void cancel(int uniqueId)
	{
		LTDescr d = tweens.Find(t => t.id == uniqueId);
		if (d != null) Remove(d);
	}

	// ---- GUI rects

	public static LTDescr alpha(LTRect r, float to, float time)
	{
		r.alphaEnabled = true;
		return Add(time, null, () => new[] { r.alpha }, v => r.alpha = v[0], to);
	}
	public static LTDescr move(LTRect r, Vector2 to, float time) { return Add(time, null, () => new[] { r.x, r.y }, v => { r.x = v[0]; r.y = v[1]; }, to.x, to.y); }
	public static LTDescr scale(LTRect r, Vector2 to, float time) { return Add(time, null, () => new[] { r.width, r.height }, v => { r.width = v[0]; r.height = v[1]; }, to.x, to.y); }
	public static LTDescr rotate(LTRect r, float to, float time) { return Add(time, null, () => new[] { r.rotation }, v => r.rotation = v[0], to); }

	// ---- game objects (a destroyed object's tweens stop)

	static LTDescr Tween(GameObject go, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Vector3 to, bool x = true, bool y = true, bool z = true)
	{
		Transform t = go.transform;
		return Add(time, () => go != null, () => { Vector3 v = get(t); return new[] { v.x, v.y, v.z }; }, v =>
		{
			Vector3 c = get(t);
			set(t, new Vector3(x ? v[0] : c.x, y ? v[1] : c.y, z ? v[2] : c.z));
		}, to.x, to.y, to.z);
	}

	static Vector3 Pos(Transform t) { return t.position; }
	static void Pos(Transform t, Vector3 v) { t.position = v; }
	static Vector3 LocalPos(Transform t) { return t.localPosition; }
	static void LocalPos(Transform t, Vector3 v) { t.localPosition = v; }
	static Vector3 LocalRot(Transform t) { return t.localEulerAngles; }
	static void LocalRot(Transform t, Vector3 v) { t.localEulerAngles = v; }
	static Vector3 Scale(Transform t) { return t.localScale; }
	static void Scale(Transform t, Vector3 v) { t.localScale = v; }

	public static LTDescr move(GameObject go, Vector3 to, float time) { return Tween(go, time, Pos, Pos, to); }
	public static LTDescr moveX(GameObject go, float to, float time) { return Tween(go, time, Pos, Pos, new Vector3(to, 0, 0), true, false, false); }
	public static LTDescr moveY(GameObject go, float to, float time) { return Tween(go, time, Pos, Pos, new Vector3(0, to, 0), false, true, false); }
	public static LTDescr moveZ(GameObject go, float to, float time) { return Tween(go, time, Pos, Pos, new Vector3(0, 0, to), false, false, true); }
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) { return Tween(go, time, LocalPos, LocalPos, to); }
	public static LTDescr moveLocalY(GameObject go, float to, float time) { return Tween(go, time, LocalPos, LocalPos, new Vector3(0, to, 0), false, true, false); }
	public static LTDescr moveLocalZ(GameObject go, float to, float time) { return Tween(go, time, LocalPos, LocalPos, new Vector3(0, 0, to), false, false, true); }
	public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) { return Tween(go, time, LocalRot, LocalRot, to); }
	public static LTDescr rotateZ(GameObject go, float to, float time) { return Tween(go, time, LocalRot, LocalRot, new Vector3(0, 0, to), false, false, true); }
	public static LTDescr scale(GameObject go, Vector3 to, float time) { return Tween(go, time, Scale, Scale, to); }
	public static LTDescr scaleX(GameObject go, float to, float time) { return Tween(go, time, Scale, Scale, new Vector3(to, 0, 0), true, false, false); }

	/// <summary>Turns the object by that many degrees about its own axis over the time.</summary>
	public static LTDescr rotateAround(GameObject go, Vector3 axis, float add, float time)
	{
		float done = 0f;
		return Add(time, () => go != null, () => new[] { 0f }, v => { go.transform.Rotate(axis, v[0] - done); done = v[0]; }, add);
	}
}

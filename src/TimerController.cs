using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named millisecond timers that tick on the main thread. Each tick calls the timer's
/// subscribers; a subscribe or unsubscribe made during a tick takes effect on the next tick. A
/// hidden object carries the component that drives them from the player loop.
/// </summary>
public static class TimerController
{
    private class TimerTicker : MonoBehaviour
    {
        void Update()
        {
            TimerController.Update(Time.deltaTime);
        }
    }

    private class NamedTimer
    {
        public float interval;
        public float elapsed;
        public bool running;
        public List<Action> subscribers = new List<Action>();
        public List<Action> toAdd = new List<Action>();
        public List<Action> toRemove = new List<Action>();
    }

    private static Dictionary<string, NamedTimer> timers = new Dictionary<string, NamedTimer>();
    private static TimerTicker driver;

    /// <summary>
    /// Adding a timer that exists keeps its subscribers and only changes the interval.
    /// </summary>
    public static void AddTimer(string name, int intervalMs)
    {
        EnsureDriver();
        NamedTimer t;
        if (!timers.TryGetValue(name, out t))
        {
            t = new NamedTimer();
            timers.Add(name, t);
        }
        t.interval = intervalMs / 1000f;
    }

    public static void Start(string name)
    {
        NamedTimer t;
        if (timers.TryGetValue(name, out t) && !t.running)
        {
            t.running = true;
            t.elapsed = 0;
        }
    }

    public static void Stop(string name)
    {
        NamedTimer t;
        if (timers.TryGetValue(name, out t))
        {
            t.running = false;
        }
    }

    /// <summary>
    /// True while the timer is started and has someone listening, i.e. while it counts anything
    /// down.
    /// </summary>
    public static bool IsRunning(string name)
    {
        NamedTimer t;
        return timers.TryGetValue(name, out t) && t.running && (t.subscribers.Count + t.toAdd.Count - t.toRemove.Count) > 0;
    }

    /// <summary>
    /// Subscribing to a timer not added yet creates it; it ticks once AddTimer gives it an interval.
    /// A callback already subscribed stays subscribed once.
    /// </summary>
    public static void SubscribeToTimer(string name, Action callback)
    {
        NamedTimer t;
        if (!timers.TryGetValue(name, out t))
        {
            t = new NamedTimer();
            timers.Add(name, t);
        }
        t.toRemove.Remove(callback);
        if (!t.subscribers.Contains(callback) && !t.toAdd.Contains(callback))
        {
            t.toAdd.Add(callback);
        }
    }

    public static void UnsubscribeToTimer(string name, Action callback)
    {
        NamedTimer t;
        if (timers.TryGetValue(name, out t))
        {
            if (!t.toAdd.Remove(callback))
            {
                t.toRemove.Add(callback);
            }
        }
    }

    private static void EnsureDriver()
    {
        if (driver == null)
        {
            GameObject go = new GameObject("TimerController");
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<TimerTicker>();
        }
    }

    private static void Update(float deltaTime)
    {
        // Copied so a timer added by a subscriber does not change the collection being walked.
        foreach (NamedTimer t in new List<NamedTimer>(timers.Values))
        {
            if (!t.running || t.interval <= 0) continue;
            t.elapsed += deltaTime;
            if (t.elapsed < t.interval) continue;
            // One tick per frame at most; a long frame (or a pause) leaves at most one tick owed,
            // since resume code catches the cooldowns up from the clock.
            t.elapsed = Mathf.Min(t.elapsed - t.interval, t.interval);
            Tick(t);
        }
    }

    private static void Tick(NamedTimer t)
    {
        foreach (Action a in t.toRemove) t.subscribers.Remove(a);
        t.toRemove.Clear();
        t.subscribers.AddRange(t.toAdd);
        t.toAdd.Clear();
        // Calls made from here that subscribe or unsubscribe land in toAdd/toRemove for next tick.
        foreach (Action a in t.subscribers.ToArray())
        {
            a();
        }
    }
}

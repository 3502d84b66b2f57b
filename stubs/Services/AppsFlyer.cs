// Stand-in for the AppsFlyer analytics SDK: every call is logged to stderr ("[AppsFlyer] ...").
using System;
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer
{
	static string devKey;

	static void Log(string line) { Console.Error.WriteLine("[AppsFlyer] " + line); }

	public static void setAppsFlyerKey(string key)
	{
		devKey = key;
		Log("key set");
	}

	public static void trackAppLaunch() { Log("app launch" + (string.IsNullOrEmpty(devKey) ? " (no key)" : "")); }

	/// <summary>
	/// This stub only logs to stderr; the real SDK sends the event to AppsFlyer.
	/// </summary>
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Log(eventName + " {" + string.Join(", ", (eventValues ?? new Dictionary<string, string>()).Select(kv => kv.Key + "=" + kv.Value)) + "}");
	}
}

// Stand-in for Unity's PlayerPrefs: a key/value store kept as JSON in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class PlayerPrefsException : Exception { public PlayerPrefsException(string message) : base(message) { } }

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string File_ { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		internal static void Load()
		{
			lock (prefs)
			{
				prefs.Clear();
				if (!File.Exists(File_)) return;
				foreach (var p in JObject.Parse(File.ReadAllText(File_)).Properties())
				{
					JToken v = p.Value;
					prefs[p.Name] = v.Type == JTokenType.Integer ? (object)v.Value<int>() : v.Type == JTokenType.Float ? (object)v.Value<float>() : v.Value<string>();
				}
			}
		}
		internal static void Reset() { lock (prefs) prefs.Clear(); }

		public static void Save()
		{
			if (string.IsNullOrEmpty(Application.persistentDataPath)) return;
			string json;
			lock (prefs) json = JsonConvert.SerializeObject(prefs, Formatting.Indented);
			File.WriteAllText(File_, json);
		}

		static T Get<T>(string key, T def) { lock (prefs) return prefs.TryGetValue(key, out object v) && v is T t ? t : def; }
		static void Set(string key, object v) { lock (prefs) prefs[key] = v; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
	}
}

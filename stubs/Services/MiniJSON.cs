// Stand-in for the MiniJSON helper (MiniJSON.Json): plain objects (Dictionary<string, object>, List<object>, string, long, double, bool, null) to and from JSON, handing on to Newtonsoft.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>The parsed value, or null if the text is not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { return Plain(JToken.Parse(json)); }
			catch (JsonException) { return null; }
		}

		public static string Serialize(object obj) { return JsonConvert.SerializeObject(obj); }

		static object Plain(JToken t)
		{
			switch (t.Type)
			{
				case JTokenType.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in (JObject)t) d[p.Key] = Plain(p.Value);
					return d;
				case JTokenType.Array:
					var l = new List<object>();
					foreach (JToken i in t) l.Add(Plain(i));
					return l;
				case JTokenType.Integer: return (long)t;
				case JTokenType.Float: return (double)t;
				case JTokenType.Boolean: return (bool)t;
				case JTokenType.Null: return null;
				default: return (string)t;
			}
		}
	}
}

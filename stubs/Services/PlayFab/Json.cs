// Stand-in for PlayFab's JSON helpers (PlayFab.Json): JsonObject as cloud script results arrive, and a serializer handing on to Newtonsoft.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlayFab.Json
{
	/// <summary>A JSON object as a dictionary (nested objects are JsonObjects, arrays List&lt;object&gt;); ToString gives its JSON.</summary>
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString() { return JsonConvert.SerializeObject(this); }

		internal static object From(JToken t)
		{
			switch (t.Type)
			{
				case JTokenType.Object:
					var o = new JsonObject();
					foreach (var p in (JObject)t) o[p.Key] = From(p.Value);
					return o;
				case JTokenType.Array:
					var l = new List<object>();
					foreach (JToken i in t) l.Add(From(i));
					return l;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)t).Value;
			}
		}
	}

	public static class JsonWrapper
	{
		public static T DeserializeObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}
}

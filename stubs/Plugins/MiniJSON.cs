// Stand-in for MiniJSON and its extensions: real encoding and decoding, handed on to Newtonsoft.Json.
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJSON
{
	public static string jsonEncode(object json) { return JsonConvert.SerializeObject(json); }
}

public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json)
	{
		JObject o = JToken.Parse(json) as JObject;
		return o == null ? null : (Hashtable)Convert(o);
	}

	static object Convert(JToken t)
	{
		if (t is JObject)
		{
			Hashtable h = new Hashtable();
			foreach (JProperty p in ((JObject)t).Properties())
				h[p.Name] = Convert(p.Value);
			return h;
		}
		if (t is JArray)
			return new ArrayList(((JArray)t).Select(Convert).ToList());
		return ((JValue)t).Value;
	}
}

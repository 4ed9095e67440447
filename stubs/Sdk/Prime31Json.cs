// Stands in for the JSON part of Prime31's P31RestKit library: Prime31.Json.decode and
// Prime31.JsonObject, as PFWebRecv reads the selectsvr and eventlist replies. The parse is
// System.Text.Json's; values come back as the game casts them: objects JsonObject (a
// Dictionary<string, object>), arrays List<object>, integers Int64, other numbers double,
// strings string, true/false bool, null null.
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
	public class JsonObject : Dictionary<string, object>
	{
	}

	public static class Json
	{
		public static object decode(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ToObject(doc.RootElement);
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
						obj[p.Name] = ToObject(p.Value);
					return obj;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}

// PFConfig, PFObjectNPCGuest and PFWebRecvQueue say `using P31RestKit;` and call nothing from it; a
// namespace exists only through a type in it, so it holds this one.
namespace P31RestKit
{
	internal static class P31RestKitNamespace
	{
	}
}

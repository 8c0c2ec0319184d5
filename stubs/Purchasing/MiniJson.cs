// Stand-in for Unity IAP's MiniJson (UnityEngine.Purchasing.MiniJson): decodes JSON into dictionaries, lists, strings, numbers and bools.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public static class MiniJson
	{
		// Objects become Dictionary<string, object>, arrays List<object>, whole numbers long, other numbers double.
		public static object JsonDecode(string json)
		{
			try
			{
				using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) obj[p.Name] = Convert(p.Value);
					return obj;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var v in e.EnumerateArray()) list.Add(Convert(v));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

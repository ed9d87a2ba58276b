// Stand-in for the MiniJSON plug-in (Hashtable/ArrayList JSON); System.Text.Json does the work.
using System.Collections;
using System.Text.Json;

public class MiniJSON
{
	public static string JsonEncode(object json)
	{
		return JsonSerializer.Serialize(json);
	}

	public static object JsonDecode(string json)
	{
		// A null string makes JsonDocument.Parse throw here, while the plug-in's JsonDecode
		// returns null for it.
		using (JsonDocument theDocument = JsonDocument.Parse(json))
		{
			return ToObject(theDocument.RootElement);
		}
	}

	static object ToObject(JsonElement theElement)
	{
		switch (theElement.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable theTable = new Hashtable();
				foreach (JsonProperty p in theElement.EnumerateObject()) theTable[p.Name] = ToObject(p.Value);
				return theTable;
			case JsonValueKind.Array:
				ArrayList theList = new ArrayList();
				foreach (JsonElement e in theElement.EnumerateArray()) theList.Add(ToObject(e));
				return theList;
			case JsonValueKind.String: return theElement.GetString();
			case JsonValueKind.Number: return theElement.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}

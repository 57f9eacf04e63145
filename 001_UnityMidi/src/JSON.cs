/*
 * Parses with System.Text.Json, then recursively copies the element tree into Hashtable, ArrayList
 * and plain values; success tells a decoded JSON null apart from a failure, since both return
 * null.
 */
using System.Collections;
using System.Text.Json;

/// <summary>
/// Decodes JSON text: objects become Hashtable, arrays ArrayList, whole numbers int, other numbers
/// double, true/false bool and null null.
/// </summary>
public class JSON
{
	public static object JsonDecode(string json, ref bool success)
	{
		success = false;
		if (json == null)
		{
			return null;
		}
		try
		{
			// Conversion finishes inside the using block because JsonElement values are no longer
			// valid once the document is disposed.
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				object value = convert(doc.RootElement);
				success = true;
				return value;
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object convert(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				// On a repeated property name the later value replaces the earlier one.
				table[property.Name] = convert(property.Value);
			}
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in element.EnumerateArray())
			{
				list.Add(convert(item));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			int whole;
			// 3 becomes int; 3.5, or 3000000000 which is outside int range, becomes double.
			if (element.TryGetInt32(out whole))
			{
				return whole;
			}
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}

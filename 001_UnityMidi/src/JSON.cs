using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Decodes JSON text: objects become Hashtable, arrays ArrayList, whole numbers int, other numbers
/// double, true/false bool and null null.
/// </summary>
public class JSON
{
	public static object JsonDecode(string json, ref bool success)
	{
		success = json != null;
		if (!success)
		{
			return null;
		}
		int index = 0;
		object value = parseValue(json, ref index, ref success);
		skipWhite(json, ref index);
		if (index != json.Length)
		{
			success = false;
		}
		return success ? value : null;
	}

	private static void skipWhite(string json, ref int index)
	{
		while (index < json.Length && char.IsWhiteSpace(json[index]))
		{
			index++;
		}
	}

	private static object parseValue(string json, ref int index, ref bool success)
	{
		skipWhite(json, ref index);
		if (index >= json.Length)
		{
			success = false;
			return null;
		}
		char c = json[index];
		if (c == '{') return parseObject(json, ref index, ref success);
		if (c == '[') return parseArray(json, ref index, ref success);
		if (c == '"') return parseString(json, ref index, ref success);
		if (c == '-' || char.IsDigit(c)) return parseNumber(json, ref index, ref success);
		if (matchWord(json, ref index, "true")) return true;
		if (matchWord(json, ref index, "false")) return false;
		if (matchWord(json, ref index, "null")) return null;
		success = false;
		return null;
	}

	private static bool matchWord(string json, ref int index, string word)
	{
		if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0)
		{
			return false;
		}
		index += word.Length;
		return true;
	}

	private static Hashtable parseObject(string json, ref int index, ref bool success)
	{
		Hashtable table = new Hashtable();
		index++;
		skipWhite(json, ref index);
		if (index < json.Length && json[index] == '}')
		{
			index++;
			return table;
		}
		while (success)
		{
			skipWhite(json, ref index);
			if (index >= json.Length || json[index] != '"')
			{
				break;
			}
			string name = parseString(json, ref index, ref success);
			skipWhite(json, ref index);
			if (!success || index >= json.Length || json[index] != ':')
			{
				break;
			}
			index++;
			object value = parseValue(json, ref index, ref success);
			if (!success)
			{
				return null;
			}
			table[name] = value;
			skipWhite(json, ref index);
			if (index < json.Length && json[index] == ',')
			{
				index++;
			}
			else if (index < json.Length && json[index] == '}')
			{
				index++;
				return table;
			}
			else
			{
				break;
			}
		}
		success = false;
		return null;
	}

	private static ArrayList parseArray(string json, ref int index, ref bool success)
	{
		ArrayList list = new ArrayList();
		index++;
		skipWhite(json, ref index);
		if (index < json.Length && json[index] == ']')
		{
			index++;
			return list;
		}
		while (success)
		{
			object value = parseValue(json, ref index, ref success);
			if (!success)
			{
				return null;
			}
			list.Add(value);
			skipWhite(json, ref index);
			if (index < json.Length && json[index] == ',')
			{
				index++;
			}
			else if (index < json.Length && json[index] == ']')
			{
				index++;
				return list;
			}
			else
			{
				break;
			}
		}
		success = false;
		return null;
	}

	private static string parseString(string json, ref int index, ref bool success)
	{
		StringBuilder sb = new StringBuilder();
		index++;
		while (index < json.Length)
		{
			char c = json[index++];
			if (c == '"')
			{
				return sb.ToString();
			}
			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}
			if (index >= json.Length)
			{
				break;
			}
			c = json[index++];
			switch (c)
			{
			case 'b': sb.Append('\b'); break;
			case 'f': sb.Append('\f'); break;
			case 'n': sb.Append('\n'); break;
			case 'r': sb.Append('\r'); break;
			case 't': sb.Append('\t'); break;
			case 'u':
				int code;
				if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
				{
					success = false;
					return null;
				}
				sb.Append((char)code);
				index += 4;
				break;
			default: sb.Append(c); break;
			}
		}
		success = false;
		return null;
	}

	private static object parseNumber(string json, ref int index, ref bool success)
	{
		int start = index;
		while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
		{
			index++;
		}
		string token = json.Substring(start, index - start);
		int whole;
		if (token.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && int.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
		{
			return whole;
		}
		double number;
		if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			return number;
		}
		success = false;
		return null;
	}
}

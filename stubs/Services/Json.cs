// Stand-in for the JSON helpers the game uses (a typed JSON reader and a small array/table encoder), handing on to System.Text.Json.
using System;
using System.Collections;
using System.Text.Json;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			PropertyNameCaseInsensitive = false,
		};

		/// <summary>Reads JSON into a new T, public fields included; names are case-sensitive.</summary>
		public static T Deserialize<T>(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				return default(T);
			}
			return JsonSerializer.Deserialize<T>(json, options);
		}
	}
}

/// <summary>Encodes lists, tables, strings and numbers as JSON text.</summary>
public static class MiniJSON
{
	public static string jsonEncode(object obj)
	{
		return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType());
	}
}

public static class MiniJsonExtensions
{
	/// <summary>Reads a JSON array; null for empty or invalid text or a non-array.</summary>
	public static ArrayList arrayListFromJson(this string json)
	{
		return JsonValues.Parse(json) as ArrayList;
	}
}

/// <summary>Turns JSON text into plain values: string, int, long, double, bool, null, ArrayList, Hashtable.</summary>
internal static class JsonValues
{
	/// <summary>The decoded value, or null for empty or invalid text.</summary>
	internal static object Parse(string json)
	{
		if (string.IsNullOrWhiteSpace(json))
		{
			return null;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return FromElement(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object FromElement(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				string raw = element.GetRawText();
				bool whole = raw.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0;
				int i;
				long l;
				if (whole && element.TryGetInt32(out i))
				{
					return i;
				}
				if (whole && element.TryGetInt64(out l))
				{
					return l;
				}
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(FromElement(item));
				}
				return list;
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = FromElement(property.Value);
				}
				return table;
			default:
				return null;
		}
	}
}

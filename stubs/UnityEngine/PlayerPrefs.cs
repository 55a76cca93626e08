// Stand-in for the engine's PlayerPrefs: saved keys in a JSON file outside the repository, written on every
// Set. The file is $PLAYERPREFS_FILE, or ~/.config/unity3d/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get
			{
				return SavedFile("PLAYERPREFS_FILE", "PlayerPrefs.json");
			}
		}

		/// <summary>The file named by the variable, else ~/.config/unity3d/&lt;name&gt;, whether or not the folder exists yet.</summary>
		internal static string SavedFile(string variable, string name)
		{
			string path = Environment.GetEnvironmentVariable(variable);
			if (!string.IsNullOrEmpty(path)) return path;
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", name);
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
					{
						if (pair.Value.ValueKind == JsonValueKind.Number) values[pair.Key] = pair.Value.GetInt32();
						else values[pair.Key] = pair.Value.GetString();
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			Write(FilePath, Values);
		}

		/// <summary>Writes the values as indented JSON, making the folder when missing.</summary>
		internal static void Write(string path, object values)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}

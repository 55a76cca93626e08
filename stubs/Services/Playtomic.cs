// Stand-in for the cloud key/value server: a small store kept in a JSON file that outlives the run, $CLOUD_FILE or
// ~/.config/unity3d/Cloud.json, so installs that use one file share one cloud.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class Playtomic
{
	/// <summary>Connects to the cloud (no network is used): reads the cloud file; afterwards the cloud is loaded.</summary>
	public static void Initialize(string publicKey, string privateKey, string apiUrl)
	{
		PlaytomicCloud.store.Clear();
		if (File.Exists(PlaytomicCloud.FilePath))
		{
			foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(PlaytomicCloud.FilePath)))
			{
				PlaytomicCloud.store[pair.Key] = pair.Value.GetRawText();
			}
		}
		PlaytomicCloud.loaded = true;
		Debug.Log("[cloud] initialized for " + apiUrl);
	}
}

public static class PlaytomicCloud
{
	internal static Dictionary<string, string> store = new Dictionary<string, string>();
	internal static bool loaded;

	internal static string FilePath
	{
		get { return PlayerPrefs.SavedFile("CLOUD_FILE", "Cloud.json"); }
	}

	public static bool IsLoaded
	{
		get { return loaded; }
	}

	public static void SetInt(string key, int value)
	{
		Set(key, value);
	}

	/// <summary>The int stored under the key, or 0 when missing.</summary>
	public static int IntForKey(string key)
	{
		object value = Get(key);
		if (value is int)
		{
			return (int)value;
		}
		if (value is long || value is double)
		{
			return System.Convert.ToInt32(value);
		}
		return 0;
	}

	public static void SetObject(string key, object value)
	{
		Set(key, value);
	}

	/// <summary>A fresh copy of the stored value (arrays as ArrayList, objects as Hashtable), or null when missing.</summary>
	public static object ObjectForKey(string key)
	{
		return Get(key);
	}

	static void Set(string key, object value)
	{
		if (!loaded)
		{
			Debug.LogWarning("[cloud] not loaded, " + key + " not saved");
			return;
		}
		string text = MiniJSON.jsonEncode(value);
		store[key] = text;
		PlayerPrefs.Write(FilePath, store.ToDictionary(pair => pair.Key, pair => JsonDocument.Parse(pair.Value).RootElement));
		Debug.Log("[cloud] set " + key + " = " + text);
	}

	static object Get(string key)
	{
		if (!loaded)
		{
			Debug.LogWarning("[cloud] not loaded, " + key + " not read");
			return null;
		}
		string text;
		if (key == null || !store.TryGetValue(key, out text))
		{
			return null;
		}
		return JsonValues.Parse(text);
	}
}

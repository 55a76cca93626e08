using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game through examples/Host: a new process is a reset of every static field, and the saved data
/// lives in a temporary PlayerPrefs file.
/// </summary>
public static class Game
{
	/// <summary>A first start on a new install, with a new cloud unless the last install's is shared.</summary>
	public static void Fresh(bool sharedCloud = false)
	{
		string id = Guid.NewGuid().ToString();
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + id + ".json"));
		if (!sharedCloud) Environment.SetEnvironmentVariable("CLOUD_FILE", Path.Combine(Path.GetTempPath(), "cloud-" + id + ".json"));
		ResetProcess();
	}

	/// <summary>Quits and starts again on the same saved data.</summary>
	public static void Restart()
	{
		Host.Command("quit");
		ResetProcess();
		Start();
	}

	public static void Start()
	{
		Host.Start();
	}

	public static void Run(float seconds)
	{
		Host.Run(seconds);
	}

	public static void Click(string method)
	{
		Host.Command("click", method);
	}

	public static void Tap(string name)
	{
		Host.Command("tap", name);
	}

	public static void Escape()
	{
		Host.Command("escape");
	}

	public static void Drag(float x1, float y1, float x2, float y2)
	{
		Host.Command("drag", x1.ToString(), y1.ToString(), x2.ToString(), y2.ToString());
	}

	/// <summary>Drags the block from the middle of board cell (x, y) by (dx, dy) cells; a cell is 160 pixels.</summary>
	public static void DragCell(int x, int y, float dx, float dy)
	{
		float px = 160 * x + 80, py = 160 * y + 160;
		Drag(px, py, px + 160 * dx, py + 160 * dy);
	}

	public static MonoBehaviour CurrentScene()
	{
		return Host.CurrentScene();
	}

	public static List<MonoBehaviour> Popups()
	{
		return Host.Popups();
	}

	public static string SceneName { get { return CurrentScene().name; } }

	public static string TopPopup { get { List<MonoBehaviour> p = Popups(); return p.Count == 0 ? null : p[p.Count - 1].name; } }

	public static Data.Root Data { get { return DataContainer<Data.Root>.Data; } }

	static List<KeyValuePair<FieldInfo, object>> initial;

	/// <summary>
	/// Every static field of the game and the stand-ins back to its first value, as in a new process: the
	/// first call notes the values; later calls put them back, with new empty collections and new objects of
	/// the game's and the stand-ins' own classes.
	/// </summary>
	static void ResetProcess()
	{
		Assembly[] own = { typeof(Director).Assembly, typeof(Engine).Assembly };
		if (initial == null)
		{
			initial = new List<KeyValuePair<FieldInfo, object>>();
			List<Type> types = new List<Type> { typeof(DataContainer<Data.Root>) };
			foreach (Assembly assembly in own) types.AddRange(assembly.GetTypes());
			foreach (Type type in types)
			{
				if (type.IsGenericTypeDefinition || type.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly) initial.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> pair in initial)
		{
			object value = pair.Value;
			if (value != null && !value.GetType().IsValueType && !(value is string) && !(value is Delegate) &&
				(value is ICollection || Array.IndexOf(own, value.GetType().Assembly) >= 0))
				value = Activator.CreateInstance(value.GetType(), true);
			pair.Key.SetValue(null, value);
		}
	}
}

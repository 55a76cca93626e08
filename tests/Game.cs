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
/// Runs the game as examples/Host does: a new process is a reset of every static field, and the saved data
/// lives in a temporary PlayerPrefs file.
/// </summary>
public static class Game
{
	const float frame = 1f / 30;

	/// <summary>A first start on a new install.</summary>
	public static void Fresh()
	{
		string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
		ResetProcess();
	}

	/// <summary>Quits and starts again on the same saved data.</summary>
	public static void Restart()
	{
		Application.Quit();
		Engine.Frame(frame);
		ResetProcess();
		Start();
	}

	/// <summary>Makes the first scene's object with Director and InputManager and runs half a second.</summary>
	public static void Start()
	{
		GameObject first = new GameObject("Director");
		first.AddComponent<InputManager>();
		first.AddComponent<Director>();
		Run(0.5f);
	}

	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += frame) Engine.Frame(frame);
	}

	/// <summary>A tap on a button of the top popup, else of the current scene.</summary>
	public static void Click(string method)
	{
		List<MonoBehaviour> popups = Popups();
		(popups.Count > 0 ? popups[popups.Count - 1] : CurrentScene()).gameObject.SendMessage(method);
		Run(0.5f);
	}

	public static void Tap(string name)
	{
		GameObject.Find(name).GetComponent<tk2dUIItem>().SimulateClick();
		Run(0.5f);
	}

	public static void Escape()
	{
		Input.escapeHeld = true;
		Engine.Frame(frame);
		Input.escapeHeld = false;
		Run(0.5f);
	}

	/// <summary>Press, move in steps of at most 10 pixels, release.</summary>
	public static void Drag(float x1, float y1, float x2, float y2)
	{
		Input.mousePosition = new Vector3(x1, y1, 0);
		Input.mouseHeld = true;
		Engine.Frame(frame);
		int steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(x2 - x1), Math.Abs(y2 - y1)) / 10));
		for (int i = 1; i <= steps; i++)
		{
			Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps, 0);
			Engine.Frame(frame);
		}
		Input.mouseHeld = false;
		Engine.Frame(frame);
		Run(0.5f);
	}

	/// <summary>Drags the block from the middle of board cell (x, y) by (dx, dy) cells; a cell is 160 pixels.</summary>
	public static void DragCell(int x, int y, float dx, float dy)
	{
		float px = 160 * x + 80, py = 160 * y + 160;
		Drag(px, py, px + 160 * dx, py + 160 * dy);
	}

	public static MonoBehaviour CurrentScene()
	{
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (b is IGameScene) return b;
		}
		return null;
	}

	public static List<MonoBehaviour> Popups()
	{
		List<MonoBehaviour> popups = new List<MonoBehaviour>();
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (b is IPopupWnd) popups.Add(b);
		}
		return popups;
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

// The host: does the engine's part. It makes the first scene's object with Director and InputManager, runs
// frames, and turns the commands read from standard input into taps, drags and the Escape key.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Host
{
	const float frame = 1f / 30;

	static void Main()
	{
		Start();
		Status();

		string line;
		while (!Engine.hasQuit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				Command(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
			Status();
		}
		if (!Engine.hasQuit) Command("quit");
	}

	/// <summary>Makes the first scene's object with Director and InputManager and runs half a second.</summary>
	public static void Start()
	{
		GameObject first = new GameObject("Director");
		first.AddComponent<InputManager>();
		first.AddComponent<Director>();
		Run(0.5f);
	}

	/// <summary>Carries out one command, then lets half a second pass.</summary>
	public static void Command(params string[] words)
	{
		switch (words[0])
		{
			case "click":
				// As a tap on a button of the top popup, else of the current scene.
				MonoBehaviour target = Popups().Count > 0 ? Popups()[Popups().Count - 1] : CurrentScene();
				target.gameObject.SendMessage(words[1]);
				break;
			case "tap":
				GameObject tapped = GameObject.Find(words[1]);
				// An open popup covers the screen: only its own items can be tapped.
				if (tapped != null && Popups().Count > 0 && !tapped.transform.IsChildOf(Popups()[Popups().Count - 1].transform)) tapped = null;
				tk2dUIItem item = null;
				if (tapped == null || !tapped.transform.TryGetComponent(out item)) Console.WriteLine("nothing to tap: " + words[1]);
				else item.SimulateClick();
				break;
			case "drag":
				Drag(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]), float.Parse(words[4]));
				break;
			case "escape":
				Input.escapeHeld = true;
				Engine.Frame(frame);
				Input.escapeHeld = false;
				break;
			case "wait":
				Run(float.Parse(words[1]));
				return;
			case "show":
				foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
				{
					if (root.parent == null) Show(root, root.name);
				}
				return;
			case "offline":
				Application.internetReachability = NetworkReachability.NotReachable;
				return;
			case "online":
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				return;
			case "quit":
				Application.Quit();
				Engine.Frame(frame);
				return;
			default:
				Console.WriteLine("commands: click METHOD, tap NAME, drag X1 Y1 X2 Y2, escape, wait SECONDS, show, offline, online, quit");
				return;
		}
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
	}

	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds && !Engine.hasQuit; t += frame) Engine.Frame(frame);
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

	static void Status()
	{
		if (Engine.hasQuit)
		{
			Console.WriteLine("== quit");
			return;
		}
		MonoBehaviour scene = CurrentScene();
		List<string> names = Popups().ConvertAll(p => p.name);
		Console.WriteLine("== scene: " + (scene == null ? "none" : scene.name) + "  popups: " + (names.Count == 0 ? "none" : string.Join(", ", names)));
	}

	/// <summary>The active objects but cameras, with their sprites, texts, tappable items and boxes in screen pixels.</summary>
	static void Show(Transform t, string path)
	{
		List<string> parts = new List<string>();
		tk2dSprite sprite;
		if (t.TryGetComponent(out sprite) && sprite.spriteName != "") parts.Add("sprite " + sprite.spriteName);
		tk2dTextMesh text;
		if (t.TryGetComponent(out text) && text.text != "") parts.Add("text \"" + text.text.Replace("\n", " ") + "\"");
		TextMesh textMesh;
		if (t.TryGetComponent(out textMesh) && textMesh.text != "") parts.Add("text \"" + textMesh.text + "\"");
		tk2dUIItem item;
		if (t.TryGetComponent(out item)) parts.Add("tap");
		BoxCollider box;
		Camera cam = CameraOf(t);
		if (t.TryGetComponent(out box) && cam != null)
		{
			Vector3 low = cam.WorldToScreenPoint(t.TransformPoint(box.center - box.size * 0.5f));
			Vector3 high = cam.WorldToScreenPoint(t.TransformPoint(box.center + box.size * 0.5f));
			parts.Add(string.Format("box x {0:0}-{1:0} y {2:0}-{3:0}{4}", low.x, high.x, low.y, high.y, box.enabled ? "" : " (not pickable)"));
		}
		Camera own;
		if (!t.TryGetComponent(out own)) Console.WriteLine(path + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf) Show(child, path + "/" + child.name);
		}
	}

	/// <summary>The camera among the children of the nearest parent that has one.</summary>
	static Camera CameraOf(Transform t)
	{
		for (Transform p = t.parent; p != null; p = p.parent)
		{
			foreach (Transform child in p)
			{
				Camera cam;
				if (child.TryGetComponent(out cam)) return cam;
			}
		}
		return null;
	}
}

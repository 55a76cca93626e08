// Stand-in for the engine's player loop and its scene loading. The host program calls Engine.Frame once per
// frame: Start before a behaviour's first Update, Update, coroutines, Invoke, tweens, then the quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();

		/// <summary>Seconds of game time since the first frame.</summary>
		static float time;
		/// <summary>True once Application.Quit has taken effect: OnApplicationQuit has run and PlayerPrefs are saved.</summary>
		public static bool hasQuit;

		public static void Frame(float deltaSeconds)
		{
			time += deltaSeconds;
			foreach (MonoBehaviour b in Running())
			{
				if (!b.started && IsRunning(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in Running())
			{
				if (IsRunning(b)) Send(b, "Update");
			}
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (time >= c.resumeAt) Step(c);
			}
			foreach (KeyValuePair<float, Action> call in invokes.ToArray())
			{
				if (time < call.Key) continue;
				invokes.Remove(call);
				call.Value();
			}
			Holoville.HOTween.HOTween.Update(deltaSeconds);
			Input.EndFrame();
			if (Application.quitting && !hasQuit)
			{
				hasQuit = true;
				foreach (MonoBehaviour b in Running()) Send(b, "OnApplicationQuit");
				PlayerPrefs.Save();
			}
		}

		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		static bool IsRunning(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// With no engine scenes, a new component's null serialized fields (public or [SerializeField]) of a
		/// GameObject or Component type are filled as a loaded scene would have them: a field of one of the game's
		/// own MonoBehaviour types takes an existing one; any other gets a new blank child named after the field.
		/// A blank camera stands 100 units in front of the 2D layers, as a scene's camera does.
		/// </summary>
		internal static void FillFields(Component c)
		{
			for (Type t = c.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type type = field.FieldType;
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
					if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)) continue;
					if (field.GetValue(c) != null) continue;
					object value = null;
					if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Engine).Assembly) value = FindExisting(type);
					if (value == null)
					{
						GameObject child = new GameObject(field.Name, c.transform);
						if (type == typeof(Camera)) child.transform.localPosition = new Vector3(0, 0, -100);
						value = type == typeof(GameObject) ? (object)child : child.GetComponent(type);
					}
					field.SetValue(c, value);
				}
			}
		}

		static Component FindExisting(Type type)
		{
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c)) return c;
				}
			}
			return null;
		}

		internal static void Remove(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Transform child in go.transform) Remove(child.gameObject);
		}

		/// <summary>Awake the first time a behaviour is active, then OnEnable when it is enabled.</summary>
		internal static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnEnable");
		}

		/// <summary>The object and its children that follow it became active or inactive in the hierarchy.</summary>
		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (active) Wake(c);
				else if (c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnDisable");
			}
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
			}
		}

		/// <summary>Calls a message method (any visibility) if the component has one; an exception is passed on.</summary>
		internal static bool Send(Component c, string methodName, object value = null)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || m.GetParameters().Length > 1) continue;
					try
					{
						m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
					}
					catch (TargetInvocationException e)
					{
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
					return true;
				}
			}
			return false;
		}

		internal static bool SendToObject(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour) received |= Send(c, methodName, value);
			}
			return received;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			coroutines.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits that long.</summary>
		static void Step(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext())
			{
				coroutines.Remove(c);
				return;
			}
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = wait != null ? time + wait.seconds : time;
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
		{
			invokes.Add(new KeyValuePair<float, Action>(time + delay, () =>
			{
				if (!owner.destroyed) Send(owner, methodName);
			}));
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		internal static bool quitting;

		/// <summary>Settable for a run, so the offline paths can be tried.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Takes effect at the end of the frame: OnApplicationQuit, then PlayerPrefs are saved.</summary>
		public static void Quit()
		{
			quitting = true;
		}
	}

	public enum KeyCode
	{
		Escape,
	}

	/// <summary>The host sets the pointer and the held button and key each frame; the engine finds the edges.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled;
		public static bool mouseHeld;
		public static bool escapeHeld;
		static bool mouseBefore;
		static bool escapeBefore;

		public static bool GetMouseButtonDown(int button) { return mouseHeld && !mouseBefore; }
		public static bool GetMouseButton(int button) { return mouseHeld; }
		public static bool GetMouseButtonUp(int button) { return !mouseHeld && mouseBefore; }
		public static bool GetKeyDown(KeyCode key) { return escapeHeld && !escapeBefore; }

		internal static void EndFrame()
		{
			mouseBefore = mouseHeld;
			escapeBefore = escapeHeld;
		}
	}
}

// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with the scene rules that replace the missing engine scenes (see Engine.FillFields).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent(Type type) { this.type = type; }
	}

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		/// <summary>A copy of a GameObject with its children; its components are added anew by type.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name);
			copy.blank = source.blank;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.components.ToArray())
			{
				if (!(c is Transform)) copy.AddComponent(c.GetType());
			}
			foreach (Transform child in source.transform)
			{
				((GameObject)Instantiate(child.gameObject)).transform.parent = copy.transform;
			}
			copy.SetActive(source.activeSelf);
			return copy;
		}

		/// <summary>Destroys at once: the object leaves the scene and its behaviours get OnDisable.</summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.destroyed) return;
				if (go.activeInHierarchy) Engine.ActiveChanged(go, false);
				Engine.Remove(go);
				go.transform.parent = null;
				return;
			}
			Component c = (Component)obj;
			if (c.gameObject.activeInHierarchy && c is Behaviour && ((Behaviour)c).enabled) Engine.Send(c, "OnDisable");
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		/// <summary>The components of type T on active objects, in the order the objects were made.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c is T) found.Add((T)c);
				}
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		/// <summary>Made by the engine for the missing scene: GetComponent adds what is asked for.</summary>
		internal bool blank;
		bool active = true;
		Transform _transform;

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			Engine.objects.Add(this);
		}

		/// <summary>A blank object of the missing scene, as a child of parent.</summary>
		internal GameObject(string name, Transform parent) : this(name)
		{
			blank = true;
			_transform.parent = parent;
		}

		public Transform transform { get { return _transform; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy) Engine.ActiveChanged(this, !before);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			if (blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds the required components first, fills the serialized fields, then runs Awake and OnEnable.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.type) == null) AddComponent(required.type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.FillFields(c);
			if (activeInHierarchy) Engine.Wake(c);
			return c;
		}

		/// <summary>Calls the named method on every behaviour of this object, with value when it takes one.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!Engine.SendToObject(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>SendMessage to this object and each of its parents.</summary>
		public void SendMessageUpwards(string methodName, object value = null)
		{
			bool received = false;
			for (Transform t = _transform; t != null; t = t.parent)
			{
				received |= Engine.SendToObject(t.gameObject, methodName, value);
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Collider collider { get { return gameObject.GetComponent<Collider>(); } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		/// <summary>Finds a component without adding one, even on a blank object.</summary>
		public bool TryGetComponent<T>(out T component)
		{
			component = default(T);
			foreach (Component c in gameObject.components)
			{
				if (c is T) component = (T)(object)c;
			}
			return component != null;
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>Runs the routine up to its first yield at once; the engine resumes it on later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				bool before = gameObject.activeInHierarchy;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (_parent != null) _parent.children.Add(this);
				if (before != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !before);
			}
		}

		/// <summary>The named child ("a/b" walks down); with no scene file, a missing child is made blank.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform child = t.children.Find(c => c.name == part);
				t = child != null ? child : new GameObject(part, t).transform;
			}
			return t;
		}

		public bool IsChildOf(Transform ancestor)
		{
			for (Transform t = this; t != null; t = t._parent)
			{
				if (t == ancestor) return true;
			}
			return false;
		}

		/// <summary>Local to world space through the parents' positions and scales (rotations are not applied).</summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + Vector3.Scale(localScale, point);
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal float resumeAt;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}

// Stand-in for the Unity engine's object model: objects, components, activation, messages and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		internal static readonly List<Object> DestroyQueue = new List<Object>();

		public static void Destroy(Object obj)
		{
			DestroyQueue.Add(obj);
		}

		/// <summary>
		/// This does nothing here, whereas Unity keeps such an object alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
		}

		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = original.Clone(map);
			foreach (object copy in map.Values)
			{
				if (copy is Component && !(copy is Transform))
				{
					foreach (FieldInfo field in Frames.Fields(copy.GetType()))
					{
						object value = field.GetValue(copy);
						if (value != null && map.ContainsKey(value))
						{
							field.SetValue(copy, map[value]);
						}
						else if (value is IList)
						{
							// Lists and arrays are copied too, their items re-pointed like the fields.
							IList list = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
							for (int i = 0; i < list.Count; i++)
							{
								if (list[i] != null && map.ContainsKey(list[i]))
								{
									list[i] = map[list[i]];
								}
							}
							field.SetValue(copy, list);
						}
					}
				}
			}
			clone.SetActive(false);
			clone.transform.parent = parent;
			clone.SetActive(original.activeSelf);
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> Components = new List<Component>();
		private bool _active = true;

		public Transform transform { get; private set; }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			Components.Add(transform);
			All.Add(this);
		}

		public void SetActive(bool value)
		{
			if (_active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			_active = value;
			if (was != activeInHierarchy)
			{
				Frames.Walk(this, activeInHierarchy);
			}
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in Components)
			{
				if (c is T)
				{
					return c as T;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			Components.Add(c);
			if (activeInHierarchy)
			{
				Frames.Wake(c);
			}
			return c;
		}

		/// <summary>
		/// The object whose name or path ends with path: an active one first, else an inactive one.
		/// </summary>
		public static GameObject Find(string path)
		{
			List<GameObject> found = All.FindAll(go => ("/" + go.Path()).EndsWith("/" + path));
			// This stub falls back to an inactive object, whereas Unity's GameObject.Find returns
			// active objects only and gives null when there is none.
			return found.Find(go => go.activeInHierarchy) ?? (found.Count > 0 ? found[0] : null);
		}

		private string Path()
		{
			return transform.parent == null ? name : transform.parent.gameObject.Path() + "/" + name;
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in Components.ToArray())
			{
				MethodInfo m = Frames.Method(c.GetType(), methodName);
				// A message that no component answers is passed over silently here, whereas
				// Unity's SendMessage logs an error for it by default.
				if (m != null)
				{
					m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
				}
			}
		}

		internal GameObject Clone(Dictionary<object, object> map)
		{
			GameObject go = new GameObject(name);
			go._active = _active;
			map[this] = go;
			map[transform] = go.transform;
			go.transform.localPosition = transform.localPosition;
			go.transform.localScale = transform.localScale;
			go.transform.localEulerAngles = transform.localEulerAngles;
			foreach (Component c in Components)
			{
				if (!(c is Transform))
				{
					Component copy = c.Copy();
					map[c] = copy;
					copy.gameObject = go;
					go.Components.Add(copy);
				}
			}
			foreach (Transform child in transform.Children.ToArray())
			{
				child.gameObject.Clone(map).transform.parent = go.transform;
			}
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		internal bool Awoken;
		internal bool Enabled;
		internal bool Started;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Copy()
		{
			// Private and public fields alike are copied as they stand here, whereas Unity's
			// Instantiate copies only serialized fields and leaves the others at their initial
			// values.
			Component copy = (Component)MemberwiseClone();
			copy.Awoken = copy.Enabled = copy.Started = false;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (Awoken && gameObject.activeInHierarchy && value != Enabled)
				{
					Frames.Toggle(this, value);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Frames.Invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () => Frames.Method(GetType(), methodName).Invoke(this, null)));
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { Owner = this, Routine = routine };
			Frames.Coroutines.Add(c);
			c.Step();
			return c;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal float Until;

		// Runs the routine to its next yield, or removes it once it has ended.
		internal void Step()
		{
			// A yielded WWW blocks the whole frame loop here until its request ends, whereas Unity
			// resumes the coroutine on a later frame without blocking.
			if (Routine.Current is WWW)
			{
				((WWW)Routine.Current).Wait();
			}
			if (!Routine.MoveNext())
			{
				Frames.Coroutines.Remove(this);
				return;
			}
			WaitForSeconds wait = Routine.Current as WaitForSeconds;
			// Any other yielded value, a started Coroutine among them, resumes on the next frame
			// here, whereas Unity waits for a yielded coroutine to finish.
			Until = wait == null ? 0 : Time.time + wait.Seconds;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> Children = new List<Transform>();
		private Transform _parent;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				bool was = gameObject.activeInHierarchy;
				if (_parent != null)
				{
					_parent.Children.Remove(this);
				}
				// Local position and scale stay as they are, so the world position moves with the
				// new parent, whereas Unity's parent setter keeps the world position.
				_parent = value;
				if (value != null)
				{
					value.Children.Add(this);
				}
				if (was != gameObject.activeInHierarchy)
				{
					Frames.Walk(gameObject, !was);
				}
			}
		}

		public int childCount { get { return Children.Count; } }

		public Transform GetChild(int index)
		{
			return Children[index];
		}

		// World position and scale: each parent's scale applies to its children's local positions.
		internal Vector3 Scale()
		{
			Vector3 s = parent == null ? new Vector3(1, 1, 1) : parent.Scale();
			return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
		}

		public Vector3 position
		{
			get
			{
				if (parent == null)
				{
					return localPosition;
				}
				// Rotation is left out, so a rotated parent does not turn its children's positions
				// as it does in Unity.
				Vector3 s = parent.Scale();
				Vector3 p = parent.position;
				return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
			}
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }

		/// <summary>
		/// The host's entry: runs frames of 1/30 s until the given time has passed, at least one.
		/// </summary>
		public static void Run(float seconds)
		{
			float end = time + seconds;
			do
			{
				deltaTime = 1f / 30f;
				time += deltaTime;
				Frames.Frame();
			}
			while (time < end - 0.0001f);
		}
	}

	internal static class Frames
	{
		internal static readonly List<KeyValuePair<float, Action>> Invokes = new List<KeyValuePair<float, Action>>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (!_methods.ContainsKey(key))
			{
				MethodInfo found = null;
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
						{
							found = m;
						}
					}
				}
				_methods[key] = found;
			}
			return _methods[key];
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return f;
				}
			}
		}

		private static void Call(Component c, string message)
		{
			MethodInfo m = Method(c.GetType(), message);
			if (m != null && m.GetParameters().Length == 0)
			{
				m.Invoke(c, null);
			}
		}

		private static void AwakeOnce(Component c)
		{
			if (!c.Awoken)
			{
				c.Awoken = true;
				Call(c, "Awake");
			}
		}

		// Awake once, then OnEnable for an enabled behaviour.
		internal static void Wake(Component c)
		{
			AwakeOnce(c);
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.Enabled && c.gameObject.activeInHierarchy)
			{
				Toggle(b, true);
			}
		}

		internal static void Toggle(Component c, bool on)
		{
			c.Enabled = on;
			Call(c, on ? "OnEnable" : "OnDisable");
		}

		// Sends the activation or deactivation messages through a hierarchy whose state changed: on
		// activation every Awake due in it runs before the first OnEnable.
		internal static void Walk(GameObject go, bool on)
		{
			if (on)
			{
				Awaken(go);
			}
			foreach (Component c in go.Components.ToArray())
			{
				if (go.activeInHierarchy != on)
				{
					return;
				}
				if (on)
				{
					Wake(c);
				}
				else if (c.Enabled)
				{
					Toggle(c, false);
				}
			}
			foreach (Transform child in go.transform.Children.ToArray())
			{
				if (child.gameObject.activeSelf && go.activeInHierarchy == on)
				{
					Walk(child.gameObject, on);
				}
			}
		}

		private static void Awaken(GameObject go)
		{
			foreach (Component c in go.Components.ToArray())
			{
				AwakeOnce(c);
			}
			foreach (Transform child in go.transform.Children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					Awaken(child.gameObject);
				}
			}
		}

		internal static void Frame()
		{
			foreach (GameObject go in GameObject.All.ToArray())
			{
				foreach (Component c in go.Components.ToArray())
				{
					if (c.Enabled && go.activeInHierarchy)
					{
						if (!c.Started)
						{
							c.Started = true;
							Call(c, "Start");
						}
						if (c.Enabled)
						{
							Call(c, "Update");
						}
					}
				}
			}
			foreach (KeyValuePair<float, Action> invoke in Invokes.ToArray())
			{
				if (invoke.Key <= Time.time)
				{
					Invokes.Remove(invoke);
					invoke.Value();
				}
			}
			foreach (Coroutine c in Coroutines.ToArray())
			{
				if (!c.Owner.gameObject.activeInHierarchy)
				{
					Coroutines.Remove(c);
				}
				else if (c.Until <= Time.time)
				{
					c.Step();
				}
			}
			foreach (Object obj in Object.DestroyQueue.ToArray())
			{
				GameObject go = (GameObject)obj;
				go.SetActive(false);
				go.transform.parent = null;
				Remove(go);
			}
			Object.DestroyQueue.Clear();
		}

		private static void Remove(GameObject go)
		{
			GameObject.All.Remove(go);
			foreach (Transform child in go.transform.Children)
			{
				Remove(child.gameObject);
			}
			foreach (Component c in go.Components)
			{
				// OnDestroy goes to every component here, awoken or not, whereas Unity calls it
				// only for objects that have been active.
				Call(c, "OnDestroy");
			}
		}
	}
}

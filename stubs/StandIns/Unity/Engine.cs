// Stand-in for the Unity engine (UnityEngine): the object tree, components, the MonoBehaviour
// lifecycle and a fixed-step frame loop. Not Unity: a plain host that lets the game's code run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// The copy keeps the source's name, where Unity adds (Clone) to the name of an
		/// instantiated object.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Engine.Copy(source, out Dictionary<Object, Object> map);
			return (T)map[original];
		}

		public override string ToString() { return name; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name = "GameObject", bool active = true)
		{
			this.name = name;
			activeSelf = active;
			// Every object gets a RectTransform here, while in Unity only UI objects have one and
			// the others have a plain Transform.
			transform = new RectTransform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			if (!Engine.loading && activeInHierarchy) Engine.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		/// <summary>
		/// Inactive children and their components are included here, while Unity's overload without
		/// an argument leaves inactive objects out.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			return Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList())
				foreach (GameObject g in child.gameObject.Tree()) yield return g;
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf) return;
			List<GameObject> before = Tree().Where(g => g.activeInHierarchy).ToList();
			activeSelf = value;
			List<GameObject> after = Tree().Where(g => g.activeInHierarchy).ToList();
			if (Engine.loading) return;
			foreach (GameObject g in before.Except(after))
				foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.enabled).ToList()) Engine.Send(b, "OnDisable");
			Engine.Wake(after.Except(before));
		}

		/// <summary>
		/// A method that no component has is skipped silently here, while Unity's SendMessage
		/// without options logs an error when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (Component c in components.ToList()) Engine.Send(c, methodName);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			// A tag that no object carries gives null here, while Unity throws when the tag is not
			// defined in the project.
			return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		/// <summary>
		/// Copies every field, private unserialized ones included, while Unity's Instantiate copies
		/// only serialized data and leaves other fields at their initial values.
		/// </summary>
		internal Component Clone() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.Schedule(this, methodName, time, () => Engine.Send(this, methodName));
		}

		public void CancelInvoke(string methodName)
		{
			Engine.timers.RemoveAll(t => t.owner == this && t.name == methodName);
		}

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
	}

	/// <summary>The host's side of the engine: scenes, the frame loop and the game-loop queue.</summary>
	public static class Engine
	{
		internal class Timer { public Component owner; public string name; public float time; public Action action; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Timer> timers = new List<Timer>();
		internal static bool loading;
		private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static int pendingScene = -1;
		public static int loadedScene { get; private set; }
		public static int errors;

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		public static IEnumerable<GameObject> Objects { get { return objects; } }

		/// <summary>Loads a scene now: the old objects go (OnDestroy on those that woke), the builder makes the new ones, then they wake.</summary>
		public static void LoadScene(int index)
		{
			foreach (Component c in objects.SelectMany(g => g.components).Where(c => c.awoken).ToList()) Send(c, "OnDestroy");
			foreach (GameObject g in objects) g.destroyed = true;
			objects = new List<GameObject>();
			timers.Clear();
			loadedScene = index;
			loading = true;
			try { scenes[index](); }
			finally { loading = false; }
			Wake(objects);
		}

		internal static void RequestScene(int index) { pendingScene = index; }

		/// <summary>Queues an action for the game loop's next frame (from any thread).</summary>
		public static void Post(Action action) { posted.Enqueue(action); }

		internal static void Schedule(Component owner, string name, float delay, Action action)
		{
			timers.Add(new Timer { owner = owner, name = name, time = Time.time + delay, action = action });
		}

		/// <summary>Runs one fixed-step frame.</summary>
		public static void Frame()
		{
			foreach (MonoBehaviour b in Running()) if (!b.started && Runs(b)) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in Running()) if (Runs(b)) Send(b, "FixedUpdate");
			Physics2D.Step();
			foreach (MonoBehaviour b in Running()) if (Runs(b) && b.started) Send(b, "Update");
			Time.time += Time.deltaTime;
			foreach (Timer t in timers.Where(t => t.time <= Time.time).ToList())
			{
				timers.Remove(t);
				if (!t.owner.gameObject.destroyed) Guard(t.action);
			}
			int count = posted.Count;
			for (int i = 0; i < count && posted.TryDequeue(out Action a); i++) Guard(a);
			Input.EndFrame();
			if (pendingScene >= 0)
			{
				int index = pendingScene;
				pendingScene = -1;
				LoadScene(index);
			}
		}

		private static List<MonoBehaviour> Running() { return Active<MonoBehaviour>(); }

		/// <summary>The components of that type on the active objects.</summary>
		internal static List<T> Active<T>()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
		}

		/// <summary>Wakes the components of the objects that are active: Awake once, then OnEnable.</summary>
		internal static void Wake(IEnumerable<GameObject> woken)
		{
			foreach (GameObject g in woken.ToList())
				if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) Activate(c);
		}

		private static bool Runs(MonoBehaviour b) { return b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Activate(Component c)
		{
			if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
			if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
		}

		internal static void Send(Component c, string methodName, params object[] args)
		{
			Type type = c.GetType();
			if (!methods.TryGetValue((type, methodName), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == methodName);
				methods[(type, methodName)] = m;
			}
			if (m == null) return;
			object[] parameters = m.GetParameters().Length == args.Length ? args : new object[m.GetParameters().Length];
			Guard(() => m.Invoke(c, parameters));
		}

		private static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				errors++;
				Debug.Log("Exception: " + inner);
			}
		}

		/// <summary>Copies an object with its children and components; references inside the copy point to the copy.</summary>
		internal static GameObject Copy(GameObject source, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy = CopyTree(source, null, map);
			loading = wasLoading;
			foreach (Object clone in map.Values.ToList())
				for (Type t = clone.GetType(); t != typeof(Component) && t != typeof(GameObject) && t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = f.GetValue(clone);
						// Only single references and arrays are remapped, so a List field in the
						// copy still shares the original list and its references, while Unity
						// copies serialized lists and points them at the clones.
						if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(clone, mapped);
						else if (value is Events.UnityEvent unityEvent) f.SetValue(clone, unityEvent.Remap(map));
						else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
						{
							Array remapped = (Array)array.Clone();
							for (int i = 0; i < remapped.Length; i++)
								if (remapped.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) remapped.SetValue(me, i);
							f.SetValue(clone, remapped);
						}
					}
			if (!loading) Wake(copy.Tree());
			return copy;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.activeSelf) { tag = source.tag };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.rotation = source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component clone = c.Clone();
				clone.awoken = false;
				if (clone is MonoBehaviour mb) mb.started = false;
				copy.Attach(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}
	}
}

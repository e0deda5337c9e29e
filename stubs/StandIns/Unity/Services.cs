// Stand-in for Unity's services and plain components: time, input set by the host, camera,
// PlayerPrefs in memory, logging, scene loading, Animator with host-attached animation events,
// and data holders for renderers, particles, audio, sprites and materials.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public static class Time
	{
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public enum KeyCode { Space, S }

	public static class Input
	{
		private static bool mouseDown, mouseUp;
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		/// <summary>Host: press (or hold) the touch at a screen point, or release it.</summary>
		public static void SetTouch(bool down, Vector3 screenPoint)
		{
			if (mouseDown && !down) mouseUp = true;
			mouseDown = down;
			mousePosition = screenPoint;
		}

		/// <summary>Host: a key pressed down in this frame.</summary>
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		/// <summary>
		/// The button index is ignored, so every index reports the one touch the host set, where
		/// Unity reads that mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) { return mouseDown; }
		public static bool GetMouseButtonUp(int button) { return mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void EndFrame() { mouseUp = false; keysDown.Clear(); }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 200;
		public static Camera main { get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); } }

		/// <summary>Screen points are offsets from the camera's position.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + position; }
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		/// <summary>
		/// A key stored with SetString makes this throw an invalid cast, whereas Unity's
		/// PlayerPrefs returns the default for a key of another type.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
	}

	public static class Debug
	{
		public static event Action<string> Logged;
		public static void Log(object message)
		{
			Console.WriteLine(message);
			Logged?.Invoke(Convert.ToString(message));
		}
	}

	public static class Resources
	{
		/// <summary>No resources ship with the stand-in: every load finds nothing.</summary>
		public static T Load<T>(string path) where T : Object { return null; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Gives the machine name, not Unity's per-device identifier.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	public enum RuntimePlatform { LinuxPlayer }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer, whatever the host runs on, unlike Unity, which reports the actual
		/// player platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int loadedLevel { get { return Engine.loadedScene; } }
		public static void LoadLevel(int index) { Engine.RequestScene(index); }
	}

	public class Sprite : Object { }
	public class Texture2D : Object { }
	public class RuntimeAnimatorController : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		public Material material;
		/// <summary>
		/// Fixed 24 by 40 bounds at the origin that never follow the transform or the sprite,
		/// whereas Unity computes a renderer's bounds in world space.
		/// </summary>
		public Bounds bounds = new Bounds(Vector3.zero, new Vector3(24, 40, 0));
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public bool loop;
		public float pitch = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	/// <summary>Stores triggers and bools; the scene attaches animation events that run after a trigger,
	/// or after the object is enabled where the trigger is null (the default animation).</summary>
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private List<(string trigger, float delay, Action<GameObject> action)> events = new List<(string, float, Action<GameObject>)>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public List<string> triggers = new List<string>();

		public void AddEvent(string trigger, float delay, Action<GameObject> action) { events.Add((trigger, delay, action)); }

		public void SetTrigger(string name)
		{
			triggers.Add(name);
			Play(name);
		}

		void OnEnable() { Play(null); }

		private void Play(string trigger)
		{
			foreach (var e in events.Where(e => e.trigger == trigger)) Engine.Schedule(this, trigger, e.delay, () => e.action(gameObject));
		}

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
	}
}

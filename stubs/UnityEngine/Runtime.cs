// Stand-in for the Unity engine (UnityEngine): time, input, saved preferences, screen, application, and the
// frame loop. The class Engine is the stand-in's own host-facing part: the host names a scene builder and a
// preferences file, feeds input and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale = 1;
	}

	public class WaitForSeconds
	{
		public readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum KeyCode { A, D, L, O, U, W }

	public struct Touch
	{
		public Vector2 position;
	}

	/// <summary>The host sets what is held this frame; GetKeyDown and GetKeyUp see only the frame of the change.</summary>
	public static class Input
	{
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static bool mouseHeld;
		public static Vector3 mousePosition;
		public static readonly List<Touch> touches = new List<Touch>();
		static HashSet<KeyCode> before = new HashSet<KeyCode>();
		static bool mouseBefore;

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
		/// <summary>
		/// Only button 0 can be held here, whereas Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseBefore;
		internal static bool MouseDown => mouseHeld && !mouseBefore;
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];

		internal static void EndFrame()
		{
			before = new HashSet<KeyCode>(held);
			mouseBefore = mouseHeld;
		}
	}

	/// <summary>Kept in memory and, once the host opens a file, in that file.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;
		public static IReadOnlyDictionary<string, string> All => values;

		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (path != null && File.Exists(path))
				foreach (string[] pair in File.ReadAllLines(path).Select(line => line.Split('\t'))) values[pair[0]] = pair[1];
		}

		public static int GetInt(string key) => (int)GetFloat(key);
		public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

		public static void DeleteAll()
		{
			values.Clear();
			Save();
		}

		static void Set(string key, string value)
		{
			values[key] = value;
			Save();
		}

		static void Save()
		{
			if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
		public static Resolution currentResolution = new Resolution { width = 800, height = 600 };

		/// <summary>
		/// Width and height change at once and fullscreen is ignored, whereas Unity applies a new
		/// resolution at the end of the frame.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate;
		public static void LoadLevel(string name) => Engine.pendingLevel = name;
	}

	public static class Debug
	{
		/// <summary>
		/// Draws nothing here, whereas Unity shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	/// <summary>The stand-in's own host-facing part: scenes, the frame loop, coroutines and destruction.</summary>
	public static class Engine
	{
		public const float FixedStep = 1f / 60f;
		/// <summary>Builds the named scene: creates its objects, in code. Prefabs are made with Prefab.</summary>
		public static Action<string> Builder;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static string pendingLevel;
		static bool loading;
		static int frame;
		static GameObject pressed;

		internal class Coroutine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator routine;
			public float wakeAt;
			public int frame;
		}

		internal static List<GameObject> Active() => objects.FindAll(g => !g.destroyed && g.activeInHierarchy);

		/// <summary>Takes an object out of the running scene and keeps it inactive, to be instantiated; its children keep their own active state.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.activeSelf = false;
			objects.Remove(go);
			foreach (Transform child in go.transform.children)
			{
				bool active = child.gameObject.activeSelf;
				Prefab(child.gameObject).activeSelf = active;
			}
			return go;
		}

		/// <summary>Replaces the scene (objects kept by DontDestroyOnLoad stay) with the one the builder makes.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				Transform root = go.transform;
				while (root.parent != null) root = root.parent;
				if (!root.gameObject.keep) Kill(go);
			}
			doomed.Clear();
			Physics.Reset();
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0;
			loading = true;
			Builder(name);
			loading = false;
			foreach (GameObject go in objects.ToArray()) Awaken(go);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		static void Step()
		{
			frame++;
			Time.deltaTime = FixedStep * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			foreach (Behaviour b in Behaviours())
			{
				if (!b.started)
				{
					b.started = true;
					Send(b, "Start", null);
				}
			}
			// FixedUpdate runs exactly once per frame here, and Update sees the same fixed
			// deltaTime. Unity may run FixedUpdate zero or several times in a frame and gives
			// Update the frame's real time.
			foreach (Behaviour b in Behaviours()) Send(b, "FixedUpdate", null);
			Physics.Step(Time.deltaTime);
			if (Input.MouseDown && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
			{
				pressed = hit.collider.gameObject;
				SendAll(pressed, "OnMouseDown", null);
			}
			if (Input.GetMouseButtonUp(0) && pressed)
			{
				SendAll(pressed, "OnMouseUp", null);
				pressed = null;
			}
			foreach (Behaviour b in Behaviours()) if (b.started) Send(b, "Update", null);
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!coroutines.Contains(co)) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
				else if (frame > co.frame && Time.time + 1e-4f >= co.wakeAt) Advance(co);
			}
			foreach (var d in doomed.ToArray())
			{
				if (d.at > Time.time + 1e-4f) continue;
				doomed.Remove(d);
				Kill(d.obj);
			}
			Input.EndFrame();
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				LoadScene(name);
			}
		}

		static List<Behaviour> Behaviours() => Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled).ToList();

		internal static void Destroy(Object obj, float t)
		{
			if (obj) doomed.Add((obj, Time.time + t));
		}

		/// <summary>
		/// No OnDisable or OnDestroy message is sent here, unlike Unity.
		/// </summary>
		static void Kill(Object obj)
		{
			if (obj is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			var go = (GameObject)obj;
			foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
			foreach (Component comp in go.components) comp.destroyed = true;
			go.destroyed = true;
			go.transform.parent = null;
			objects.Remove(go);
		}

		internal static void Awaken(GameObject go)
		{
			// Only Awake is sent here, whereas Unity would also send OnEnable to enabled
			// behaviours.
			if (loading || !go.activeInHierarchy) return;
			if (!go.awoken)
			{
				go.awoken = true;
				foreach (Component c in go.components.ToArray()) Send(c, "Awake", null);
			}
			foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject);
		}

		internal static void SendAll(GameObject go, string message, object arg)
		{
			foreach (Component c in go.components.ToArray()) Send(c, message, arg);
		}

		internal static void Send(Component c, string message, object arg)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!methods.TryGetValue((c.GetType(), message), out MethodInfo m))
				methods[(c.GetType(), message)] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try
			{
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(c.GetType().Name + "." + message + ": " + e.InnerException);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, name = name, routine = routine };
			coroutines.Add(co);
			Advance(co);
		}

		static void Advance(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					coroutines.Remove(co);
					return;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(co.owner.GetType().Name + " coroutine: " + e);
				coroutines.Remove(co);
				return;
			}
			co.frame = frame;
			// Any yield other than WaitForSeconds, a yielded IEnumerator included, resumes on the
			// next frame here, whereas Unity waits for a nested coroutine to finish.
			co.wakeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}
	}
}

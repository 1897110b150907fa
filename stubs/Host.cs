// Stand-in for the Unity player's side: Host is the small API through which a host program (the example,
// the tests) builds prefabs and levels, steps the frame loop, gives input and GUI answers and sets the
// player's flags. Time, Input, Application, Screen, PlayerPrefs, Debug and the other static services
// of the engine read their state from here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		public static float frameTime = 0.02f;
		public static TextWriter log = Console.Out;
		public static readonly List<string> errors = new List<string>();

		// An empty world: no objects or levels, time at zero, no prefs, input or GUI answers, default flags.
		public static void Reset()
		{
			World.Reset();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			PlayerPrefs.prefs.Clear();
			Random.Reset();
			Physics.Reset();
			iTween.ResetDefaults();
			SolmerenPage.Reset();
			errors.Clear();
			Application.loadedLevelName = string.Empty;
			Application.loadedLevel = 0;
			Platform(RuntimePlatform.WindowsPlayer);
			Application.isEditor = false;
			Application.isPlaying = true;
			Screen.width = 1024;
			Screen.height = 768;
			Screen.fullScreen = false;
			Screen.resolutions = new[] { new Resolution { width = 1920, height = 1080 } };
		}

		// A GameObject outside the scene: it gets no messages and is not found, its clones are live.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			go.lastActive = false;
			return go;
		}

		// Registers the builder of a level; levels are numbered in the order they are registered.
		public static void Level(string name, Action build)
		{
			if (!World.levelNames.Contains(name)) World.levelNames.Add(name);
			World.levels[name] = build;
		}

		// Loads a level now, as if it had been loaded at the end of the last frame.
		public static void Load(string name)
		{
			World.pendingLevel = name;
			World.EndOfFrame();
		}

		public static void Load(string name, Action build)
		{
			Level(name, build);
			Load(name);
		}

		public static void Step(float seconds)
		{
			int frames = (int)Math.Round(seconds / frameTime);
			for (int i = 0; i < frames; i++) World.Frame(frameTime);
		}

		public static void Key(KeyCode key, bool held) { Input.Set(key, held); }
		public static void Press(KeyCode key) { Input.pressed.Add(key); }
		public static void Axis(string name, float value) { Input.axes[name] = value; }
		public static void Button(string name, bool held) { Input.buttons[name] = held; }
		public static void Mouse(Vector3 position) { Input.mousePosition = position; }
		public static void MouseButton(int button, bool held) { Input.mouseHeld[button] = held; }

		// What the GUI showed in the last frame: the texts of its labels, boxes, buttons and fields.
		public static List<string> Shown { get { return GUI.shown; } }
		public static void Click(string buttonText) { GUI.clicks.Add(buttonText); }
		public static void Hold(string buttonText, bool held) { if (held) GUI.held.Add(buttonText); else GUI.held.Remove(buttonText); }
		public static void Type(string controlName, string text) { GUI.typed[controlName] = text; }
		public static void Focus(string controlName) { GUI.focused = controlName; }
		public static void Select(string option, int grid) { GUI.picks.Add(new KeyValuePair<string, int>(option, grid)); }
		public static void Slide(int slider, float value) { GUI.slides[slider] = value; }

		public static void Platform(RuntimePlatform platform)
		{
			Application.platform = platform;
			Application.isWebPlayer = platform == RuntimePlatform.WindowsWebPlayer || platform == RuntimePlatform.OSXWebPlayer;
		}

		public static void Editor(bool isEditor, bool isPlaying)
		{
			Application.isEditor = isEditor;
			Application.isPlaying = isPlaying;
		}

		public static void ScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void LoadPrefs(string path)
		{
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length < 3) continue;
				string value = string.Join("\t", parts.Skip(2));
				PlayerPrefs.prefs[parts[0]] = parts[1] == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
					: parts[1] == "float" ? (object)float.Parse(value, CultureInfo.InvariantCulture) : value;
			}
		}

		public static void SavePrefs(string path)
		{
			File.WriteAllLines(path, PlayerPrefs.prefs.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string")
				+ "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}
	}

	public static class Time
	{
		static float frameDelta, accumulator;
		internal static bool inFixedStep;

		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		/// <summary>
		/// Stays at the frame's time even inside FixedUpdate, where Unity's Time.time gives the
		/// fixed step's time instead.
		/// </summary>
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }

		// Inside FixedUpdate the frame's time step is the fixed one, as in Unity.
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		internal static void Reset()
		{
			frameDelta = accumulator = time = timeSinceLevelLoad = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}

		internal static void Advance(float frameTime)
		{
			frameDelta = frameTime * timeScale;
			time += frameDelta;
			timeSinceLevelLoad += frameDelta;
			accumulator += frameDelta;
		}

		internal static bool fixedPending()
		{
			if (accumulator < fixedDeltaTime - 1e-5f) return false;
			accumulator -= fixedDeltaTime;
			return true;
		}
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> current = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		internal static bool[] mouseHeld = new bool[3];
		static bool[] mouseNow = new bool[3], mouseBefore = new bool[3];

		public static Vector3 mousePosition { get; internal set; }

		internal static void Set(KeyCode key, bool isHeld)
		{
			if (isHeld) held.Add(key);
			else held.Remove(key);
		}

		internal static void Reset()
		{
			held.Clear();
			current.Clear();
			down.Clear();
			pressed.Clear();
			axes.Clear();
			buttons.Clear();
			mouseHeld = new bool[3];
			mouseNow = new bool[3];
			mouseBefore = new bool[3];
			mousePosition = Vector3.zero;
		}

		// A key goes down in the first frame it is held; a pressed key is held for one frame.
		internal static void BeginFrame()
		{
			HashSet<KeyCode> now = new HashSet<KeyCode>(held.Concat(pressed));
			down = new HashSet<KeyCode>(now.Except(current));
			current = now;
			pressed.Clear();
			mouseBefore = mouseNow;
			mouseNow = (bool[])mouseHeld.Clone();
		}

		public static bool GetKey(KeyCode key) { return current.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetButton(string buttonName)
		{
			bool value;
			return buttons.TryGetValue(buttonName, out value) && value;
		}

		public static bool GetMouseButton(int button) { return mouseNow[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseNow[button] && !mouseBefore[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouseNow[button] && mouseBefore[button]; }
		public static bool anyKeyDown { get { return down.Count > 0 || Enumerable.Range(0, 3).Any(GetMouseButtonDown); } }
	}

	public static class Application
	{
		public static bool isEditor { get; internal set; }
		public static bool isPlaying { get; internal set; }
		public static bool isWebPlayer { get; internal set; }
		public static RuntimePlatform platform { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Internal here, so scripts cannot read it, while Unity's Application.loadedLevel is
		/// public.
		/// </summary>
		internal static int loadedLevel { get; set; }
		public static bool isLoadingLevel { get { return World.pendingLevel != null; } }

		// The level switches at the end of the frame.
		public static void LoadLevel(string name) { World.pendingLevel = name; }

		public static void LoadLevel(int index)
		{
			if (index >= 0 && index < World.levelNames.Count) World.pendingLevel = World.levelNames[index];
			else Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
		}

		/// <summary>
		/// Always 1, as if every level were fully streamed in, while Unity's web player gives less
		/// than 1 while a level is still downloading.
		/// </summary>
		public static float GetStreamProgressForLevel(string levelName) { return 1f; }

		// In the web player the page's script answers; elsewhere the call goes nowhere.
		public static void ExternalCall(string functionName, params object[] args)
		{
			if (isWebPlayer) SolmerenPage.Call(functionName, args);
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static bool fullScreen { get; set; }
		public static Resolution[] resolutions { get; internal set; }

		/// <summary>
		/// Width, height and the full-screen flag change at once, while Unity applies a resolution
		/// change only when the current frame has finished.
		/// </summary>
		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Prefs live only in this dictionary, are cleared by Host.Reset and reach a file only
		/// through Host.SavePrefs, while Unity keeps player prefs on disk between runs.
		/// </summary>
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			if (Host.log != null) Host.log.WriteLine(kind + message);
		}

		public static void Log(object message) { Write(string.Empty, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }

		/// <summary>
		/// Besides writing the message, it adds the message to Host.errors, which Unity's LogError
		/// has no counterpart for.
		/// </summary>
		public static void LogError(object message)
		{
			Host.errors.Add(Convert.ToString(message));
			Write("Error: ", message);
		}

		/// <summary>
		/// Both overloads draw nothing, while Unity draws the line in the editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;
		public static Material skybox;
	}

	// Nothing is drawn: the scripts' OnDrawGizmos only run in the editor.
	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public sealed class WWWForm
	{
		public readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}
}

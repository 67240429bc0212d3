// Engine stand-in: Time, Input, Screen, Application, PlayerPrefs (in memory), Debug, Resources,
// WWW (local files, read at once) and SceneManager, as the game's scripts call them. The class
// Host at the end is the stand-in's host side, not engine API: it steps frames, feeds input and
// registers prefabs for a test, the start example or a run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only these four keys exist in this stub, while Unity's KeyCode has many more and uses the
    /// same numbers for these four.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

    public static class Input
    {
        static Touch[] nextTouches = new Touch[0];
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static bool nextDown, nextUp, down, up, held;
        static Vector3 nextMouse;

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always give false, unlike Unity, which
        /// reports them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }

        internal static void Feed(Touch[] t) { nextTouches = t; }
        internal static void FeedKey(KeyCode k) { nextKeys.Add(k); }
        internal static void FeedMouse(Vector2 position, bool press, bool release) { nextMouse = position; nextDown |= press; nextUp |= release; }

        internal static void BeginFrame()
        {
            touches = nextTouches; nextTouches = new Touch[0];
            keys.Clear(); keys.UnionWith(nextKeys); nextKeys.Clear();
            down = nextDown; up = nextUp; nextDown = nextUp = false;
            if (down) held = true;
            if (up) held = false;
            mousePosition = nextMouse;
        }
        internal static void EndFrame() { touches = new Touch[0]; keys.Clear(); down = up = false; }
        internal static void Reset() { nextTouches = new Touch[0]; nextKeys.Clear(); EndFrame(); nextDown = nextUp = held = false; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// The new size applies at once here, while Unity applies a resolution change when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Hindi = 43, Unknown = 42
    }

    public static class Application
    {
        // The game's own device: the scripts read their files through WWW and copy the databases.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(Host.persistentDataPath); return Host.persistentDataPath; } }
        /// <summary>
        /// This stub gives a fixed string, while Unity returns the version set in the player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate;
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && c.Parent != c && !Equals(c.Parent, CultureInfo.InvariantCulture)) c = c.Parent;
                return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
        /// <summary>
        /// The URL is only recorded for the host to read, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
        /// <summary>
        /// Only a flag is set here and frames go on, while Unity closes the player.
        /// </summary>
        public static void Quit() { Host.HasQuit = true; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and are lost when the process ends, while Unity keeps them on
        /// the device between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T fallback) { return values.TryGetValue(key, out object v) && v is T t ? t : fallback; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Does nothing here, unlike Unity, which writes the values to storage.
        /// </summary>
        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message); }
        /// <summary>
        /// Warnings and errors are written like plain messages, with no severity, unlike Unity's
        /// log.
        /// </summary>
        public static void LogWarning(object message) { Write(message); }
        public static void LogError(object message) { Write(message); }
        static void Write(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Host.Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        /// <summary>
        /// Only paths given to Host.RegisterPrefab are found, while Unity loads assets from the
        /// project's Resources folders.
        /// </summary>
        public static Object Load(string path) { return prefabs.TryGetValue(path, out Object o) ? o : null; }
    }

    public class WWW : IDisposable
    {
        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public byte[] bytes { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }

        /// <summary>
        /// The whole local file is read synchronously here, so isDone is true at once, while
        /// Unity's WWW fetches asynchronously and starts out not done.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("jar:") ? url.Substring(4) : url;
            if (path.StartsWith("file://")) path = path.Substring(7);
            try { bytes = File.ReadAllBytes(path); text = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
            catch (IOException e) { bytes = new byte[0]; text = ""; error = e.Message; }
        }

        // The file was read at once: there is nothing to release.
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        internal static readonly List<string> buildOrder = new List<string>();
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) { Runtime.pendingScene = sceneName; }
        /// <summary>
        /// The index counts scenes in the order this run first activated them, not the order in
        /// Unity's build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Runtime.pendingScene = buildOrder[sceneBuildIndex]; }

        internal static void Activate(string sceneName)
        {
            if (!buildOrder.Contains(sceneName)) buildOrder.Add(sceneName);
            active = new Scene { name = sceneName, buildIndex = buildOrder.IndexOf(sceneName) };
            Host.LoadedScenes.Add(sceneName);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset(string first)
        {
            sceneLoaded = null;
            buildOrder.Clear();
            buildOrder.Add(first);
            active = new Scene { name = first, buildIndex = 0 };
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's host side (not engine API): what a test, the start example or a run uses to
    /// step frames, feed input, set the screen and the persistent folder, register prefabs and
    /// read what happened.
    /// </summary>
    public static class Host
    {
        public static float frameTime = 1f / 60;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "standin-persistent-" + Environment.ProcessId);
        public static readonly List<string> Log = new List<string>(), OpenedUrls = new List<string>(), LoadedScenes = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool HasQuit;

        /// <summary>Clears every object, scene, timer, input and preference; the first scene becomes active.</summary>
        public static void Reset(string firstScene)
        {
            Runtime.Reset();
            SceneManager.Reset(firstScene);
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resources.prefabs.Clear();
            Log.Clear(); OpenedUrls.Clear(); LoadedScenes.Clear(); Exceptions.Clear(); GUI.labels.Clear();
            HasQuit = false;
            Time.time = Time.unscaledTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            Social.Active = null;
        }

        /// <summary>Runs one frame.</summary>
        public static void Step() { Runtime.Frame(); }

        /// <summary>Runs frames until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - frameTime / 2;
            while (Time.unscaledTime < end) Runtime.Frame();
        }

        /// <summary>Touches, key presses and mouse input for the next frame.</summary>
        public static void Touch(params Touch[] touches) { Input.Feed(touches); }
        public static void PressKey(KeyCode key) { Input.FeedKey(key); }
        public static void MouseDown(Vector2 position) { Input.FeedMouse(position, true, false); }
        public static void MouseMove(Vector2 position) { Input.FeedMouse(position, false, false); }
        public static void MouseUp(Vector2 position) { Input.FeedMouse(position, false, true); }

        /// <summary>A prefab: an object outside every scene, never updated, to be instantiated.</summary>
        public static GameObject NewPrefab(string name) { return new GameObject(name, true); }
        public static void RegisterPrefab(string path, Object prefab) { Resources.prefabs[path] = prefab; }

        /// <summary>What IMGUI labels showed in the last frame.</summary>
        public static List<string> Labels { get { return GUI.labels; } }
    }
}

// Stand-in for the Unity engine's device side (Time, Input, Screen, Application, PlayerPrefs, Debug,
// Resources, AndroidJavaObject, WWW, SceneManager): plain; the clocks are the host's, input is what the
// host queues, prefs are a text file the host names, nothing is rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        internal static double t, rt, tsl;
        static float scale = 1f;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeSinceLevelLoad => (float)tsl;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        public static int frameCount { get; internal set; }
        internal static void Reset() { t = rt = tsl = 0; scale = 1f; deltaTime = 0; frameCount = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Unity's KeyCode has many members. This stub defines only Escape, so GetKeyDown can only be
    /// asked about that key.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    // Touches and keys are the ones the host queued (Host.Touch / Swipe / Key), one entry per frame.
    public static class Input
    {
        internal static readonly Queue<Touch[]> touchQueue = new Queue<Touch[]>();
        internal static readonly Queue<KeyCode[]> keyQueue = new Queue<KeyCode[]>();
        static Touch[] current = new Touch[0];
        static KeyCode[] keys = new KeyCode[0];
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];
        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void BeginFrame(float dt)
        {
            current = touchQueue.Count > 0 ? touchQueue.Dequeue() : new Touch[0];
            for (int i = 0; i < current.Length; i++) current[i].deltaTime = dt;
            if (current.Length > 0) mousePosition = current[current.Length - 1].position;
            keys = keyQueue.Count > 0 ? keyQueue.Dequeue() : new KeyCode[0];
        }
        internal static void EndFrame() { current = new Touch[0]; keys = new KeyCode[0]; }
        internal static void Reset() { touchQueue.Clear(); keyQueue.Clear(); EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 480 by 800 in this stub, whereas Unity reports the actual screen or
        /// window size in pixels.
        /// </summary>
        public static int width => 480;
        public static int height => 800;
    }

    public static class Application
    {
        /// <summary>
        /// This stub only prints the address to standard output. Unity opens it in the device's
        /// browser or in the app registered for it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        public static void Quit() => Host.RequestQuit();
        public static string persistentDataPath => Host.PersistentDataPath;
    }

    // Kept in the host's prefs file (Host.PrefsFile), read at first use, written on Save().
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> data;
        static Dictionary<string, (char type, string value)> Data { get { if (data == null) Load(); return data; } }
        internal static void Unload() { data = null; }

        static void Load()
        {
            data = new Dictionary<string, (char, string)>();
            var file = Host.PrefsFile;
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var p = line.Split('\t');
                if (p.Length == 3 && p[0].Length == 1) data[Unescape(p[1])] = (p[0][0], Unescape(p[2]));
            }
        }

        public static void Save()
        {
            var file = Host.PrefsFile;
            if (string.IsNullOrEmpty(file)) return;
            var dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            var sb = new StringBuilder();
            foreach (var kv in Data) sb.Append(kv.Value.type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.value)).Append('\n');
            File.WriteAllText(file, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void SetString(string key, string value) => Data[key] = ('s', value ?? "");
        public static string GetString(string key, string defaultValue = "") =>
            Data.TryGetValue(key, out var v) && v.type == 's' ? v.value : defaultValue;
    }

    // To standard error.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public static class Resources
    {
        // A real T[] (typed as Object[]), inactive objects included.
        public static Object[] FindObjectsOfTypeAll(Type type) => (Object[])Engine.FindObjectsOfType(type, true);
    }

    // Only android.os.SystemClock.elapsedRealtime answers: the host's uptime clock in ms.
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.os.SystemClock" && (methodName == "elapsedRealtime" || methodName == "uptimeMillis"))
                return (T)Convert.ChangeType(Host.UptimeMs, typeof(T), CultureInfo.InvariantCulture);
            return default;
        }
        public void Dispose() { }
    }

    // A real HTTP GET; without network it ends with an error string.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> task;
        string err;
        public string url { get; }
        public WWW(string url) { this.url = url; task = Get(url); }
        async Task<string> Get(string u)
        {
            try
            {
                using var r = await http.GetAsync(u).ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                return await r.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception e) { err = e.GetBaseException().Message; if (string.IsNullOrEmpty(err)) err = "error"; return ""; }
        }
        public string error => task.IsCompleted ? err : null;
        public override bool keepWaiting => !task.IsCompleted;
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal int index;
        public int buildIndex => index;
        public string name => index >= 0 && index < Engine.scenes.Count ? Engine.scenes[index].name : null;
    }

    // LoadScene takes effect at the end of the frame: objects not kept by DontDestroyOnLoad are destroyed,
    // then the host's builder of that scene runs.
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene { index = Engine.activeScene };
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static void LoadScene(string sceneName)
        {
            int i = Engine.SceneIndex(sceneName);
            if (i < 0) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings"); return; }
            Engine.RequestLoad(i);
        }
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        internal static void Reset() { sceneLoaded = null; }
    }
}

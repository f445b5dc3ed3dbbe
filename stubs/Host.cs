// The host side of the engine stand-in: what the player program and the tests use to register scene
// builders, load a scene, run frames, queue touches and keys, pause and resume, find objects, read texts
// and GUI labels, name the prefs file and see a quit. Not part of Unity's API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static long uptimeMs = 1_000_000;
        internal static readonly List<Exception> exceptions = new List<Exception>();
        static string prefsFile = "playerprefs.txt";

        public const float DefaultFrame = 1f / 30f;

        // ---- scenes and frames ----
        // Build index = registration order. The builder makes the scene's objects and components; their
        // Awake/OnEnable run after it returns (serialized fields left empty are filled first).
        public static void RegisterScene(string name, Action build) => Engine.scenes.Add((name, build));
        public static string SceneName => SceneManagement.SceneManager.GetActiveScene().name;

        // Loads that scene now (Awake/OnEnable run); Start runs in the first Frame, before Update.
        public static void Start(int sceneIndex = 0)
        {
            Engine.RequestLoad(sceneIndex);
            Engine.ProcessPendingLoads();
        }

        // One frame of that wall length (Time.deltaTime = seconds x timeScale). While paused: clocks only.
        public static void Frame(float seconds = DefaultFrame)
        {
            if (Paused) { AdvanceClocks(seconds); return; }
            Engine.Frame(seconds);
        }

        public static void Run(float seconds, float frame = DefaultFrame)
        {
            if (Paused) { AdvanceClocks(seconds); return; }
            int n = Math.Max(1, (int)Math.Round(seconds / frame));
            for (int i = 0; i < n && !Paused; i++) Engine.Frame(seconds / n);
        }


        // ---- the app in the background ----
        public static bool Paused { get; private set; }
        public static void Pause()
        {
            if (Paused) return;
            Engine.SendPause(true);
            Paused = true;
        }
        // The clocks (uptime, realtimeSinceStartup) move on by awaySeconds, then OnApplicationPause(false).
        public static void Resume(float awaySeconds = 0f)
        {
            AdvanceClocks(awaySeconds);
            if (!Paused) return;
            Paused = false;
            Engine.SendPause(false);
        }
        public static void AdvanceClocks(float seconds)
        {
            if (seconds <= 0) return;
            uptimeMs += (long)Math.Round(seconds * 1000.0);
            Time.rt += seconds;
        }
        // android.os.SystemClock.elapsedRealtime: runs with the frames and while paused.
        public static long UptimeMs { get => uptimeMs; set => uptimeMs = value; }

        // ---- device ----
        public static string PrefsFile { get => prefsFile; set { prefsFile = value; PlayerPrefs.Unload(); } }
        public static string PersistentDataPath
        {
            get
            {
                var full = Path.GetFullPath(string.IsNullOrEmpty(prefsFile) ? "playerprefs.txt" : prefsFile);
                var dir = Path.Combine(Path.GetDirectoryName(full) ?? ".", Path.GetFileNameWithoutExtension(full) + "_data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static bool QuitRequested { get; private set; }
        public static event Action QuitCalled;
        internal static void RequestQuit() { QuitRequested = true; QuitCalled?.Invoke(); }
        public static bool PointerOverUI { get; set; }

        // ---- input for the next frames ----
        // A tap: Began, holdFrames x Stationary, Ended (one frame each).
        public static void Touch(Vector2 screenPoint, int holdFrames = 0)
        {
            Input.touchQueue.Enqueue(new[] { T(screenPoint, Vector2.zero, TouchPhase.Began) });
            for (int i = 0; i < holdFrames; i++) Input.touchQueue.Enqueue(new[] { T(screenPoint, Vector2.zero, TouchPhase.Stationary) });
            Input.touchQueue.Enqueue(new[] { T(screenPoint, Vector2.zero, TouchPhase.Ended) });
        }
        // A touch moving from one screen point to another over `frames` frames (Began ... Moved ... Ended).
        public static void Swipe(Vector2 from, Vector2 to, int frames = 5)
        {
            frames = Math.Max(2, frames);
            Vector2 last = from;
            for (int i = 0; i < frames; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / (frames - 1));
                var ph = i == 0 ? TouchPhase.Began : i == frames - 1 ? TouchPhase.Ended : TouchPhase.Moved;
                Input.touchQueue.Enqueue(new[] { T(p, p - last, ph) });
                last = p;
            }
        }
        static Touch T(Vector2 p, Vector2 d, TouchPhase ph) => new Touch { fingerId = 0, position = p, deltaPosition = d, phase = ph, tapCount = 1 };
        // A key down for one frame (e.g. KeyCode.Escape, the back key).
        public static void Key(KeyCode key) => Input.keyQueue.Enqueue(new[] { key });

        // ---- finding and reading ----
        public static IEnumerable<Component> AllComponents => Engine.LiveObjects().SelectMany(g => g.comps).Where(c => !c.destroyed).ToList();
        // First live component whose type has that name (active or not), e.g. "GameManager".
        public static Component FindComponent(string typeName) => AllComponents.FirstOrDefault(c => c.GetType().Name == typeName || c.GetType().FullName == typeName);
        // "Canvas/Panel/Text": a root's name, then children's names; active or not (prefabs too); null when missing.
        public static GameObject Find(string path) => Engine.FindPath(path, false, true);
        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (var t = go.transform; t is not null; t = t.parentT) parts.Add(t.go.name);
            parts.Reverse();
            return string.Join("/", parts);
        }
        // Screen point of an object through Camera.main (its position as a screen point when no camera).
        public static Vector2 ScreenPointOf(GameObject go)
        {
            var cam = Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
        }

        // Presses the Button at that path as a tap would: its onClick listeners, if interactable and active.
        public static bool Press(string path)
        {
            var g = Find(path);
            if (g is null || !g.activeInHierarchy) return false;
            var b = (Button)Engine.FirstComponent(g, typeof(Button));
            if (b is null || !b.enabled || !b.interactable) return false;
            b.onClick.Invoke();
            Engine.FlushDestroysOutsideFrame();
            return true;
        }

        // Active, enabled Texts (under path, if given): (object path, text), in hierarchy order.
        public static List<(string path, string text)> Texts(string under = null)
        {
            var res = new List<(string, string)>();
            IEnumerable<GameObject> roots;
            if (under != null) { var g = Find(under); roots = g is null ? Enumerable.Empty<GameObject>() : new[] { g }; }
            else roots = Engine.LiveObjects().Where(g => g.transform.parentT is null).ToList();
            void Walk(GameObject g)
            {
                if (g.destroyed || !g.activeInHierarchy) return;
                foreach (var c in g.comps) if (c is Text t && !t.destroyed && t.enabled) res.Add((PathOf(g), t.text));
                foreach (var ch in g.transform.children.ToArray()) Walk(ch.go);
            }
            foreach (var r in roots) Walk(r);
            return res;
        }
        // The GUI.Label texts drawn in the last frame.
        public static IReadOnlyList<string> GuiLabels => GUI.labels.ToList();
        // Exceptions thrown by scripts (each also logged to stderr, as Unity logs them and goes on).
        public static IReadOnlyList<Exception> Exceptions => exceptions;

        // Makes that object (built in a scene builder) a prefab: out of the scene, never updated or found,
        // its copies by Instantiate are live and active.
        public static void MakePrefab(GameObject go) => go.prefabRoot = true;

        // Destroys everything and clears scenes, clocks, input, tweens, prefs cache and the engine's statics.
        public static void Reset()
        {
            Engine.Clear();
            DG.Tweening.DOTween.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            GUI.labels.Clear();
            SceneManagement.SceneManager.Reset();
            Random.InitState(12345);
            PlayerPrefs.Unload();
            exceptions.Clear();
            Paused = false; QuitRequested = false; QuitCalled = null; PointerOverUI = false;
            uptimeMs = 1_000_000;
        }
    }
}

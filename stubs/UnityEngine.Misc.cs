// Stand-in for the Unity engine's media and IMGUI parts (AudioSource, AudioClip, ParticleSystem, Animator,
// renderers, Sprite/Font/Material/Texture assets, Canvas, CanvasGroup, GUI.Label): plain, renders nothing,
// plays no sound. GUI.Label records the labels drawn this frame for the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Font : Object { }
    public class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Material : Object { public Color color { get; set; } = Color.white; }
    public class AudioClip : Object { public float length { get; set; } }

    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying => playing;
        public void Play() { playing = true; time = 0f; }
        public void Stop() { playing = false; time = 0f; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = true; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    // Play() plays for main.duration seconds of game time (or forever when main.loop).
    public class ParticleSystem : Component
    {
        internal bool playing, looping = true, prewarm;
        internal float duration = 5f, simSpeed = 1f;
        internal double started;
        public bool isPlaying => playing && (looping || Time.t - started < duration / System.Math.Max(simSpeed, 1e-6f));
        public bool isStopped => !isPlaying;
        public void Play() { playing = true; started = Time.t; }
        public void Play(bool withChildren) => Play();
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) => Stop();
        public void Pause() { playing = false; }
        public void Clear() { }
        public MainModule main => new MainModule(this);
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float simulationSpeed { get => ps.simSpeed; set => ps.simSpeed = value; }
            public bool prewarm { get => ps.prewarm; set => ps.prewarm = value; }
            public bool loop { get => ps.looping; set => ps.looping = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
        }
    }

    // Keeps the parameters it is given; there are no animations.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) { lastTrigger = name; parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void Play(string stateName) { }
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get => mat ??= new Material(); set => mat = value; }
        public Material sharedMaterial { get => material; set => mat = value; }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState { public Color textColor { get; set; } = Color.black; public Texture2D background { get; set; } }
    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) => labels.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}

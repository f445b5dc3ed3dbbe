// Stand-in for the Unity engine's media and IMGUI parts (AudioSource, AudioClip, ParticleSystem, Animator,
// renderers, Sprite/Font/Texture assets, Canvas, GUI.Label): plain, renders nothing,
// plays no sound. GUI.Label records the labels drawn this frame for the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Font : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public void Play() { time = 0f; }
        public void Stop() { }
        public void Pause() { }
        public void UnPause() { }
    }

    // Play() plays (looping) until Stop().
    public class ParticleSystem : Component
    {
        internal bool playing, prewarm;
        internal float simSpeed = 1f;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public MainModule main => new MainModule(this);
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float simulationSpeed { get => ps.simSpeed; set => ps.simSpeed = value; }
            public bool prewarm { get => ps.prewarm; set => ps.prewarm = value; }
        }
    }

    // Keeps the last trigger it is given; there are no animations.
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class Renderer : Component { }
    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class Canvas : Behaviour { }

    public enum TextAnchor { MiddleLeft = 3 }

    public class GUIStyleState { public Color textColor { get; set; } = Color.black; }
    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        /// <summary>
        /// Draws nothing and ignores the position and style, unlike Unity; only the text is kept
        /// for Host.GuiLabels.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}

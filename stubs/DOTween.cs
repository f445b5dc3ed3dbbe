// Stand-in for DOTween (DG.Tweening): tweens move position, local position, scale and rotation over
// scaled time on the engine's frames, after coroutines and Invokes and before LateUpdate; real ease
// curves; punch/shake end where they started; Sequences with loops. Plain: nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This enum lacks the library's Flash, InFlash, OutFlash and InOutFlash eases, so code that
    /// uses them does not compile against this stub.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, total;
        internal int loops = 1, curLoop;
        internal Ease ease = Ease.OutQuad;
        internal bool playing = true, killed, started, completeFired, inSequence;
        internal int createdFrame = Time.frameCount;
        internal TweenCallback onComplete;
        public object id;

        internal float Full => loops < 0 ? float.PositiveInfinity : delay + duration * loops;
        internal virtual bool TargetGone => target is UnityEngine.Object o && o == null;
        internal abstract void Startup();
        internal abstract void ApplyProgress(float p);
        internal virtual void Rewound() { }

        internal void GotoTotal(float t)
        {
            float inner = t - delay;
            if (inner < 0f) return;
            if (!started) { started = true; Startup(); }
            int loop; float local;
            if (duration <= 0f) { loop = loops < 0 ? 0 : loops - 1; local = 0f; }
            else
            {
                loop = (int)(inner / duration); local = inner - loop * duration;
                if (loops >= 0 && loop >= loops) { loop = loops - 1; local = duration; }
            }
            if (loop != curLoop) { if (loop > curLoop) Rewound(); curLoop = loop; }
            float p = duration > 0f ? local / duration : 1f;
            ApplyProgress(p);
            if (loops >= 0 && inner >= duration * loops - 1e-6f && !completeFired) { completeFired = true; onComplete?.Invoke(); }
        }

        internal void Rewind()
        {
            if (started) ApplyProgress(0f);
            Rewound();
            completeFired = false; curLoop = 0; total = 0f;
        }

        internal void DoKill(bool complete)
        {
            if (killed) return;
            if (complete && loops >= 0) GotoTotal(Full);
            killed = true;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> startup;
        Action<float> apply;
        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target; this.duration = duration; this.startup = startup;
            DOTween.Add(this);
        }
        internal override void Startup() => apply = startup();
        internal override void ApplyProgress(float p)
        {
            if (TargetGone) return;
            apply?.Invoke(EaseCurve.Eval(ease, p));
        }
    }

    /// <summary>
    /// Only Append and Insert exist here, while DOTween's Sequence also offers Join, Prepend,
    /// AppendInterval and AppendCallback, among others.
    /// </summary>
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tw)> items = new List<(float, Tween)>();
        float lastEnd, pos;
        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }
        internal override bool TargetGone => items.Any(i => i.tw.TargetGone);

        public Sequence Append(Tween t) => Insert(lastEnd, t);
        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null) return this;
            t.inSequence = true;
            if (t.loops < 0) t.loops = 1;
            items.Add((atPosition, t));
            lastEnd = Math.Max(lastEnd, atPosition + t.Full);
            duration = Math.Max(duration, atPosition + t.Full);
            return this;
        }

        internal override void Startup() { }
        internal override void ApplyProgress(float p)
        {
            float np = EaseCurve.Eval(ease, p) * duration;
            if (np < pos)
                for (int i = items.Count - 1; i >= 0; i--) if (items[i].at > np) items[i].tw.Rewind();
            pos = np;
            foreach (var (at, tw) in items.ToArray())
                if (np >= at && !tw.killed) tw.GotoTotal(Math.Min(np - at, tw.Full));
        }
        internal override void Rewound()
        {
            for (int i = items.Count - 1; i >= 0; i--) items[i].tw.Rewind();
            pos = 0f;
        }
    }

    static class EaseCurve
    {
        const float C1 = 1.70158f, C2 = C1 * 1.525f, C3 = C1 + 1f;
        static float Bounce(float x)
        {
            const float n = 7.5625f, d = 2.75f;
            if (x < 1 / d) return n * x * x;
            if (x < 2 / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
            if (x < 2.5 / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
            x -= 2.625f / d; return n * x * x + 0.984375f;
        }
        internal static float Eval(Ease e, float x)
        {
            if (x <= 0f) return 0f;
            if (x >= 1f) return 1f;
            double pi = Math.PI;
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - (float)Math.Cos(x * pi / 2);
                case Ease.OutSine: return (float)Math.Sin(x * pi / 2);
                case Ease.InOutSine: return -(float)(Math.Cos(pi * x) - 1) / 2;
                case Ease.InQuad: return x * x;
                case Ease.Unset:
                case Ease.OutQuad: return 1 - (1 - x) * (1 - x);
                case Ease.InOutQuad: return x < 0.5f ? 2 * x * x : 1 - (float)Math.Pow(-2 * x + 2, 2) / 2;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1 - (float)Math.Pow(1 - x, 3);
                case Ease.InOutCubic: return x < 0.5f ? 4 * x * x * x : 1 - (float)Math.Pow(-2 * x + 2, 3) / 2;
                case Ease.InQuart: return x * x * x * x;
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - x, 4);
                case Ease.InOutQuart: return x < 0.5f ? 8 * x * x * x * x : 1 - (float)Math.Pow(-2 * x + 2, 4) / 2;
                case Ease.InQuint: return x * x * x * x * x;
                case Ease.OutQuint: return 1 - (float)Math.Pow(1 - x, 5);
                case Ease.InOutQuint: return x < 0.5f ? 16 * x * x * x * x * x : 1 - (float)Math.Pow(-2 * x + 2, 5) / 2;
                case Ease.InExpo: return (float)Math.Pow(2, 10 * x - 10);
                case Ease.OutExpo: return 1 - (float)Math.Pow(2, -10 * x);
                case Ease.InOutExpo: return x < 0.5f ? (float)Math.Pow(2, 20 * x - 10) / 2 : (2 - (float)Math.Pow(2, -20 * x + 10)) / 2;
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - x * x);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc: return x < 0.5f ? (1 - (float)Math.Sqrt(1 - 4 * x * x)) / 2 : ((float)Math.Sqrt(1 - Math.Pow(-2 * x + 2, 2)) + 1) / 2;
                case Ease.InBack: return C3 * x * x * x - C1 * x * x;
                case Ease.OutBack: return 1 + C3 * (float)Math.Pow(x - 1, 3) + C1 * (float)Math.Pow(x - 1, 2);
                case Ease.InOutBack:
                    return x < 0.5f ? (float)(Math.Pow(2 * x, 2) * ((C2 + 1) * 2 * x - C2)) / 2
                                    : (float)(Math.Pow(2 * x - 2, 2) * ((C2 + 1) * (x * 2 - 2) + C2) + 2) / 2;
                case Ease.InElastic: return -(float)(Math.Pow(2, 10 * x - 10) * Math.Sin((x * 10 - 10.75) * (2 * pi / 3)));
                case Ease.OutElastic: return (float)(Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * (2 * pi / 3)) + 1);
                case Ease.InOutElastic:
                    return x < 0.5f ? -(float)(Math.Pow(2, 20 * x - 10) * Math.Sin((20 * x - 11.125) * (2 * pi / 4.5))) / 2
                                    : (float)(Math.Pow(2, -20 * x + 10) * Math.Sin((20 * x - 11.125) * (2 * pi / 4.5))) / 2 + 1;
                case Ease.InBounce: return 1 - Bounce(1 - x);
                case Ease.OutBounce: return Bounce(x);
                case Ease.InOutBounce: return x < 0.5f ? (1 - Bounce(1 - 2 * x)) / 2 : (1 + Bounce(2 * x - 1)) / 2;
                default: return x;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        internal static void Add(Tween t) => active.Add(t);
        internal static void Clear() => active.Clear();

        public static Sequence Sequence() => new Sequence();

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in active.ToArray())
                if (!t.killed && !t.inSequence && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId))) { t.DoKill(complete); n++; }
            return n;
        }
        // Called by the engine once a frame, after coroutines and Invokes, before LateUpdate.
        internal static void Update()
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.inSequence || !t.playing) continue;
                if (t.TargetGone) { t.DoKill(false); continue; }
                if (t.createdFrame >= Time.frameCount) continue;
                try
                {
                    t.total += Time.deltaTime;
                    t.GotoTotal(t.total);
                    if (t.loops >= 0 && t.total >= t.Full - 1e-6f) t.DoKill(false);
                }
                catch (Exception e) { t.killed = true; Engine.Report(e); }
            }
            active.RemoveAll(t => t.killed || t.inSequence);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Snap(Vector3 v, bool snap) => snap ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        static float Snap(float v, bool snap) => snap ? Mathf.Round(v) : v;
        static float L(float a, float b, float p) => a + (b - a) * p;

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(t, duration, () => { var s = t.position; return p => t.position = Snap(Vector3.LerpUnclamped(s, endValue, p), snapping); });
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            new Tweener(t, duration, () => { float s = t.position.y; return p => { var v = t.position; v.y = Snap(L(s, endValue, p), snapping); t.position = v; }; });
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            new Tweener(t, duration, () => { var s = t.localPosition; return p => t.localPosition = Snap(Vector3.LerpUnclamped(s, endValue, p), snapping); });
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            new Tweener(t, duration, () => { float s = t.localPosition.x; return p => { var v = t.localPosition; v.x = Snap(L(s, endValue, p), snapping); t.localPosition = v; }; });
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            new Tweener(t, duration, () => { float s = t.localPosition.y; return p => { var v = t.localPosition; v.y = Snap(L(s, endValue, p), snapping); t.localPosition = v; }; });
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var s = t.localScale; return p => t.localScale = Vector3.LerpUnclamped(s, endValue, p); });
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rot(t, endValue, duration, mode, true);
        static Tweener Rot(Transform t, Vector3 end, float duration, RotateMode mode, bool local) =>
            new Tweener(t, duration, () =>
            {
                Quaternion s = local ? t.localRotation : t.rotation;
                Vector3 se = local ? t.localEulerAngles : t.eulerAngles;
                void Set(Quaternion q) { if (local) t.localRotation = q; else t.rotation = q; }
                switch (mode)
                {
                    case RotateMode.FastBeyond360: return p => Set(Quaternion.Euler(Vector3.LerpUnclamped(se, end, p)));
                    case RotateMode.LocalAxisAdd: return p => Set(s * Quaternion.Euler(end * p));
                    case RotateMode.WorldAxisAdd: return p => Set(Quaternion.Euler(end * p) * s);
                    default: var q = Quaternion.Euler(end); return p => Set(Quaternion.SlerpUnclamped(s, q, p));
                }
            });

        // Punch: oscillates around the start and ends where it started.
        static float Punch(float p, int vibrato, float elasticity)
        {
            if (p >= 1f) return 0f;
            float v = (float)Math.Sin(p * Math.PI * Math.Max(1, vibrato)) * (1f - p);
            return v < 0 ? v * Mathf.Clamp01(elasticity) : v;
        }
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) =>
            new Tweener(t, duration, () => { var s = t.localPosition; return p => t.localPosition = Snap(s + punch * Punch(p, vibrato, elasticity), snapping); }).SetEase(Ease.Linear);
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            new Tweener(t, duration, () => { var s = t.localRotation; return p => t.localRotation = s * Quaternion.Euler(punch * Punch(p, vibrato, elasticity)); }).SetEase(Ease.Linear);

        // Shake: random offsets around the start, ends where it started.
        static readonly System.Random shakeRng = new System.Random(7);
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            t.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        /// <summary>
        /// This stub ignores vibrato and randomness, unlike DOTween, where vibrato sets how many
        /// shakes happen and randomness how far each shake's direction may vary. Here each frame
        /// picks a new offset from a generator with a fixed seed, so runs repeat the same offsets.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            new Tweener(t, duration, () =>
            {
                var s = t.localPosition;
                return p =>
                {
                    if (p >= 1f) { t.localPosition = s; return; }
                    var r = new Vector3((float)shakeRng.NextDouble() * 2 - 1, (float)shakeRng.NextDouble() * 2 - 1, (float)shakeRng.NextDouble() * 2 - 1);
                    t.localPosition = Snap(s + Vector3.Scale(r, strength) * (fadeOut ? 1f - p : 1f), snapping);
                };
            }).SetEase(Ease.Linear);

        // Jump: arcs numJumps times on the way to endValue (world position).
        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var tw = new Tweener(t, duration, () =>
            {
                var s = t.position;
                return p => t.position = Snap(Vector3.LerpUnclamped(s, endValue, p) + Vector3.up * (jumpPower * Math.Abs((float)Math.Sin(Math.PI * Math.Max(1, numJumps) * p))), snapping);
            }).SetEase(Ease.Linear);
            var seq = DOTween.Sequence().Append(tw);
            seq.target = t;
            return seq;
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}

// Only so that the scripts' using directives of these namespaces resolve.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
}

namespace DG.Tweening.Plugins
{
    public class FloatPlugin { }
}

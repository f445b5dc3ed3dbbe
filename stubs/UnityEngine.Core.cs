// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, RectTransform,
// Behaviour, MonoBehaviour, coroutines and yield instructions, attributes): plain, renders nothing.
// The frame loop and the lifecycle live in Engine (UnityEngine.Engine.cs), driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;       // Unity's null from now on
        internal bool pendingDestroy;  // Destroy() was called; it takes effect at the end of the frame
        string objName = "";
        public virtual string name { get => objName; set => objName = value ?? ""; }

        internal static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : (o is null && destroyed);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";
        internal virtual Object CloneAsset() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroy(target);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, position, rotation, null, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Instantiate(original, position, rotation, parent, true);

        public static T FindObjectOfType<T>() where T : Object => (T)Engine.FindObjectOfType(typeof(T));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, dontDestroy, prefabRoot;
        internal readonly int serial;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            transform.go = this;
            comps.Add(transform);
            serial = Engine.Register(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// This stub accepts any tag name, unlike Unity, which throws for a tag that is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get => tagValue; set => tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public int layer { get; set; }
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && selfActive && (transform.parentT is null || transform.parentT.go.activeInHierarchy);
        internal bool IsPrefab { get { var t = transform; while (t.parentT is not null) t = t.parentT; return t.go.prefabRoot; } }
        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);
        public T GetComponent<T>() => (T)(object)Engine.GetComponent(this, typeof(T), true);
        public Component GetComponent(Type type) => Engine.GetComponent(this, type, true) as Component;
        public T GetComponentInChildren<T>() => (T)(object)Engine.GetComponentInChildren(this, typeof(T), false);
        public T[] GetComponentsInChildren<T>() => Engine.ToArray<T>(Engine.ComponentsInChildren(this, typeof(T), false));

        public static GameObject Find(string name) => Engine.FindGameObject(name);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name ?? ""; set { if (go is not null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        internal virtual void OnAdded() { }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        // Plain: a child's position is its parent's position plus its localPosition.
        public Vector3 localPosition { get => localPos; set => localPos = value; }
        /// <summary>
        /// Unity also applies the parent's rotation and scale, so a child under a rotated or scaled
        /// parent has a different world position there than here, and setting the position stores a
        /// different localPosition.
        /// </summary>
        public Vector3 position
        {
            get => parentT is null ? localPos : parentT.position + localPos;
            set => localPos = parentT is null ? value : value - parentT.position;
        }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Quaternion rotation
        {
            get => parentT is null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 lossyScale => parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 wp = position; Quaternion wr = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; }
        }
        public Transform root { get { var t = this; while (t.parentT is not null) t = t.parentT; return t; } }
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place in this stub, while Unity reorders it among the
            // scene's root objects.
            if (parentT is null) return;
            var l = parentT.children; l.Remove(this); l.Insert(Math.Clamp(index, 0, l.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public bool IsChildOf(Transform p) { for (var t = this; t is not null; t = t.parentT) if (ReferenceEquals(t, p)) return true; return false; }

        // A child the scene lacks is made: a blank child of that name (also for each part of a path "a/b").
        public Transform Find(string n)
        {
            // Unity returns null when no child has the name; this stub never returns null and adds
            // the missing children to the scene.
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                var c = t.Child(part);
                if (c is null) { var g = new GameObject(part); g.transform.SetParent(t, false); c = g.transform; }
                t = c;
            }
            return t;
        }
        internal Transform Child(string n)
        {
            foreach (var c in children) if (!c.go.destroyed && c.go.name == n) return c;
            return null;
        }
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }

    // Every GameObject's transform is a RectTransform here (UI and scene objects alike).
    public class RectTransform : Transform
    {
        /// <summary>
        /// This stub reads and writes the x and y of localPosition and ignores anchors, pivot and
        /// the parent's size, which Unity's anchoredPosition is measured against.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        public bool enabled { get => en; set => Engine.SetEnabled(this, value); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopAllCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public static void print(object message) => Debug.Log(message);
    }

    // ---- coroutines and yield instructions ----
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.rt + waitTime;
                bool wait = Time.rt < until - 1e-6;
                if (!wait) until = -1;   // reusable
                return wait;
            }
        }
        public override void Reset() { until = -1; }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> pred;
        public WaitUntil(Func<bool> predicate) { pred = predicate; }
        public override bool keepWaiting => !pred();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int wait;          // 0 next frame, 1 scaled seconds, 2 end of frame, 3 another coroutine
        internal double until;
        internal int yieldFrame;
        internal Coroutine waitFor;
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// This stub drops min and max, unlike Unity's RangeAttribute, which keeps them in its public
    /// min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

// Stand-in for the Unity engine's player loop: the objects alive, the lifecycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines, Invokes, Destroy, Instantiate, the
// filling of serialized fields the scene left empty, and scene loading. Plain; renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<(Object obj, double at)> timedDestroys = new List<(Object, double)>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1, pendingLoad = -1;
        internal static bool building, inFrame;
        static int serials;
        internal static readonly Assembly EngineAssembly = typeof(Engine).Assembly;

        sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public float rate; public bool cancelled; public long seq; }
        static long invokeSeq;

        internal static int Register(GameObject g) { objects.Add(g); return ++serials; }

        internal static void Clear()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroys.Clear(); timedDestroys.Clear(); pendingAwake.Clear(); scenes.Clear();
            activeScene = -1; pendingLoad = -1; building = false; inFrame = false;
        }

        static bool Live(GameObject g) => !g.destroyed && !g.IsPrefab;
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.IsPrefab);
        static bool Runs(MonoBehaviour b) => !b.destroyed && !b.pendingDestroy && b.en && b.go.activeInHierarchy && !b.go.IsPrefab;

        // ---------------- script calls ----------------
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var m)) return m;
            m = null;
            for (var ty = t; ty != null && ty != typeof(MonoBehaviour) && m == null; ty = ty.BaseType)
                foreach (var mi in ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; if (mi.GetParameters().Length == 0) break; }
            methodCache[(t, name)] = m;
            return m;
        }

        internal static object Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : null };
            try
            {
                var r = m.Invoke(b, args);
                if (r is IEnumerator e && name == "Start") StartCoroutine(b, e);
                return r;
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Host.exceptions.Add(e);
            Debug.LogException(e);
        }

        static void AwakeAndEnable(MonoBehaviour b)
        {
            if (b.destroyed || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.en && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
        }

        static void Disable(MonoBehaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        // ---------------- components ----------------
        static bool IsEngineType(Type t) => t.Assembly == EngineAssembly;

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add " + type); return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.comps.Add(c);
            c.OnAdded();
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (building) { pendingAwake.Add(b); return c; }
                if (g.IsPrefab) return c;
                Fill(b);
                AwakeAndEnable(b);
            }
            return c;
        }

        internal static Component FirstComponent(GameObject g, Type t)
        {
            foreach (var c in g.comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }

        // Where the object has none, a blank one of an engine type is added (game scripts' types: null).
        static object Blank(GameObject g, Type t) =>
            typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && IsEngineType(t) ? AddComponent(g, t) : null;

        internal static object GetComponent(GameObject g, Type t, bool add)
        {
            var c = FirstComponent(g, t);
            if (c != null || !add) return c;
            return Blank(g, t);
        }


        internal static List<Component> ComponentsInChildren(GameObject g, Type t, bool includeInactive)
        {
            var res = new List<Component>();
            void Walk(GameObject o, bool top)
            {
                if (o.destroyed || (!top && !includeInactive && !o.selfActive)) return;
                foreach (var c in o.comps) if (!c.destroyed && t.IsInstanceOfType(c)) res.Add(c);
                foreach (var ch in o.transform.children.ToArray()) Walk(ch.go, false);
            }
            Walk(g, true);
            return res;
        }

        internal static object GetComponentInChildren(GameObject g, Type t, bool includeInactive)
        {
            // If no match is found, this falls back to searching inactive children too, and then
            // to adding a blank engine component. Unity's GetComponentInChildren with
            // includeInactive false skips inactive children and returns null when nothing matches.
            var c = ComponentsInChildren(g, t, includeInactive).FirstOrDefault() ?? ComponentsInChildren(g, t, true).FirstOrDefault();
            return (object)c ?? Blank(g, t);
        }

        internal static object GetComponentInParent(GameObject g, Type t)
        {
            for (var tr = g.transform; tr is not null; tr = tr.parentT) { var c = FirstComponent(tr.go, t); if (c != null) return c; }
            return null;
        }

        internal static T[] ToArray<T>(IEnumerable<Component> cs) => cs.Select(c => (T)(object)c).ToArray();

        // ---------------- finding ----------------
        internal static Object FindObjectOfType(Type t)
        {
            foreach (var g in objects)
            {
                if (!Live(g) || !g.activeInHierarchy) continue;
                if (t.IsInstanceOfType(g)) return g;
                foreach (var c in g.comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        internal static Array FindObjectsOfType(Type t, bool all)
        {
            var res = new List<Object>();
            foreach (var g in objects)
            {
                if (g.destroyed || (!all && (g.IsPrefab || !g.activeInHierarchy))) continue;
                if (t.IsInstanceOfType(g)) res.Add(g);
                foreach (var c in g.comps) if (!c.destroyed && t.IsInstanceOfType(c)) res.Add(c);
            }
            var arr = Array.CreateInstance(t, res.Count);
            for (int i = 0; i < res.Count; i++) arr.SetValue(res[i], i);
            return arr;
        }

        internal static GameObject FindPath(string path, bool activeOnly, bool prefabs = false)
        {
            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (var g in objects)
            {
                if (g.destroyed || (!prefabs && g.IsPrefab) || g.transform.parentT is not null || g.name != parts[0]) continue;
                var t = g.transform;
                for (int i = 1; i < parts.Length && t is not null; i++) t = t.Child(parts[i]);
                if (t is not null && (!activeOnly || t.go.activeInHierarchy)) return t.go;
            }
            return null;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.Contains('/')) return FindPath(name, true);
            foreach (var g in objects) if (Live(g) && g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        // ---------------- activation ----------------
        internal static void SetActive(GameObject g, bool v)
        {
            if (g.destroyed || g.selfActive == v) return;
            bool was = g.activeInHierarchy;
            g.selfActive = v;
            bool now = g.activeInHierarchy;
            if (building || was == now || g.IsPrefab) return;
            if (now) Activate(g); else Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b && !b.destroyed) AwakeAndEnable(b);
            foreach (var ch in g.transform.children.ToArray()) if (ch.go.selfActive && !ch.go.destroyed) Activate(ch.go);
        }

        static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b && !b.destroyed) { Disable(b); StopAllCoroutines(b); }
            foreach (var ch in g.transform.children.ToArray()) if (ch.go.selfActive && !ch.go.destroyed) Deactivate(ch.go);
        }

        internal static void SetEnabled(Behaviour b, bool v)
        {
            if (b.en == v) return;
            b.en = v;
            if (building || b is not MonoBehaviour m || m.destroyed || m.go is null || !m.go.activeInHierarchy || m.go.IsPrefab) return;
            if (v) AwakeAndEnable(m); else Disable(m);
        }

        // ---------------- destroying ----------------
        internal static void Destroy(Object o, float t)
        {
            if (o is null || o.destroyed) return;
            if (t > 0f) { timedDestroys.Add((o, Time.t + t)); return; }
            if (o.pendingDestroy) return;
            o.pendingDestroy = true;
            if (o is GameObject g) foreach (var c in g.comps) c.pendingDestroy = true;
            pendingDestroys.Add(o);
        }

        internal static void FlushDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                var list = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void FlushDestroysOutsideFrame() { if (!inFrame) FlushDestroys(); }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                bool active = g.activeInHierarchy;
                DestroyTree(g, active);
                g.transform.parentT?.children.Remove(g.transform);
                g.transform.parentT = null;
            }
            else if (o is Transform tr) DestroyNow(tr.go);
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) KillBehaviour(b, c.go != null && c.go.activeInHierarchy);
                c.destroyed = true;
                c.go?.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject g, bool active)
        {
            foreach (var ch in g.transform.children.ToArray()) DestroyTree(ch.go, active && ch.go.selfActive);
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) KillBehaviour(b, active);
            foreach (var c in g.comps) c.destroyed = true;
            g.destroyed = true;
        }

        static void KillBehaviour(MonoBehaviour b, bool active)
        {
            if (b.destroyed) return;
            if (active) Disable(b);
            StopAllCoroutines(b);
            CancelInvoke(b, null);
            if (b.awoken) Call(b, "OnDestroy");
            b.destroyed = true;
        }

        internal static void DontDestroy(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.go;
            if (g is null) return;
            // Passing a child object or its component marks that object's whole root for keeping
            // in this stub. Unity's DontDestroyOnLoad only works on root objects, and for any
            // other object it logs a warning and keeps nothing.
            g.transform.root.go.dontDestroy = true;
        }

        // ---------------- serialized fields ----------------
        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static bool SerializableElement(Type e) =>
            e.IsPrimitive || e.IsEnum || e == typeof(string) || typeof(Object).IsAssignableFrom(e) ||
            (e.IsValueType && IsEngineType(e)) || e.IsDefined(typeof(SerializableAttribute), false);

        // Every serialized field the scene left empty: engine objects get a blank placeholder named after
        // the field (an object under the component's object), arrays and lists get empty ones.
        internal static void Fill(MonoBehaviour b)
        {
            if (IsEngineType(b.GetType())) return;
            for (var ty = b.GetType(); ty != null && ty != typeof(MonoBehaviour); ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(b);
                    if (v is Object uo && !uo.destroyed) continue;
                    if (v != null && !(v is Object)) continue;
                    object nv = null;
                    if (typeof(Object).IsAssignableFrom(ft)) nv = Placeholder(b, ft, f.Name);
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && SerializableElement(ft.GetElementType())) nv = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && SerializableElement(ft.GetGenericArguments()[0])) nv = Activator.CreateInstance(ft);
                    else if (ft == typeof(string)) nv = "";
                    if (nv != null) f.SetValue(b, nv);
                }
        }

        static object Placeholder(MonoBehaviour b, Type ft, string name)
        {
            if (!IsEngineType(ft) || ft.IsAbstract) return null;
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                var g = new GameObject(name);
                g.transform.SetParent(b.transform, false);
                if (ft == typeof(GameObject)) return g;
                if (typeof(Transform).IsAssignableFrom(ft)) return g.transform;
                return AddComponent(g, ft);
            }
            if (ft.GetConstructor(Type.EmptyTypes) == null) return null;
            var a = (Object)Activator.CreateInstance(ft);
            a.name = name;
            return a;
        }

        // ---------------- instantiate ----------------
        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot, Transform parent, bool worldStays)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src is null) { var a = original.CloneAsset(); a.destroyed = false; a.pendingDestroy = false; return a; }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var copy = CopyTree(src, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);

            var t = copy.transform;
            if (parent is not null) t.SetParent(parent, false);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot ?? Quaternion.identity; }
            else if (parent is null || worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }

            var mbs = pairs.Select(p => p.to).OfType<MonoBehaviour>().ToList();
            if (building) pendingAwake.AddRange(mbs);
            else if (!copy.IsPrefab)
            {
                foreach (var b in mbs) Fill(b);
                foreach (var b in mbs) AwakeAndEnable(b);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.selfActive = src.selfActive;
            map[src] = g;
            var st = (RectTransform)src.transform; var dt = (RectTransform)g.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta; dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax; dt.pivot = st.pivot;
            map[st] = dt;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g; g.comps.Add(n); n.OnAdded();
                if (n is MonoBehaviour b) behaviours.Add(b);
                map[c] = n; pairs.Add((c, n));
            }
            foreach (var ch in src.transform.children)
            {
                if (ch.go.destroyed) continue;
                var cc = CopyTree(ch.go, map, pairs);
                cc.transform.parentT = dt; dt.children.Add(cc.transform);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).en = fb.en;
            bool engine = IsEngineType(from.GetType());
            for (var ty = from.GetType(); ty != null && ty != typeof(MonoBehaviour) && ty != typeof(Behaviour) && ty != typeof(Component); ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic || f.IsLiteral || (!engine && !Serialized(f))) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
        }

        static object MapValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Events.UnityEventBase ev: return ev.Clone();
                case Array arr:
                    var na = (Array)arr.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(MapValue(na.GetValue(i), map), i);
                    return na;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in list) nl.Add(MapValue(e, map));
                    return nl;
                default: return v;
            }
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (b.destroyed || b.go is null || !b.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{b.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = b, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { co.done = true; Report(e); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                co.yieldFrame = Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds w: co.wait = 1; co.until = Time.t + w.seconds; return;
                    case WaitForEndOfFrame _: co.wait = 2; return;
                    case Coroutine c:
                        if (c.done) continue;
                        co.wait = 3; co.waitFor = c; return;
                    case IEnumerator e when !ReferenceEquals(e, top): co.stack.Push(e); continue;
                    default: co.wait = 0; return;
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                var b = co.owner;
                if (b.destroyed || !b.go.activeInHierarchy) { co.done = true; continue; }
                bool ready = co.wait switch
                {
                    0 => !endOfFrame && Time.frameCount > co.yieldFrame,
                    1 => !endOfFrame && Time.frameCount > co.yieldFrame && Time.t >= co.until - 1e-6,
                    2 => endOfFrame,
                    _ => !endOfFrame && co.waitFor.done,
                };
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
        internal static void StopCoroutine(MonoBehaviour b, IEnumerator e)
        {
            foreach (var c in coroutines) if (ReferenceEquals(c.owner, b) && ReferenceEquals(c.root, e)) c.done = true;
        }
        internal static void StopAllCoroutines(MonoBehaviour b)
        {
            foreach (var c in coroutines) if (ReferenceEquals(c.owner, b)) c.done = true;
        }

        // ---------------- invokes ----------------
        internal static void Invoke(MonoBehaviour b, string method, float time, float rate)
        {
            if (b.destroyed) return;
            if (Method(b.GetType(), method) == null) { Debug.LogError($"Trying to Invoke method: {b.GetType().Name}.{method} couldn't be called."); return; }
            invokes.Add(new InvokeEntry { owner = b, method = method, at = Time.t + Math.Max(0f, time), rate = rate, seq = ++invokeSeq });
        }
        internal static void CancelInvoke(MonoBehaviour b, string method)
        {
            foreach (var e in invokes) if (ReferenceEquals(e.owner, b) && (method == null || e.method == method)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        static void RunInvokes()
        {
            foreach (var e in invokes.Where(e => e.at <= Time.t + 1e-6).OrderBy(e => e.at).ThenBy(e => e.seq).ToArray())
            {
                int guard = 0;
                while (!e.cancelled && e.at <= Time.t + 1e-6 && guard++ < 1000)
                {
                    if (e.owner.destroyed) { e.cancelled = true; break; }
                    if (e.rate > 0f) e.at += e.rate; else e.cancelled = true;
                    Call(e.owner, e.method);
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---------------- scenes ----------------
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return; }
            pendingLoad = index;
        }

        internal static void ProcessPendingLoads()
        {
            int guard = 0;
            // In this stub, each scene load that requests another load during its build or
            // sceneLoaded handlers is processed in the same call, up to 10 loads. Any load
            // requested beyond that stays pending until the next call.
            while (pendingLoad >= 0 && guard++ < 10)
            {
                int idx = pendingLoad; pendingLoad = -1;
                FlushDestroys();
                foreach (var g in objects.ToArray())
                    if (!g.destroyed && g.transform.parentT is null && !g.dontDestroy) DestroyNow(g);
                Compact();
                activeScene = idx;
                Time.tsl = 0;
                building = true;
                pendingAwake.Clear();
                try { scenes[idx].build(); }
                catch (Exception e) { Report(e); }
                finally { building = false; }
                var list = pendingAwake.Where(b => !b.destroyed && !b.go.IsPrefab).ToList();
                pendingAwake.Clear();
                foreach (var b in list) Fill(b);
                foreach (var b in list) AwakeAndEnable(b);
                SceneManager.RaiseLoaded();
                FlushDestroys();
            }
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // ---------------- the frame ----------------
        internal static void Frame(float seconds)
        {
            ProcessPendingLoads();
            inFrame = true;
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.t += Time.deltaTime; Time.rt += seconds; Time.tsl += Time.deltaTime;
            Host.uptimeMs += (long)Math.Round(seconds * 1000.0);
            Input.BeginFrame(seconds);

            for (int pass = 0; pass < 10; pass++)
            {
                var toStart = behaviours.Where(b => !b.started && Runs(b)).ToList();
                if (toStart.Count == 0) break;
                foreach (var b in toStart) if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
            }
            // Unlike Unity, this loop never calls FixedUpdate on behaviours. Physics gets a single
            // step of the scaled frame time, not a series of fixedDeltaTime steps.
            Physics.Step(Time.deltaTime);
            foreach (var b in behaviours.ToArray()) if (b.started && Runs(b)) Call(b, "Update");

            foreach (var (o, at) in timedDestroys.ToArray())
                if (at <= Time.t + 1e-6) { timedDestroys.Remove((o, at)); Destroy(o, 0f); }
            RunCoroutines(false);
            RunInvokes();
            DG.Tweening.DOTween.Update();
            foreach (var b in behaviours.ToArray()) if (b.started && Runs(b)) Call(b, "LateUpdate");
            GUI.labels.Clear();
            foreach (var b in behaviours.ToArray()) if (b.started && Runs(b)) Call(b, "OnGUI");
            RunCoroutines(true);
            Input.EndFrame();
            FlushDestroys();
            ProcessPendingLoads();
            Compact();
            inFrame = false;
        }

        internal static void SendPause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && !b.go.IsPrefab && b.go.activeInHierarchy) Call(b, "OnApplicationPause", paused, true);
            FlushDestroys();
        }

        internal static void SendMessage(GameObject g, string method, object arg)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b && !b.destroyed) Call(b, method, arg, true);
        }
    }
}

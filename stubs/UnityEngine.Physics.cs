// Stand-in for the Unity engine's physics and camera, plainly: a collider is the box around its object's
// position (its lossy scale as size), a Rigidbody falls under gravity and rests on a non-trigger collider
// below it and is pushed out of one it has moved into (walls block it), OnCollisionEnter/OnTriggerEnter
// go to both objects when two boxes start to touch, raycasts hit the boxes; the camera projects
// orthographically around its position. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => (Rigidbody)Engine.GetComponentInParent(go, typeof(Rigidbody));
        internal virtual Bounds Box()
        {
            var s = transform.lossyScale;
            return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }
        internal bool Works => !destroyed && enabled && go.activeInHierarchy && !go.IsPrefab;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds Box()
        {
            var s = transform.lossyScale;
            var sz = Vector3.Scale(size, s);
            // The box follows position and scale but not rotation, so it stays axis-aligned when
            // the object turns. Unity's BoxCollider rotates with its transform.
            return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        internal override Bounds Box()
        {
            var s = transform.lossyScale;
            // The sphere is replaced by the cube around it, sized by the largest absolute scale
            // axis. For example, radius 0.5 with scale (1, 2, 1) gives a 2-unit cube. A ray or
            // body near a corner therefore touches it here, where Unity's round SphereCollider
            // would miss.
            float d = 2 * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(d, d, d));
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            float m = mass > 0 ? mass : 1f;
            // Velocity changes at once here. Unity applies added forces during its next physics
            // step, so a script reading velocity right after AddForce sees the new value in this
            // stub but the old one in Unity.
            velocity += mode switch
            {
                ForceMode.Force => force * (Time.fixedDeltaTime / m),
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / m,
                _ => force,
            };
        }
    }

    public struct Ray
    {
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy && !g.IsPrefab)
                .SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.Works).ToList();

        internal static void Reset() { touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        internal static void Step(float dt)
        {
            var cols = Colliders();
            if (dt > 0f)
            {
                var bodies = Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy && !g.IsPrefab)
                    .SelectMany(g => g.comps.OfType<Rigidbody>()).Where(r => !r.destroyed && !r.isKinematic).ToList();
                foreach (var rb in bodies)
                {
                    var t = rb.transform;
                    var own = cols.Where(c => !c.isTrigger && c.transform.IsChildOf(t)).ToList();
                    float bottom = own.Count > 0 ? own.Min(c => c.Box().min.y) : t.position.y;
                    var v = rb.velocity;
                    if (rb.useGravity) v += gravity * dt;
                    if (rb.drag > 0) v *= Math.Max(0f, 1f - rb.drag * dt);
                    t.position += v * dt;
                    if (v.y <= 0f && own.Count > 0)
                    {
                        foreach (var o in cols)
                        {
                            if (o.isTrigger || o.transform.IsChildOf(t)) continue;
                            var ob = o.Box();
                            foreach (var c in own)
                            {
                                var b = c.Box();
                                bool over = b.min.x < ob.max.x && b.max.x > ob.min.x && b.min.z < ob.max.z && b.max.z > ob.min.z;
                                if (over && b.min.y < ob.max.y && bottom >= ob.max.y - 1e-3f)
                                {
                                    t.position += new Vector3(0, ob.max.y - b.min.y, 0);
                                    v.y = 0f;
                                }
                            }
                        }
                    }
                    rb.velocity = v;
                    // a body overlapping a non-trigger collider (e.g. moved into it by its script) is
                    // pushed out the shortest way, as the engine's solver does: walls block it sideways
                    foreach (var o in cols)
                    {
                        if (o.isTrigger || o.transform.IsChildOf(t)) continue;
                        var ob = o.Box();
                        foreach (var c in own)
                        {
                            var b = c.Box();
                            Vector3 push = Vector3.zero; float least = float.PositiveInfinity;
                            for (int i = 0; i < 3; i++)
                            {
                                float lo = ob.max[i] - b.min[i], hi = b.max[i] - ob.min[i];
                                float pen = Math.Min(lo, hi);
                                if (pen <= 1e-3f) { least = float.NaN; break; }
                                if (pen < least) { least = pen; push = Vector3.zero; push[i] = lo < hi ? lo : -hi; }
                            }
                            if (float.IsNaN(least)) continue;
                            t.position += push;
                            var pv = rb.velocity;
                            for (int i = 0; i < 3; i++) if (push[i] != 0f && pv[i] * push[i] < 0f) pv[i] = 0f;
                            rb.velocity = pv;
                        }
                    }
                }
            }
            // contacts: a pair that starts to touch sends its event to both objects
            var now = new HashSet<(Collider, Collider)>();
            var boxes = cols.Select(c => c.Box()).ToList();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (ReferenceEquals(cols[i].go, cols[j].go) || !Touch(boxes[i], boxes[j])) continue;
                    var key = (cols[i], cols[j]);
                    now.Add(key);
                    // Any two touching colliders on different objects get events here, even when
                    // neither has a Rigidbody. Unity needs a Rigidbody on at least one side. Only
                    // Enter messages are sent, never the Stay or Exit messages that Unity also
                    // sends.
                    if (!touching.Contains(key)) Enter(cols[i], cols[j]);
                }
            touching = now;
        }

        static bool Touch(Bounds a, Bounds b)
        {
            const float e = 1e-4f;
            return a.min.x <= b.max.x + e && a.max.x >= b.min.x - e && a.min.y <= b.max.y + e && a.max.y >= b.min.y - e
                && a.min.z <= b.max.z + e && a.max.z >= b.min.z - e;
        }

        static void Enter(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
            else
            {
                var rv = (a.attachedRigidbody?.velocity ?? Vector3.zero) - (b.attachedRigidbody?.velocity ?? Vector3.zero);
                Send(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = rv });
                Send(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = -rv });
            }
        }

        static void Send(Collider self, string msg, object arg)
        {
            if (self.destroyed) return;
            Engine.SendMessage(self.go, msg, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.go, self.go)) Engine.SendMessage(rb.go, msg, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -5)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if (((1 << c.go.layer) & layerMask) == 0) continue;
                // A ray that starts inside a box still hits it here, at distance 0 with a zero
                // normal, because tmin stays 0 and no axis is chosen. Unity's Raycast does not
                // report a collider that contains the ray's origin.
                if (Slab(ray, c.Box(), out float d, out Vector3 n) && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n };
                }
            }
            return hitInfo.collider is not null;
        }

        static bool Slab(Ray r, Bounds b, out float dist, out Vector3 normal)
        {
            float tmin = 0f, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
            dist = 0; normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            if (axis >= 0) { var nv = Vector3.zero; nv[axis] = sign; normal = nv; }
            return true;
        }
    }

    public class Camera : Behaviour
    {
        // The camera tagged MainCamera.
        public static Camera main => Engine.objects
            .Where(g => !g.destroyed && !g.IsPrefab && g.tag == "MainCamera" && g.activeInHierarchy)
            .SelectMany(g => g.comps.OfType<Camera>()).FirstOrDefault(c => !c.destroyed && c.en);
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(l.x / (2 * orthographicSize * aspect) + 0.5f, l.y / (2 * orthographicSize) + 0.5f, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var l = new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v) => new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
    }
}

// Stand-in for Unity's Physics, Collider, BoxCollider, Rigidbody and RaycastHit: only the members this
// project calls (not Unity's code). Plain physics: every collider is taken as its world axis-aligned bounds, so
// the rotation of colliders is left out of collisions; bodies do not turn (angularVelocity is only kept).
// As Unity, trigger messages need a Rigidbody (kinematic or not) on at least one of the two colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // World axis-aligned box; a plain collider is a point at its position.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // The Rigidbody on this object or the nearest parent that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The world axis-aligned box around a local box placed by the transform (position, rotation, scale).
        internal Bounds WorldBounds(Vector3 localCenter, Vector3 localSize)
        {
            return Physics.TransformBox(transform, localCenter, localSize);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return WorldBounds(center, size); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        // Deceleration (m/s^2) of a body sliding on what it rests on, and the speed under which it stops.
        const float Friction = 5f;
        const float RestSpeed = 0.05f;
        const float Skin = 1E-04f;

        static readonly Dictionary<Pair, bool> overlaps = new Dictionary<Pair, bool>();

        // ---- ray casts ----

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        // Every enabled collider of an active object the ray enters within distance (not those it starts in), nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = ray.direction;
            if (dir.sqrMagnitude < 1E-10f)
            {
                return hits.ToArray();
            }
            foreach (Collider c in Colliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                Bounds b = c.bounds;
                float near;
                int axis;
                if (!RayBox(ray.origin, dir, b.min, b.max, out near, out axis) || near < 0f || near > distance)
                {
                    continue;
                }
                RaycastHit hit = new RaycastHit();
                hit.collider = c;
                hit.distance = near;
                hit.point = ray.origin + dir * near;
                Vector3 normal = Vector3.zero;
                normal[axis] = dir[axis] > 0f ? -1f : 1f;
                hit.normal = normal;
                hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Slab test of a ray against a box: near = distance along dir where it enters (negative when it starts inside),
        // axis = the axis of the face it enters by.
        internal static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float near, out int axis)
        {
            near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1E-12f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i];
                float t2 = (max[i] - origin[i]) / dir[i];
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = Math.Min(far, t2);
            }
            return near <= far && far >= 0f;
        }

        internal static Bounds TransformBox(Transform transform, Vector3 localCenter, Vector3 localSize)
        {
            Vector3 scale = transform.lossyScale;
            Quaternion rotation = transform.rotation;
            Vector3 center = transform.position + rotation * Vector3.Scale(localCenter, scale);
            Vector3 half = Vector3.Scale(localSize, scale) * 0.5f;
            Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
            Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
            Vector3 az = rotation * new Vector3(0f, 0f, half.z);
            Vector3 extents = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(center, extents * 2f);
        }

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = o as Collider;
                if (c != null && c.enabled)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        // ---- host hooks ----

        // A mouse press: OnMouseDown to the object of the nearest collider under the pointer, seen from Camera.main.
        internal static void SendMouseDown(Vector3 screenPosition)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            RaycastHit hit;
            if (Raycast(cam.ScreenPointToRay(screenPosition), out hit, Mathf.Infinity, DefaultRaycastLayers))
            {
                Host.SendMessage(hit.collider.gameObject, "OnMouseDown", null);
            }
        }

        // One fixed step: move the bodies, then the trigger messages.
        internal static void Simulate(float dt)
        {
            List<Part> parts = new List<Part>();
            foreach (Collider c in Colliders())
            {
                parts.Add(new Part { Collider = c, Owner = c.attachedRigidbody, Bounds = c.bounds });
            }

            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
            {
                Rigidbody body = o as Rigidbody;
                if (body != null && !body.isKinematic)
                {
                    Move(body, dt, parts);
                }
            }

            Triggers(parts);
        }

        // A collider with its Rigidbody and its bounds in this step.
        class Part
        {
            public Collider Collider;
            public Rigidbody Owner;
            public Bounds Bounds;
        }

        static void Move(Rigidbody body, float dt, List<Part> parts)
        {
            if (body.useGravity)
            {
                body.velocity += Gravity * dt;
            }

            List<Part> own = new List<Part>();
            List<Part> others = new List<Part>();
            foreach (Part p in parts)
            {
                if (p.Owner == body)
                {
                    own.Add(p);
                }
                else if (!p.Collider.isTrigger)
                {
                    others.Add(p);
                }
            }

            bool grounded = false;
            int[] order = { 1, 0, 2 };
            foreach (int axis in order)
            {
                float delta = body.velocity[axis] * dt;
                if (delta == 0f)
                {
                    continue;
                }
                Part blocker = null;
                foreach (Part mine in own)
                {
                    if (mine.Collider.isTrigger)
                    {
                        continue;
                    }
                    foreach (Part other in others)
                    {
                        float allowed = Sweep(mine.Bounds, other.Bounds, axis, delta);
                        if (Math.Abs(allowed) < Math.Abs(delta))
                        {
                            delta = allowed;
                            blocker = other;
                        }
                    }
                }
                Vector3 step = Vector3.zero;
                step[axis] = delta;
                body.transform.position += step;
                foreach (Part mine in own)
                {
                    mine.Bounds.center += step;
                }
                if (blocker != null)
                {
                    if (axis == 1 && body.velocity.y < 0f)
                    {
                        grounded = true;
                    }
                    if (blocker.Owner != null && !blocker.Owner.isKinematic)
                    {
                        Hand(body, blocker.Owner, axis);
                    }
                    else
                    {
                        Vector3 v = body.velocity;
                        v[axis] = 0f;
                        body.velocity = v;
                    }
                }
            }

            if (grounded)
            {
                Vector3 v = body.velocity;
                Vector3 flat = new Vector3(v.x, 0f, v.z);
                float speed = flat.magnitude;
                float slowed = speed - Friction * dt;
                flat = slowed <= RestSpeed ? Vector3.zero : flat * (slowed / speed);
                body.velocity = new Vector3(flat.x, v.y, flat.z);
                float spin = body.angularVelocity.magnitude;
                body.angularVelocity = spin - Friction * dt <= RestSpeed ? Vector3.zero : body.angularVelocity * ((spin - Friction * dt) / spin);
            }
        }

        // How far box a may go along axis (by delta at most) before it touches b; delta when b is not in the way.
        static float Sweep(Bounds a, Bounds b, int axis, float delta)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (i != axis && (amin[i] >= bmax[i] - Skin || amax[i] <= bmin[i] + Skin))
                {
                    return delta;
                }
            }
            if (delta > 0f)
            {
                float gap = bmin[axis] - amax[axis];
                return gap >= -Skin && gap < delta ? Math.Max(gap, 0f) : delta;
            }
            float gapDown = amin[axis] - bmax[axis];
            return gapDown >= -Skin && gapDown < -delta ? -Math.Max(gapDown, 0f) : delta;
        }

        // The mover hands its velocity along axis to the body it runs into, keeping what momentum is left (no bounce).
        static void Hand(Rigidbody mover, Rigidbody hit, int axis)
        {
            Vector3 v = mover.velocity;
            Vector3 w = hit.velocity;
            float speed = v[axis];
            if (mover.mass >= hit.mass)
            {
                w[axis] = speed;
                v[axis] = speed * (mover.mass - hit.mass) / mover.mass;
            }
            else
            {
                w[axis] = speed * mover.mass / hit.mass;
                v[axis] = 0f;
            }
            mover.velocity = v;
            hit.velocity = w;
        }

        // ---- triggers ----

        // Pairs with a trigger that overlap, where at least one side has a Rigidbody (as Unity): Enter, Stay, Exit
        // to both objects (and to the object of a collider's Rigidbody when that is another one).
        static void Triggers(List<Part> parts)
        {
            Dictionary<Pair, bool> now = new Dictionary<Pair, bool>();
            foreach (Part a in parts)
            {
                if (!a.Collider.isTrigger)
                {
                    continue;
                }
                foreach (Part b in parts)
                {
                    if (b == a || (a.Owner == null && b.Owner == null) || (a.Owner != null && a.Owner == b.Owner))
                    {
                        continue;
                    }
                    if (Overlap(a.Bounds, b.Bounds))
                    {
                        now[new Pair(a.Collider, b.Collider)] = true;
                    }
                }
            }

            List<Pair> ended = new List<Pair>();
            foreach (Pair p in overlaps.Keys)
            {
                if (!now.ContainsKey(p))
                {
                    ended.Add(p);
                }
            }
            foreach (Pair p in ended)
            {
                overlaps.Remove(p);
                // a destroyed side ends the pair without a message
                if (p.A != null && p.B != null)
                {
                    Message(p, "OnTriggerExit");
                }
            }
            foreach (Pair p in now.Keys)
            {
                if (p.A == null || p.B == null)
                {
                    continue;
                }
                bool stay = overlaps.ContainsKey(p);
                overlaps[p] = true;
                Message(p, stay ? "OnTriggerStay" : "OnTriggerEnter");
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
        }

        static void Message(Pair p, string name)
        {
            Tell(p.A, p.B, name);
            if (p.A != null && p.B != null)
            {
                Tell(p.B, p.A, name);
            }
        }

        static void Tell(Collider self, Collider other, string name)
        {
            if (self == null)
            {
                return;
            }
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            Host.SendMessage(go, name, other);
            if (body != null && body.gameObject != go)
            {
                Host.SendMessage(body.gameObject, name, other);
            }
        }

        // Clears the trigger overlaps kept between steps (Host.Reset).
        internal static void Reset()
        {
            overlaps.Clear();
        }

        // An unordered pair of colliders.
        struct Pair : IEquatable<Pair>
        {
            public readonly Collider A;
            public readonly Collider B;

            public Pair(Collider a, Collider b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B)) || (ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A));
            }

            public override bool Equals(object obj) { return obj is Pair && Equals((Pair)obj); }

            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(A) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(B);
            }
        }
    }
}

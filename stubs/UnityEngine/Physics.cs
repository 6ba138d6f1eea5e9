// Stand-in for the Unity engine: colliders as world boxes, raycasts, plain rigidbody motion, trigger/collision and mouse messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Treats every collider as a world-aligned box holding the eight transformed corners of its
    /// local box. Physics.Step first applies constant forces and moves rigidbodies. It then tests
    /// overlapping boxes that involve at least one rigidbody and pushes non-trigger pairs apart.
    /// Comparing this step's touching pairs with the last step's chooses Enter, Stay or Exit
    /// messages. MouseEvents casts the pointer ray from the main camera to send the OnMouse
    /// messages.
    /// </summary>
    public struct LayerMask
    {
        // Layer names: Unity's built-in ones; a scene adds its own through Host.LayerNames.
        internal static readonly Dictionary<string, int> Names = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        public static int NameToLayer(string layerName) { int i; return Names.TryGetValue(layerName, out i) ? i : -1; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        // The collider's shape in its own space, before the transform.
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }
        public Bounds bounds { get { return Physics.WorldBox(transform, LocalBox); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A sphere is treated as its bounding cube, unlike Unity, which tests the true sphere.
        /// </summary>
        internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds LocalBox
        {
            get
            {
                Vector3 s = Vector3.one * radius * 2f;
                s[direction] = Mathf.Max(height, radius * 2f);
                // A capsule is treated as a box along its axis, unlike Unity's rounded shape.
                return new Bounds(center, s);
            }
        }
    }

    /// <summary>
    /// A mesh collider is a unit cube around its transform here; Unity uses the mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        Vector3 force;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool freezeRotation { get; set; }
        bool sleeping;

        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            sleeping = false;
            switch (mode)
            {
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
                case ForceMode.Acceleration: force += f * mass; break;
                default: force += f; break;
            }
        }
        public void AddRelativeForce(Vector3 f) { AddForce(transform.TransformDirection(f), ForceMode.Force); }
        public void AddRelativeForce(Vector3 f, ForceMode mode) { AddForce(transform.TransformDirection(f), mode); }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            // Torque goes straight into angular velocity, ignoring mass and inertia, unlike Unity.
            angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? torque : torque * Time.fixedDeltaTime;
        }

        internal void Step(float dt)
        {
            if (isKinematic || sleeping) { force = Vector3.zero; return; }
            Vector3 v = velocity + force / mass * dt;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            velocity = v;
            force = Vector3.zero;
            transform.position += v * dt;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 0f)
            {
                angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
                float deg = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(deg, angularVelocity.normalized) * transform.rotation;
            }
        }
    }

    // Pushes its rigidbody every fixed step.
    public class ConstantForce : Behaviour
    {
        public Vector3 force { get; set; }
        public Vector3 relativeForce { get; set; }
        public Vector3 torque { get; set; }
        public Vector3 relativeTorque { get; set; }

        internal void Apply()
        {
            var rb = GetComponent<Rigidbody>();
            if (rb == null) return;
            rb.AddForce(force);
            rb.AddRelativeForce(relativeForce);
            rb.AddTorque(torque + transform.TransformDirection(relativeTorque));
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static Bounds WorldBox(Transform t, Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            var b = new Bounds(t.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            return b;
        }

        static IEnumerable<Collider> Colliders()
        {
            foreach (var c in Lifecycle.Live.OfType<Collider>().ToArray())
                if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy) yield return c;
        }

        internal static bool Cast(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Bounds b = c.bounds;
            float d;
            // As Unity: a ray that starts inside a collider does not detect it.
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > maxDistance) return false;
            Vector3 p = ray.GetPoint(d);
            Vector3 n = -ray.direction;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float toMin = Mathf.Abs(p[i] - b.min[i]), toMax = Mathf.Abs(p[i] - b.max[i]);
                if (toMin < best) { best = toMin; n = Vector3.zero; n[i] = -1f; }
                if (toMax < best) { best = toMax; n = Vector3.zero; n[i] = 1f; }
            }
            hit = new RaycastHit { point = p, normal = n, distance = d, collider = c };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit h;
                if (Cast(c, ray, maxDistance, out h)) hits.Add(h);
            }
            // Hits are sorted nearest first here; Unity's RaycastAll gives no set order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

        // ---- the fixed step: motion, then trigger and collision messages from box overlaps ----
        struct Pair : IEquatable<Pair>
        {
            public Collider a, b;
            public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
            public override int GetHashCode() { return a.GetInstanceID() * 7919 + b.GetInstanceID(); }
        }
        static HashSet<Pair> touching = new HashSet<Pair>();
        static readonly Dictionary<Pair, bool> pairIsTrigger = new Dictionary<Pair, bool>();

        internal static void Step(float dt)
        {
            foreach (var cf in Lifecycle.Live.OfType<ConstantForce>().ToArray())
                if (cf.IsActiveAndEnabled) cf.Apply();
            foreach (var rb in Lifecycle.Live.OfType<Rigidbody>().ToArray())
                if (!rb.destroyed && rb.gameObject.activeInHierarchy) rb.Step(dt);

            var cols = Colliders().ToArray();
            var boxes = cols.Select(c => c.bounds).ToArray();
            var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<Pair>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rbb = bodies[j];
                    if (ra == null && rbb == null) continue;
                    if (ra != null && ra == rbb) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra != null && !ra.isKinematic, dynB = rbb != null && !rbb.isKinematic;
                    if (!trigger && !dynA && !dynB) continue;
                    var p = a.GetInstanceID() < b.GetInstanceID() ? new Pair { a = a, b = b } : new Pair { a = b, b = a };
                    now.Add(p);
                    pairIsTrigger[p] = trigger;
                    if (!trigger) Separate(a, b, boxes[i], boxes[j], dynA, dynB);
                }
            foreach (var p in now) Notify(p, touching.Contains(p) ? "Stay" : "Enter");
            foreach (var p in touching) if (!now.Contains(p)) Notify(p, "Exit");
            foreach (var p in touching) if (!now.Contains(p)) pairIsTrigger.Remove(p);
            touching = now;
        }

        // Pushes the moving body out of the other along the axis of least overlap and stops it on that axis.
        static void Separate(Collider a, Collider b, Bounds ba, Bounds bb, bool dynA, bool dynB)
        {
            int axis = 0;
            float depth = float.MaxValue, sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                float push = bb.max[i] - ba.min[i], pull = ba.max[i] - bb.min[i];
                if (push < depth) { depth = push; axis = i; sign = 1f; }
                if (pull < depth) { depth = pull; axis = i; sign = -1f; }
            }
            // When both bodies are dynamic, only a is moved here, while Unity moves both.
            Rigidbody mover = dynA ? a.attachedRigidbody : b.attachedRigidbody;
            if (!dynA) sign = -sign;
            Vector3 offset = Vector3.zero;
            offset[axis] = sign * depth;
            mover.transform.position += offset;
            Vector3 v = mover.velocity;
            if (v[axis] * sign < 0) { v[axis] = 0f; mover.velocity = v; }
        }

        static void Notify(Pair p, string phase)
        {
            if (p.a.destroyed || p.b.destroyed) return;
            if (pairIsTrigger[p])
            {
                Send(p.a, "OnTrigger" + phase, p.b);
                Send(p.b, "OnTrigger" + phase, p.a);
            }
            else
            {
                Send(p.a, "OnCollision" + phase, MakeCollision(p.a, p.b));
                Send(p.b, "OnCollision" + phase, MakeCollision(p.b, p.a));
            }
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            Vector3 vs = rs == null ? Vector3.zero : rs.velocity, vo = ro == null ? Vector3.zero : ro.velocity;
            Bounds overlapSelf = self.bounds, overlapOther = other.bounds;
            Vector3 point = (overlapSelf.ClosestPoint(overlapOther.center) + overlapOther.ClosestPoint(overlapSelf.center)) * 0.5f;
            return new Collision
            {
                collider = other,
                relativeVelocity = vo - vs,
                contacts = new[] { new ContactPoint { point = point, normal = (overlapSelf.center - overlapOther.center).normalized, thisCollider = self, otherCollider = other } }
            };
        }

        static void Send(Collider c, string message, object arg)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            c.gameObject.Deliver(message, arg);
            var rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject && rb.gameObject.activeInHierarchy) rb.gameObject.Deliver(message, arg);
        }

        // ---- OnMouse messages from the pointer, through the main camera ----
        static GameObject mouseOver, mouseDown;

        internal static void MouseEvents()
        {
            Camera cam = Camera.main;
            GameObject over = null;
            // The pointer is tested only while button 0 is held or just released. Unity also
            // raises OnMouseEnter, Over and Exit while the pointer merely hovers.
            if (cam != null && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
            {
                RaycastHit hit;
                if (Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane, cam.eventMask & DefaultRaycastLayers))
                    over = hit.collider.gameObject;
            }
            if (mouseOver != over)
            {
                if (mouseOver != null) mouseOver.Deliver("OnMouseExit", null);
                if (over != null) over.Deliver("OnMouseEnter", null);
                mouseOver = over;
            }
            if (Input.GetMouseButtonDown(0))
            {
                mouseDown = over;
                if (over != null) over.Deliver("OnMouseDown", null);
            }
            else if (Input.GetMouseButton(0) && mouseDown != null) mouseDown.Deliver("OnMouseDrag", null);
            if (over != null) over.Deliver("OnMouseOver", null);
            if (Input.GetMouseButtonUp(0) && mouseDown != null)
            {
                GameObject down = mouseDown;
                mouseDown = null;
                down.Deliver("OnMouseUp", null);
                if (down == over) down.Deliver("OnMouseUpAsButton", null);
            }
        }

        internal static void Reset()
        {
            touching.Clear();
            pairIsTrigger.Clear();
            mouseOver = mouseDown = null;
        }
    }
}

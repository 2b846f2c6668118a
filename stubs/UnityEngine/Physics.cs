// Stand-in for the Unity engine: physics without a dynamics engine. Colliders have world
// bounds (axis-aligned boxes), queries sweep rays and spheres against them, each fixed step sends
// trigger and collision messages for overlaps, non-kinematic rigidbodies fall until they rest on
// a solid collider, and CharacterController.Move slides along solid colliders. Layer names come
// from ProjectSettings/TagManager.json beside the game. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Queries, contact messages and body motion all read one list of enabled colliders on active
    /// objects and compare world axis-aligned boxes, so a rotated box collider is tested as the box
    /// that encloses it. Raycasts and sphere casts go through one sweep that asks each collider for
    /// its entry distance, filters by layer and trigger rules and sorts hits by distance. Each
    /// fixed step first moves the free bodies, then gathers overlapping pairs and compares them
    /// with the previous step's pairs, kept in a static dictionary, to choose Enter, Stay or Exit.
    /// Pairs passed to IgnoreCollision sit in a static set that contacts, body motion and
    /// controller moves all skip.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public struct LayerMask
    {
        static string[] s_Names;
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>Layer names by number: the game's TagManager.json, or Unity's built-in layers plus "Interact" at 8.</summary>
        static string[] Names
        {
            get
            {
                if (s_Names != null) return s_Names;
                string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.json");
                if (File.Exists(file))
                    s_Names = JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("layers").EnumerateArray().Select(e => e.GetString()).ToArray();
                else
                    s_Names = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Interact" };
                return s_Names;
            }
        }
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Names, layerName);
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
                if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The rigidbody on this object or the nearest parent with one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
        public Bounds bounds { get { return WorldBounds(); } }

        /// <summary>The collider's box in local space (a point for a bare Collider).</summary>
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.zero); } }

        /// <summary>World bounds: the local box's corners through the transform (rotation folds into the box).</summary>
        internal virtual Bounds WorldBounds()
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Bounds local = LocalBox;
            Vector3 min = Vector3.one * float.MaxValue, max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 p = m.MultiplyPoint3x4(corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return Physics.Box(min, max);
        }

        /// <summary>An upright capsule's box (capsules and character controllers ignore rotation).</summary>
        internal Bounds Upright(Vector3 center, float radius, float height)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            float half = Mathf.Max(height * 0.5f * Mathf.Abs(s.y), r);
            return new Bounds(transform.TransformPoint(center), new Vector3(r, half, r) * 2);
        }

        /// <summary>
        /// Sweeps a sphere of radius r from o along the unit direction d: the distance to first
        /// contact, a negative value when it starts inside, NaN when it misses.
        /// </summary>
        internal virtual float Cast(Vector3 o, Vector3 d, float r, out Vector3 normal, out Vector3 point)
        {
            // Box colliders are cast against their world axis-aligned box, and sphere casts
            // against that box grown by the radius with square corners, whereas Unity tests the
            // oriented box and a rounded sweep.
            Bounds b = bounds;
            Vector3 min = b.min - Vector3.one * r, max = b.max + Vector3.one * r;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = 0;
            normal = point = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return float.NaN;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (Mathf.Min(t1, t2) > enter)
                {
                    enter = Mathf.Min(t1, t2);
                    axis = i;
                }
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            if (enter > exit || exit < 0) return float.NaN;
            if (enter < 0) return -1;
            normal[axis] = d[axis] > 0 ? -1 : 1;
            point = b.ClosestPoint(o + d * enter);
            return enter;
        }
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

        float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
        internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2); }

        internal override float Cast(Vector3 o, Vector3 d, float r, out Vector3 normal, out Vector3 point)
        {
            Vector3 c = transform.TransformPoint(center), oc = o - c;
            float reach = WorldRadius + r, b = Vector3.Dot(oc, d), k = oc.sqrMagnitude - reach * reach;
            normal = point = Vector3.zero;
            if (k < 0) return -1;
            float disc = b * b - k;
            if (disc < 0 || b > 0) return float.NaN;
            float t = -b - Mathf.Sqrt(disc);
            normal = (o + d * t - c).normalized;
            point = c + normal * WorldRadius;
            return t;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>
        /// Capsule bounds here ignore rotation, and casts fall back to the box test, unlike Unity,
        /// which tests the true capsule shape.
        /// </summary>
        internal override Bounds WorldBounds() { return Upright(center, radius, height); }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float stepOffset { get; set; } = 0.3f;
        /// <summary>
        /// Nothing in this stub reads slopeLimit, while Unity's controller won't climb slopes
        /// steeper than it.
        /// </summary>
        public float slopeLimit { get; set; } = 45f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        internal override Bounds WorldBounds() { return Upright(center, radius, height); }

        /// <summary>
        /// Moves by motion: each horizontal axis stops at the first solid collider ahead (one whose
        /// top is within stepOffset is stepped onto), then the vertical move stops on the top of
        /// a collider below or under one above. Touched colliders get OnControllerColliderHit.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            const float eps = 1e-4f;
            Vector3 start = transform.position, off = Vector3.zero;
            Bounds box = bounds;
            var solids = Physics.LiveColliders().Where(c => !c.isTrigger && !c.transform.IsChildOf(transform) && !Physics.IsIgnored(this, c))
                                               .Select(c => new KeyValuePair<Collider, Bounds>(c, c.bounds)).ToList();
            var hits = new List<ControllerColliderHit>();
            CollisionFlags flags = CollisionFlags.None;
            foreach (int axis in new[] { 0, 2 })
            {
                float d = motion[axis], allowed = d, rise = 0;
                if (d == 0) continue;
                Vector3 lo = box.min + off, hi = box.max + off;
                Collider blocker = null;
                foreach (var s in solids)
                {
                    Vector3 cmin = s.Value.min, cmax = s.Value.max;
                    int other = 2 - axis;
                    if (!(lo.y < cmax.y - eps && hi.y > cmin.y + eps && lo[other] < cmax[other] - eps && hi[other] > cmin[other] + eps)) continue;
                    float gap = d > 0 ? cmin[axis] - hi[axis] : lo[axis] - cmax[axis];
                    if (gap < -eps || gap >= Mathf.Abs(d)) continue;
                    if (cmax.y - lo.y <= stepOffset) { rise = Mathf.Max(rise, cmax.y - lo.y); continue; }
                    if (Mathf.Max(gap, 0) < Mathf.Abs(allowed))
                    {
                        allowed = Mathf.Sign(d) * Mathf.Max(gap, 0);
                        blocker = s.Key;
                    }
                }
                off[axis] += allowed;
                off.y += rise;
                if (blocker == null) continue;
                flags |= CollisionFlags.Sides;
                Vector3 n = Vector3.zero;
                n[axis] = -Mathf.Sign(d);
                hits.Add(new ControllerColliderHit(blocker, box.center + off - n * (box.extents[axis]), n, motion));
            }
            float dy = motion.y;
            if (dy != 0)
            {
                Vector3 lo = box.min + off, hi = box.max + off;
                float limit = dy;
                Collider touched = null;
                foreach (var s in solids)
                {
                    Vector3 cmin = s.Value.min, cmax = s.Value.max;
                    if (!(lo.x < cmax.x - eps && hi.x > cmin.x + eps && lo.z < cmax.z - eps && hi.z > cmin.z + eps)) continue;
                    if (dy < 0 && cmax.y <= lo.y + Mathf.Max(stepOffset, eps) && cmax.y >= lo.y + limit)
                    {
                        limit = cmax.y - lo.y;
                        touched = s.Key;
                    }
                    else if (dy > 0 && cmin.y >= hi.y - eps && cmin.y <= hi.y + limit)
                    {
                        limit = Mathf.Max(cmin.y - hi.y, 0);
                        touched = s.Key;
                    }
                }
                off.y += limit;
                if (touched != null)
                {
                    flags |= dy < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                    Vector3 n = dy < 0 ? Vector3.up : Vector3.down;
                    hits.Add(new ControllerColliderHit(touched, box.center + off - n * box.extents.y, n, motion));
                }
            }
            transform.position = start + off;
            velocity = Time.deltaTime > 0 ? off / Time.deltaTime : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            collisionFlags = flags;
            foreach (ControllerColliderHit hit in hits)
                Engine.SendToObject(gameObject, "OnControllerColliderHit", hit);
            return flags;
        }
    }

    public class ControllerColliderHit
    {
        internal ControllerColliderHit(Collider collider, Vector3 point, Vector3 normal, Vector3 motion)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            moveDirection = motion.normalized;
        }
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Vector3 moveDirection { get; }
    }

    public class Collision
    {
        internal Collision(Collider other, Collider self)
        {
            collider = other;
            Rigidbody a = other.attachedRigidbody, b = self.attachedRigidbody;
            relativeVelocity = (b != null ? b.velocity : Vector3.zero) - (a != null ? a.velocity : Vector3.zero);
        }
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Vector3 relativeVelocity { get; }
    }

    public class Rigidbody : Component
    {
        internal Vector3 m_Acceleration;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        /// <summary>
        /// Bodies here never rotate and angularDrag is not read; Unity applies it to angular
        /// velocity.
        /// </summary>
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        /// <summary>Impulse and VelocityChange act at once; Force and Acceleration over the next fixed step. Kinematic bodies ignore forces.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Force: m_Acceleration += force / mass; break;
                default: m_Acceleration += force; break;
            }
        }

        /// <summary>The top of this body's ragdoll: the highest transform above it (or itself) with a Rigidbody.</summary>
        internal Transform Group
        {
            get
            {
                Transform top = transform;
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() != null) top = t;
                return top;
            }
        }
    }

    /// <summary>
    /// Joints here only hold their settings: no code in this stub reads them, so connected bodies
    /// move independently, unlike Unity, where joints constrain them and break past breakForce.
    /// </summary>
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
    }

    public class CharacterJoint : Joint
    {
        public bool enableProjection { get; set; }
    }

    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float damper { get; set; } = 0.2f;
        public float maxDistance { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers = true;
        static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();
        static Dictionary<(int, int), Contact> s_Contacts = new Dictionary<(int, int), Contact>();

        sealed class Contact
        {
            public Collider A, B;
            public bool Trigger;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = Sweep(origin, 0, direction, maxDistance, layerMask, queryTriggerInteraction, false).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Sweep(origin, 0, direction, maxDistance, layerMask, queryTriggerInteraction, false).ToArray();
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = Sweep(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction, false).FirstOrDefault();
            return hitInfo.collider != null;
        }

        /// <summary>Like Unity, colliders the sphere already overlaps are reported at distance 0 with a zero point.</summary>
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int n = 0;
            foreach (RaycastHit hit in Sweep(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction, true))
                if (n < results.Length) results[n++] = hit;
            return n;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) s_Ignored.Add(Key(collider1, collider2));
            else s_Ignored.Remove(Key(collider1, collider2));
        }

        internal static bool IsIgnored(Collider a, Collider b) { return s_Ignored.Contains(Key(a, b)); }
        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }
        internal static Bounds Box(Vector3 min, Vector3 max) { return new Bounds((min + max) * 0.5f, max - min); }
        static bool Overlap(Bounds a, Bounds b, float margin)
        {
            return a.min.x < b.max.x + margin && a.max.x > b.min.x - margin && a.min.y < b.max.y + margin
                && a.max.y > b.min.y - margin && a.min.z < b.max.z + margin && a.max.z > b.min.z - margin;
        }

        /// <summary>Enabled colliders on active objects of the loaded scenes.</summary>
        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    list.AddRange(go.GetComponents<Collider>().Where(c => c.enabled));
            return list;
        }

        /// <summary>Hits of a ray (radius 0) or sphere sweep, nearest first. A start inside a collider is no hit, unless startOverlaps.</summary>
        static IEnumerable<RaycastHit> Sweep(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask,
            QueryTriggerInteraction query, bool startOverlaps)
        {
            Vector3 d = direction.normalized;
            bool triggers = query == QueryTriggerInteraction.Collide || query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            var hits = new List<RaycastHit>();
            if (d == Vector3.zero) return hits;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !triggers) continue;
                float t = c.Cast(origin, d, radius, out Vector3 normal, out Vector3 point);
                if (t < 0 && startOverlaps) hits.Add(new RaycastHit { collider = c, normal = -d });
                else if (t >= 0 && t <= maxDistance) hits.Add(new RaycastHit { collider = c, point = point, normal = normal, distance = t });
            }
            return hits.OrderBy(h => h.distance);
        }

        /// <summary>One fixed step: rigidbodies move, then trigger and collision messages for what overlaps.</summary>
        internal static void Step(float dt)
        {
            List<Collider> live = LiveColliders();
            var rb = live.ToDictionary(c => c, c => c.attachedRigidbody);
            MoveBodies(live, rb, dt);
            var box = live.ToDictionary(c => c, c => c.bounds);
            var group = live.ToDictionary(c => c, c => rb[c] != null ? rb[c].Group : c.transform);
            var now = new Dictionary<(int, int), Contact>();
            foreach (Collider a in live)
            {
                if (rb[a] == null && !(a is CharacterController)) continue;
                foreach (Collider b in live)
                {
                    bool trigger = a.isTrigger || b.isTrigger;
                    (int, int) key = Key(a, b);
                    if (a == b || now.ContainsKey(key) || s_Ignored.Contains(key) || rb[a] == rb[b] && rb[a] != null) continue;
                    // Kinematic bodies count as bodies here, so a kinematic collider touching a
                    // static or another kinematic one gets collision messages, which Unity does
                    // not send.
                    if (!trigger && (rb[a] == null && rb[b] == null || a.transform.IsChildOf(group[b]) || b.transform.IsChildOf(group[a]))) continue;
                    if (Overlap(box[a], box[b], trigger ? 0f : 1e-3f))
                        now[key] = new Contact { A = a, B = b, Trigger = trigger };
                }
            }
            var old = s_Contacts;
            s_Contacts = now;
            foreach (var pair in old)
                if (!now.ContainsKey(pair.Key)) Notify(pair.Value, "Exit");
            foreach (var pair in now)
                Notify(pair.Value, old.ContainsKey(pair.Key) ? "Stay" : "Enter");
        }

        static void Notify(Contact contact, string phase)
        {
            string message = (contact.Trigger ? "OnTrigger" : "OnCollision") + phase;
            Send(contact.A, contact.B, message, contact.Trigger);
            Send(contact.B, contact.A, message, contact.Trigger);
        }

        /// <summary>To the collider's object, and to its rigidbody's object when that is another one.</summary>
        static void Send(Collider self, Collider other, string message, bool trigger)
        {
            object arg = trigger ? (object)other : new Collision(other, self);
            Engine.SendToObject(self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, message, arg);
        }

        /// <summary>
        /// Non-kinematic bodies take gravity, forces and drag, then move axis by axis (y first),
        /// stopping at solid colliders outside their own ragdoll; friction slows them on the ground.
        /// </summary>
        static void MoveBodies(List<Collider> live, Dictionary<Collider, Rigidbody> rb, float dt)
        {
            var targets = new List<KeyValuePair<Rigidbody, Vector3>>();
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.activeInHierarchy))
                foreach (Rigidbody body in go.GetComponents<Rigidbody>())
                {
                    if (body.isKinematic) continue;
                    Vector3 v = body.velocity + body.m_Acceleration * dt + (body.useGravity ? gravity * dt : Vector3.zero);
                    body.m_Acceleration = Vector3.zero;
                    v *= Mathf.Clamp01(1f - body.drag * dt);
                    Transform top = body.Group;
                    var own = live.Where(c => !c.isTrigger && rb[c] == body).ToList();
                    var blockers = live.Where(c => !c.isTrigger && !c.transform.IsChildOf(top) && !own.Any(o => IsIgnored(o, c))).Select(c => c.bounds).ToList();
                    Vector3 move = v * dt;
                    if (own.Count > 0)
                    {
                        Bounds start = own.Select(c => c.bounds).Aggregate((a, b) => Box(Vector3.Min(a.min, b.min), Vector3.Max(a.max, b.max)));
                        move = Vector3.zero;
                        foreach (int axis in new[] { 1, 0, 2 })
                        {
                            float d = v[axis] * dt;
                            Vector3 shift = Vector3.zero;
                            shift[axis] = d;
                            Bounds here = new Bounds(start.center + move, start.size), there = new Bounds(here.center + shift, start.size);
                            foreach (Bounds b in blockers)
                                if (!Overlap(here, b, -1e-4f) && Overlap(there, b, 0))
                                {
                                    d = d > 0 ? Mathf.Clamp(b.min[axis] - here.max[axis], 0, d) : Mathf.Clamp(b.max[axis] - here.min[axis], d, 0);
                                    v[axis] = 0;
                                }
                            move[axis] += d;
                        }
                        Bounds end = new Bounds(start.center + move, start.size);
                        if (blockers.Any(b => Mathf.Abs(b.max.y - end.min.y) < 0.01f && end.min.x < b.max.x && end.max.x > b.min.x && end.min.z < b.max.z && end.max.z > b.min.z))
                        {
                            Vector3 flat = new Vector3(v.x, 0, v.z);
                            // Ground friction here is a fixed 0.6 times gravity per step whatever
                            // the colliders are, where Unity combines the friction of both
                            // colliders' physic materials.
                            float speed = flat.magnitude, slow = 0.6f * gravity.magnitude * dt;
                            flat = speed > slow ? flat * ((speed - slow) / speed) : Vector3.zero;
                            v = new Vector3(flat.x, v.y, flat.z);
                        }
                    }
                    body.velocity = v;
                    targets.Add(new KeyValuePair<Rigidbody, Vector3>(body, body.transform.position + move));
                }
            foreach (var pair in targets.OrderBy(p => Depth(p.Key.transform)))
                pair.Key.transform.position = pair.Value;
        }

        static int Depth(Transform t) { return t.parent == null ? 0 : 1 + Depth(t.parent); }
    }
}

// Stand-in for the Unity engine (UnityEngine): colliders, Rigidbody, CharacterController, Physics queries, NavMesh.
// No physics world runs: queries are plain geometry over the live colliders, bodies move only when told to,
// and trigger messages are sent by Physics.Simulate, which the host runs each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal bool Live => enabled && gameObject.activeInHierarchy;
        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
        public virtual Bounds bounds => Physics.WorldBounds(transform, LocalBounds);

        public virtual Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        // Default shape test: the world bounds of the collider. As in the engine, a ray that starts inside
        // a collider does not hit it.
        internal virtual bool RayTest(Ray ray, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            normal = Vector3.zero;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out distance)) { distance = 0f; return false; }
            normal = Physics.FaceNormal(ray.GetPoint(distance) - b.center, b.extents);
            return true;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!Live || !RayTest(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Bounds LocalBounds => new Bounds(center, size);

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
            return transform.localToWorldMatrix.MultiplyPoint3x4(LocalBounds.ClosestPoint(local));
        }

        // The ray is tested in the box's own space, so a turned or scaled box is hit exactly.
        internal override bool RayTest(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Matrix4x4 toLocal = transform.worldToLocalMatrix, toWorld = transform.localToWorldMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            var local = new Ray(o, d);
            Bounds b = LocalBounds;
            if (b.Contains(o) || !b.IntersectRay(local, out float t)) return false;
            Vector3 hit = local.GetPoint(t), n = Physics.FaceNormal(hit - b.center, b.extents);
            Vector3 world = toWorld.MultiplyPoint3x4(hit);
            distance = (world - ray.origin).magnitude;
            normal = toLocal.transpose.MultiplyVector(n).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter => transform.localToWorldMatrix.MultiplyPoint3x4(center);
        internal float WorldRadius => radius * Physics.MaxScale(transform);
        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 d = position - WorldCenter;
            return d.magnitude <= WorldRadius ? position : WorldCenter + d.normalized * WorldRadius;
        }

        internal override bool RayTest(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 c = WorldCenter, oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
            distance = 0f; normal = Vector3.zero;
            float disc = b * b - q;
            if (q <= 0f || disc < 0f || b > 0f) return false;
            distance = -b - (float)Math.Sqrt(disc);
            normal = (ray.GetPoint(distance) - c).normalized;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// Moves the transform at once, where Unity applies MovePosition and MoveRotation during
        /// the next physics step; setting position or rotation above likewise takes effect here
        /// immediately, while Unity updates the transform only after the next step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// stepOffset, slopeLimit and skinWidth are kept, but Move never reads them, so the
        /// controller climbs no steps and is not stopped by steep slopes, where Unity's controller
        /// uses all three.
        /// </summary>
        public float stepOffset { get; set; } = 0.3f;
        public float slopeLimit { get; set; } = 45f;
        public float skinWidth { get; set; } = 0.08f;
        public bool detectCollisions { get; set; } = true;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        /// <summary>
        /// Rays and the trigger check in Physics.Simulate test this box through the Collider
        /// defaults, so a ray aimed just past the capsule's rounded ends can still hit it, unlike
        /// Unity's exact capsule test.
        /// </summary>
        protected override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));

        // The capsule: a segment along the up axis with the radius around it.
        public override Vector3 ClosestPoint(Vector3 position)
        {
            float scale = Physics.MaxScale(transform), r = radius * scale;
            Vector3 c = transform.localToWorldMatrix.MultiplyPoint3x4(center), up = transform.rotation * Vector3.up;
            float half = Math.Max(0f, Math.Max(height, radius * 2f) * 0.5f * scale - r);
            Vector3 seg = c + up * Mathf.Clamp(Vector3.Dot(position - c, up), -half, half);
            Vector3 d = position - seg;
            return d.magnitude <= r ? position : seg + d.normalized * r;
        }

        // As the engine's controller: the move stops short (by the radius) of a solid collider it would pass into (walls,
        // closed gates: found along the move at half the height) and keeps to the ground: a move whose end has no ground
        // under it, from a start that has, goes nowhere. Triggers, other controllers and the layers this one's ignores are
        // passed through (triggers it reaches are found by the next physics step). Grounded after a move with no upward part.
        public CollisionFlags Move(Vector3 motion)
        {
            float dt = Time.deltaTime;
            Vector3 from = transform.position + Vector3.up * (height * 0.5f), flat = new Vector3(motion.x, 0f, motion.z);
            collisionFlags = CollisionFlags.None;
            if (flat.sqrMagnitude > 0f && Solid(new Ray(from, flat), flat.magnitude + radius, out float wall))
            {
                flat = flat.normalized * Math.Max(0f, wall - radius);
                collisionFlags = CollisionFlags.Sides;
            }
            // Unity's controller walks off an edge and leaves any fall to the caller; here only
            // the horizontal part is dropped when the end point has no solid collider below, and
            // motion.y is still applied.
            if (Solid(new Ray(from, Vector3.down), Mathf.Infinity, out _) && !Solid(new Ray(from + flat, Vector3.down), Mathf.Infinity, out _))
                flat = Vector3.zero;
            // motion.y is applied as given and never tested against floors or ceilings, so a
            // downward move passes into the ground, where Unity stops the capsule on it and sets
            // Above or Below from the contact.
            motion = new Vector3(flat.x, motion.y, flat.z);
            transform.position = transform.position + motion;
            velocity = dt > 0f ? motion / dt : Vector3.zero;
            // isGrounded follows only the sign of motion.y, so it is true in mid-air after any
            // flat or falling move; Unity sets it only when the move touched something below.
            isGrounded = motion.y <= 0f;
            if (isGrounded) collisionFlags |= CollisionFlags.Below;
            return collisionFlags;
        }

        // The nearest solid collider on the ray that this controller collides with.
        bool Solid(Ray ray, float maxDistance, out float distance)
        {
            distance = maxDistance;
            bool found = false;
            foreach (RaycastHit hit in Physics.RaycastAll(ray, maxDistance, Physics.AllLayers))
                if (!hit.collider.isTrigger && !(hit.collider is CharacterController) && !Physics.GetIgnoreLayerCollision(gameObject.layer, hit.collider.gameObject.layer) && hit.distance <= distance)
                {
                    distance = hit.distance;
                    found = true;
                }
            return found;
        }

        // Speed in units per second; the vertical part is ignored as the engine does.
        public bool SimpleMove(Vector3 speed)
        {
            // Unity's SimpleMove also applies gravity; here the vertical part is zero, so the
            // controller never falls through this call.
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        static readonly bool[,] ignored = new bool[32, 32];
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("layer numbers must be between 0 and 31");
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored[layer1, layer2];

        internal static float MaxScale(Transform t)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            return Math.Max(((Vector3)m.GetColumn(0)).magnitude, Math.Max(((Vector3)m.GetColumn(1)).magnitude, ((Vector3)m.GetColumn(2)).magnitude));
        }

        // Outward normal of the box face nearest to a point given relative to the box centre.
        internal static Vector3 FaceNormal(Vector3 p, Vector3 extents)
        {
            Vector3 n = Vector3.zero;
            float best = -1f;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float f = extents[i] > 0f ? Math.Abs(p[i]) / extents[i] : 0f;
                if (f > best) { best = f; axis = i; }
            }
            n[axis] = p[axis] < 0f ? -1f : 1f;
            return n;
        }

        // Axis-aligned world box around a local box.
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Matrix4x4 m = t.localToWorldMatrix;
            Vector3 mn = local.min, mx = local.max;
            var b = new Bounds(m.MultiplyPoint3x4(mn), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
            return b;
        }

        static IEnumerable<Collider> Live(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger)) yield return c;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude == 0f) return hits.ToArray();
            foreach (Collider c in Live(layerMask))
                if (c.RayTest(ray, out float d, out Vector3 n) && d <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c });
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask))
                if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
            return found;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var list = new List<Collider>();
            foreach (Collider c in Live(layerMask))
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) list.Add(c);
            return list.ToArray();
        }

        // One physics step: only trigger overlaps are simulated. A pair of live colliders, one a trigger and one
        // moving as a body (a Rigidbody on it or above it, or a CharacterController), whose world boxes overlap
        // gets OnTriggerEnter (new), OnTriggerStay (still) and later OnTriggerExit, sent to both objects.
        public static void Simulate(float step)
        {
            var live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.Live) live.Add(c);
            // Overlap is judged on these world-aligned boxes, so a sphere or capsule can meet a
            // trigger in its box corners where Unity's exact shapes would not yet touch; the step
            // argument is never read.
            var boxes = live.ConvertAll(c => c.bounds);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || !(IsBody(a) || IsBody(b)) || a.gameObject == b.gameObject) continue;
                    if (ignored[a.gameObject.layer, b.gameObject.layer] || !boxes[i].Intersects(boxes[j])) continue;
                    var key = Order(a, b);
                    now.Add(key);
                    Notify(a, b, touching.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter");
                }
            foreach (var key in touching)
                if (!now.Contains(key) && key.Item1 != null && key.Item2 != null) Notify(key.Item1, key.Item2, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool IsBody(Collider c) => c is CharacterController || c.GetComponentInParent<Rigidbody>() != null;
        static (Collider, Collider) Order(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        static void Notify(Collider a, Collider b, string message)
        {
            a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }
    }

    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];
        public Vector3[] corners => (Vector3[])points.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { points = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
        public int GetCornersNonAlloc(Vector3[] results)
        {
            int n = Math.Min(results.Length, points.Length);
            Array.Copy(points, results, n);
            return n;
        }
    }

    // No navigation mesh exists: all ground is walkable, a path is the straight line and a point samples to itself.
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.points = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        /// <summary>
        /// maxDistance and areaMask are ignored and the call always succeeds, where Unity returns
        /// false when no navigation mesh lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }
    }
}

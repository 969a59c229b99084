// Stand-in for the Unity engine's physics: colliders with world bounds, trigger enter/exit by bounds overlap,
// raycasts against collider bounds, and a Rigidbody that keeps its settings (no simulation). Written for this project.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        [SerializeField] bool kinematic;
        [SerializeField] RigidbodyConstraints constraintsValue;
        public bool isKinematic { get { return kinematic; } set { kinematic = value; } }
        public RigidbodyConstraints constraints { get { return constraintsValue; } set { constraintsValue = value; } }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool trigger;
        [SerializeField] bool enabledValue = true;
        public bool isTrigger { get { return trigger; } set { trigger = value; } }
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        public abstract Bounds bounds { get; }
        internal bool Live { get { return !destroyed && enabledValue && gameObject.activeInHierarchy; } }

        protected Bounds Box(Vector3 center, Vector3 size)
        {
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 sizeValue = Vector3.one;
        public Vector3 size { get { return sizeValue; } set { sizeValue = value; } }
        public override Bounds bounds { get { return Box(Vector3.zero, sizeValue); } }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] float radiusValue = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radiusValue * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(Vector3.zero), Vector3.one * (2 * r));
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> Colliders()
        {
            return Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                // The test is against the collider's axis-aligned world bounds, so a sphere is hit
                // on its bounding box, with box-face normals, unlike Unity, which hits the
                // sphere's surface.
                if (!Slab(ray, b, out float distance, out Vector3 normal) || distance > best) continue;
                best = distance;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = c };
            }
            return found;
        }

        static bool Slab(Ray ray, Bounds b, out float enter, out Vector3 normal)
        {
            enter = 0; normal = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis], min = b.min[axis], max = b.max[axis];
                if (Mathf.Abs(d) < 1e-8f) { if (o < min || o > max) return false; continue; }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                float sign = -Mathf.Sign(d);
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; normal = Vector3.zero; normal[axis] = sign; }
                far = Mathf.Min(far, t2);
                if (near > far || far < 0) return false;
            }
            // A ray starting inside the bounds counts as a hit at distance 0, unlike Unity, where
            // a raycast does not detect a collider that contains its origin.
            if (near < 0) { enter = 0; normal = -ray.direction; return true; }
            enter = near;
            return true;
        }

        internal static void UpdateTriggers()
        {
            Collider[] all = Colliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    // No Rigidbody is needed for a trigger pair here, unlike Unity, which sends
                    // trigger messages only when one of the two objects has a Rigidbody.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody)) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
                if (pair.Item1.Live && pair.Item2.Live) Tell(pair, "OnTriggerExit");
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray()) Tell(pair, "OnTriggerEnter");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            Host.SendMessage(self.gameObject, message, other);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Host.SendMessage(body.gameObject, message, other);
        }

        internal static void Reset() { touching.Clear(); }
    }
}

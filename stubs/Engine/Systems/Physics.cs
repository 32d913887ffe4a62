// Engine stand-in: colliders, rigidbodies and physics queries; nothing is simulated; rays and sphere sweeps hit box colliders, and collider shapes answer bounds and point tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; set; }
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody rb = collider.attachedRigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        // The world box of a local box of that size about the origin, through the transform's rotation and scale.
        internal Bounds WorldBounds(Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(-e), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return WorldBounds(size); } }
        public Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            Vector3 e = size * 0.5f;
            return transform.TransformPoint(new Vector3(Mathf.Clamp(local.x, -e.x, e.x), Mathf.Clamp(local.y, -e.y, e.y), Mathf.Clamp(local.z, -e.z, e.z)));
        }

        // Where a ray first enters the box (slab test in the box's own space); a ray that starts inside misses, as in the engine.
        internal bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = 0; float side = 0f;
            for (int i = 0; i < 3; i++)
            {
                float e = Math.Abs(size[i]) * 0.5f;
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < -e || o[i] > e) return false; continue; }
                float t1 = (-e - o[i]) / d[i], t2 = (e - o[i]) / d[i], s = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1f; }
                if (t1 > tMin) { tMin = t1; axis = i; side = s; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (tMin < 0f) return false;
            Vector3 n = Vector3.zero; n[axis] = side;
            distance = tMin;
            normal = transform.TransformDirection(n).normalized;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        // Torques change the angular velocity only (as over one physics step, on a body of mass 1); nothing moves
        // the body, and a force (whose velocity nothing reads) changes nothing.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity = Vector3.ClampMagnitude(angularVelocity + (mode == ForceMode.Impulse ? torque : torque * Time.fixedDeltaTime), maxAngularVelocity); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction); }
        // The nearest enabled box collider on an active object in the mask (triggers as asked) within the distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            bool found = false;
            foreach (BoxCollider c in Queried(layerMask, queryTriggerInteraction))
            {
                float d; Vector3 n;
                if (!c.Intersect(ray, out d, out n) || d > nearest || (found && d >= nearest)) continue;
                hitInfo = new RaycastHit { collider = c, normal = n, point = ray.GetPoint(d) };
                nearest = d;
                found = true;
            }
            return found;
        }
        // Every box collider, chosen as for Raycast, that a sphere of the radius meets as it moves along the ray
        // within the distance.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Ray ray = new Ray(origin, direction);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider c in Queried(layerMask, queryTriggerInteraction))
            {
                // The gap between sphere and box shrinks then grows along the ray: the box is met if the gap closes where it is least.
                Func<float, float> gap = t => Vector3.Distance(ray.GetPoint(t), c.ClosestPoint(ray.GetPoint(t))) - radius;
                float lo = 0f, hi = Math.Max(0f, Math.Min(maxDistance, Vector3.Dot(c.bounds.center - origin, ray.direction) + c.bounds.extents.magnitude));
                for (int i = 0; i < 40; i++) { float m = (lo + hi) / 2f; if (gap(m) > gap(m + 1e-4f)) lo = m; else hi = m; }
                if (gap(hi) <= 0f) hits.Add(new RaycastHit { collider = c });
            }
            return hits.ToArray();
        }

        // The enabled box colliders on active objects in the mask, triggers among them unless asked to ignore them
        // (queries hit triggers by default).
        static IEnumerable<BoxCollider> Queried(int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore));
        }
    }

    // ---- 2D
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        // Whether a world point lies in the shape; a disabled or inactive collider contains nothing.
        public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && Contains(point); }
        internal virtual bool Contains(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Contains(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            return Math.Abs(local.x - offset.x) <= hx && Math.Abs(local.y - offset.y) <= hy;
        }
    }
}

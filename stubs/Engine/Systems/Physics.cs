// Engine stand-in: colliders, rigidbodies and physics queries; nothing is simulated; rays and sphere sweeps hit box colliders (other casts hit nothing), and collider shapes answer bounds and point tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
        public int triangleIndex { get; set; }
        public Vector2 textureCoord { get; set; }
        public Vector2 lightmapCoord { get; set; }
        public Collider collider { get; set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody rb = rigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get { return material; } set { material = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public virtual Vector3 ClosestPoint(Vector3 position) { return transform.position; }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }

        // The world box of a local box (center, size), through the transform's rotation and scale.
        internal Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return WorldBounds(center, size); } }
        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position) - center;
            Vector3 e = size * 0.5f;
            Vector3 clamped = new Vector3(Mathf.Clamp(local.x, -e.x, e.x), Mathf.Clamp(local.y, -e.y, e.y), Mathf.Clamp(local.z, -e.z, e.z));
            return transform.TransformPoint(clamped + center);
        }

        // Where a ray first enters the box (slab test in the box's own space); a ray that starts inside misses, as in the engine.
        internal bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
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
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        // Forces change the velocities only (as over one physics step); nothing moves the body.
        static Vector3 Change(Vector3 force, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return force / mass;
                case ForceMode.VelocityChange: return force;
                case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
                default: return force / mass * Time.fixedDeltaTime;
            }
        }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change(force, mode, mass); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
        public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) angularVelocity = Vector3.ClampMagnitude(angularVelocity + Change(torque, mode, mass), maxAngularVelocity); }
        public void AddRelativeTorque(Vector3 torque) { AddRelativeTorque(torque, ForceMode.Force); }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode = ForceMode.Force) { }
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
        public bool IsSleeping() { return velocity == Vector3.zero && angularVelocity == Vector3.zero; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
        public float separation { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Vector3 relativeVelocity { get; set; }
        public Vector3 impulse { get; set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint GetContact(int index) { return contacts[index]; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { RaycastHit hit; return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, queryTriggerInteraction); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction); }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { RaycastHit hit; return Raycast(ray, out hit, maxDistance, layerMask, queryTriggerInteraction); }
        // The nearest enabled box collider on an active object in the mask (triggers as asked) within the distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (BoxCollider c in Queried(layerMask, queryTriggerInteraction))
            {
                float d; Vector3 n;
                if (!c.Intersect(ray, out d, out n) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = c, distance = d, normal = n, point = ray.GetPoint(d) };
                found = true;
            }
            return found;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return new RaycastHit[0]; }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { hitInfo = new RaycastHit(); return false; }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { hitInfo = new RaycastHit(); return false; }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return new RaycastHit[0]; }
        // Every box collider, chosen as for Raycast, that a sphere of the radius meets as it moves along the ray
        // within the distance (one it overlaps at the start at distance 0).
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Ray ray = new Ray(origin, direction);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider c in Queried(layerMask, queryTriggerInteraction))
            {
                // The gap between sphere and box shrinks then grows along the ray: find where it is least, then where it first closes.
                Func<float, float> gap = t => Vector3.Distance(ray.GetPoint(t), c.ClosestPoint(ray.GetPoint(t))) - radius;
                float lo = 0f, hi = Math.Max(0f, Math.Min(maxDistance, Vector3.Dot(c.bounds.center - origin, ray.direction) + c.bounds.extents.magnitude));
                for (int i = 0; i < 40; i++) { float m = (lo + hi) / 2f; if (gap(m) > gap(m + 1e-4f)) lo = m; else hi = m; }
                if (gap(hi) > 0f) continue;
                if (gap(0f) <= 0f) hi = 0f;
                for (lo = 0f; hi - lo > 1e-4f; ) { float m = (lo + hi) / 2f; if (gap(m) > 0f) lo = m; else hi = m; }
                hits.Add(new RaycastHit { collider = c, distance = hi });
            }
            return hits.ToArray();
        }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { hitInfo = new RaycastHit(); return false; }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return new Collider[0]; }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }

        // The enabled box colliders on active objects in the mask, triggers among them as asked.
        static IEnumerable<BoxCollider> Queried(int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || triggers));
        }
    }

    // ---- 2D
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); } }

        // Whether a world point lies in the shape; a disabled or inactive collider contains nothing.
        public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && Contains(point); }
        internal virtual bool Contains(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }

        internal override bool Contains(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            float hx = size.x * 0.5f + edgeRadius, hy = size.y * 0.5f + edgeRadius;
            return Math.Abs(local.x - offset.x) <= hx && Math.Abs(local.y - offset.y) <= hy;
        }
        public override Bounds bounds
        {
            get
            {
                Vector3 c = new Vector3(offset.x, offset.y, 0f);
                Vector3 e = new Vector3(size.x * 0.5f + edgeRadius, size.y * 0.5f + edgeRadius, 0f);
                Bounds b = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(c + e));
                b.Encapsulate(transform.TransformPoint(c + new Vector3(e.x, -e.y, 0f)));
                b.Encapsulate(transform.TransformPoint(c + new Vector3(-e.x, e.y, 0f)));
                return b;
            }
        }
    }
}

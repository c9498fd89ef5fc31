// Stand-in for the engine's physics, kept plain: rigidbodies with gravity, forces, drag and ground friction, sphere and
// box colliders, bodies resting on static colliders, raycasts with layer masks, and OnTriggerEnter /
// OnCollisionEnter sent to the scripts when two colliders start to touch.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Simulate never applies angularVelocity, so bodies do not turn, while Unity rotates them
        /// by it each physics step.
        /// </summary>
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;
        [SerializeField] bool kinematic;

        /// <summary>A kinematic body is moved only by the scripts; it keeps no velocity.</summary>
        public bool isKinematic
        {
            get => kinematic;
            set
            {
                kinematic = value;
                if (value) velocity = angularVelocity = Vector3.zero;
            }
        }

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// The body moves at once, while Unity's MovePosition moves it during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal Vector3 WorldCenter => transform.TransformPoint(center);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal Vector3 HalfExtents
        {
            get { var s = transform.lossyScale; return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f; }
        }

        /// <summary>The point of the box closest to p, in world space.</summary>
        internal Vector3 Closest(Vector3 p)
        {
            var rot = transform.rotation;
            var local = Quaternion.Inverse(rot) * (p - WorldCenter);
            var h = HalfExtents;
            local = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return WorldCenter + rot * local;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        /// <summary>
        /// One fixed coefficient serves every surface, while Unity takes friction from each
        /// collider's physic material.
        /// </summary>
        const float Friction = 0.6f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

        internal static void Simulate(float dt)
        {
            var colliders = Colliders();
            var bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var ground = colliders.OfType<BoxCollider>().Where(b => !b.isTrigger && bodyOf[b] == null).ToList();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity) body.velocity += gravity * dt;
                body.velocity *= 1f / (1f + body.drag * dt);
                body.transform.position += body.velocity * dt;
                // Only sphere colliders are pushed out of static, non-trigger box colliders; box
                // colliders on bodies, and bodies against each other, pass through, where Unity
                // resolves these contacts.
                foreach (var sphere in body.GetComponentsInChildren<SphereCollider>().Where(s => s.enabled && !s.isTrigger && s.gameObject.activeInHierarchy))
                    foreach (var box in ground)
                        RestOn(body, sphere, box, dt);
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (bodyOf[a] == bodyOf[b]) continue;
                    if (!Overlap(a, b, out var normal)) continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(pair);
                    // Only the start of a touch is reported; Unity also sends Stay and Exit
                    // messages, which this stub never sends.
                    if (!touching.Contains(pair)) Enter(a, b, normal);
                }
            touching = now;
        }

        static void RestOn(Rigidbody body, SphereCollider sphere, BoxCollider box, float dt)
        {
            var c = sphere.WorldCenter;
            var diff = c - box.Closest(c);
            float dist = diff.magnitude, r = sphere.WorldRadius;
            if (dist >= r || dist < 1e-6f) return;
            var n = diff / dist;
            body.transform.position += n * (r - dist);
            float into = Vector3.Dot(body.velocity, n);
            if (into < 0) body.velocity -= n * into;
            if (n.y > 0.5f)
            {
                var v = body.velocity;
                var flat = new Vector3(v.x, 0, v.z);
                float speed = flat.magnitude, drop = Friction * -gravity.y * dt;
                body.velocity = new Vector3(0, v.y, 0) + (speed <= drop ? Vector3.zero : flat * ((speed - drop) / speed));
            }
        }

        static bool Overlap(Collider a, Collider b, out Vector3 normal)
        {
            normal = Vector3.up;
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                var d = sa.WorldCenter - sb.WorldCenter;
                normal = d.sqrMagnitude > 0 ? d.normalized : Vector3.up;
                return d.magnitude < sa.WorldRadius + sb.WorldRadius;
            }
            var sphere = a as SphereCollider ?? b as SphereCollider;
            var box = a as BoxCollider ?? b as BoxCollider;
            // Two box colliders never count as overlapping here, so they raise no trigger or
            // collision message, unlike in Unity.
            if (sphere == null || box == null) return false;
            var diff = sphere.WorldCenter - box.Closest(sphere.WorldCenter);
            normal = diff.sqrMagnitude > 0 ? diff.normalized : Vector3.up;
            if (a == box) normal = -normal;
            return diff.magnitude < sphere.WorldRadius;
        }

        static void Enter(Collider a, Collider b, Vector3 normalFromB)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a, "OnTriggerEnter", b);
                Send(b, "OnTriggerEnter", a);
                return;
            }
            var va = a.attachedRigidbody?.velocity ?? Vector3.zero;
            var vb = b.attachedRigidbody?.velocity ?? Vector3.zero;
            // The contact point is the midpoint between the two collider centers, not the point
            // where the surfaces meet as in Unity.
            var point = b.WorldCenter + (a.WorldCenter - b.WorldCenter) * 0.5f;
            Send(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { point = point, normal = normalFromB } } });
            Send(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = va - vb, contacts = new[] { new ContactPoint { point = point, normal = -normalFromB } } });
        }

        static void Send(Collider to, string message, object arg)
        {
            var targets = new List<GameObject> { to.gameObject };
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb.isActiveAndEnabled) Messages.Send(mb, message, arg);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
            => Raycast(origin, direction, out _, maxDistance, layerMask);

        /// <summary>
        /// The default mask of -1 includes every layer, while Unity's default mask leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = default;
            var dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Colliders())
            {
                // Trigger colliders are always skipped, while Unity's raycasts hit triggers by
                // default.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!Cast(c, origin, dir, out float t, out var normal) || t > best) continue;
                best = t;
                found = true;
                hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
            }
            return found;
        }

        static bool Cast(Collider c, Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            t = 0;
            normal = Vector3.up;
            if (c is SphereCollider s)
            {
                var oc = origin - s.WorldCenter;
                float b = Vector3.Dot(oc, dir), q = oc.sqrMagnitude - s.WorldRadius * s.WorldRadius, disc = b * b - q;
                if (disc < 0) return false;
                t = -b - Mathf.Sqrt(disc);
                // An origin inside the sphere gives a hit at distance 0, as an origin inside a box
                // does below, while Unity's raycasts do not detect a collider that the ray starts
                // inside.
                if (t < 0) t = 0;
                normal = (origin + dir * t - s.WorldCenter).normalized;
                return -b + Mathf.Sqrt(disc) >= 0;
            }
            var box = (BoxCollider)c;
            var inv = Quaternion.Inverse(box.transform.rotation);
            var o = inv * (origin - box.WorldCenter);
            var d = inv * dir;
            var h = box.HalfExtents;
            float tMin = 0, tMax = float.PositiveInfinity;
            int axis = 1;
            float sign = 1;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Mathf.Abs(di) < 1e-8f)
                {
                    if (oi < -hi || oi > hi) return false;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                if (near > tMin) { tMin = near; axis = i; sign = di > 0 ? -1 : 1; }
                tMax = Mathf.Min(tMax, far);
                if (tMin > tMax) return false;
            }
            t = tMin;
            normal = box.transform.rotation * (axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign));
            return true;
        }
    }
}

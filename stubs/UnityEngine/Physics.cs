// A stand-in for Unity's physics, written from the scripts' calls: plain bodies, colliders as world
// axis-aligned boxes (rotation ignored), contacts, triggers and SphereCast.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        internal Vector3 velocityChange;
        internal Vector3? targetPosition;
        internal Quaternion? targetRotation;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float scale = mode == ForceMode.Force ? Time.deltaTime / mass : mode == ForceMode.Acceleration ? Time.deltaTime : mode == ForceMode.Impulse ? 1f / mass : 1f;
            velocityChange += force * scale;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(rotation * force, mode); }
        /// <summary>
        /// On a body that is not kinematic, Step drops this target unused, while Unity's
        /// MovePosition also moves such a body.
        /// </summary>
        public void MovePosition(Vector3 position) { targetPosition = position; }
        public void MoveRotation(Quaternion rotation) { targetRotation = rotation; }

        internal void Step()
        {
            if (isKinematic) {
                Vector3 from = position;
                position = targetPosition ?? position;
                rotation = targetRotation ?? rotation;
                velocity = (position - from) / Time.deltaTime;
            } else {
                velocity += velocityChange + (useGravity ? Physics.gravity * Time.deltaTime : Vector3.zero);
                position += velocity * Time.deltaTime;
            }
            velocityChange = Vector3.zero;
            targetPosition = null;
            targetRotation = null;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody {
            get {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body) {
                        return body;
                    }
                }
                return null;
            }
        }

        internal virtual Vector3 halfSize => Vector3.zero;
        internal virtual Vector3 centre => transform.position;
        internal Vector3 min => centre - halfSize;
        internal Vector3 max => centre + halfSize;

        internal bool Overlaps(Collider other)
        {
            return min.x < other.max.x && other.min.x < max.x && min.y < other.max.y && other.min.y < max.y && min.z < other.max.z && other.min.z < max.z;
        }

        /// <summary>The distance from a point to this box, zero inside it.</summary>
        internal float Distance(Vector3 point) { return (point - Closest(point)).magnitude; }
        internal Vector3 Closest(Vector3 point) { return Vector3.Max(min, Vector3.Min(max, point)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 halfSize => size / 2f;
        internal override Vector3 centre => transform.position + center;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// This capsule has no center or direction: it is a box about the transform's position,
        /// long along y, while Unity's capsule honours both settings.
        /// </summary>
        internal override Vector3 halfSize => new Vector3(radius, Mathf.Max(height / 2f, radius), radius);
    }

    public struct RaycastHit
    {
        public Vector3 normal;
        public float distance;
        public Transform transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        /// <summary>Moves the bodies, pushes dynamic ones out of solid colliders, then sends trigger messages.</summary>
        internal static void Step()
        {
            // Only trigger messages are sent after the step; solid contacts raise no
            // OnCollisionEnter and overlaps no OnTriggerStay, unlike Unity.
            List<Rigidbody> bodies = Engine.Components<Rigidbody>();
            bodies.ForEach(b => b.Step());
            List<Collider> colliders = Engine.Components<Collider>();
            foreach (Rigidbody body in bodies.Where(b => !b.isKinematic)) {
                foreach (Collider own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body)) {
                    foreach (Collider other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body && own.Overlaps(c))) {
                        PushOut(body, own, other);
                    }
                }
            }
            UpdateTriggers(colliders);
        }

        /// <summary>Pushes the body out along the axis of least overlap and takes its speed into the other away.</summary>
        static void PushOut(Rigidbody body, Collider own, Collider other)
        {
            Vector3 up = other.max - own.min, down = own.max - other.min;
            float[] depths = { up.x, down.x, up.y, down.y, up.z, down.z };
            int axis = System.Array.IndexOf(depths, depths.Min());
            Vector3 normal = (axis < 2 ? Vector3.right : axis < 4 ? Vector3.up : Vector3.forward) * (axis % 2 == 0 ? 1f : -1f);
            body.position += normal * depths[axis];
            // What stands on a kinematic body moves with it, as friction would carry it.
            Rigidbody carrier = other.attachedRigidbody;
            if (axis == 2 && carrier && carrier.isKinematic) {
                body.position += Vector3.ProjectOnPlane(carrier.velocity, Vector3.up) * Time.deltaTime;
            }
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0f) {
                body.velocity -= normal * into;
            }
        }

        static void UpdateTriggers(List<Collider> colliders)
        {
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    bool bodied = a.attachedRigidbody || b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && bodied && a.attachedRigidbody != b.attachedRigidbody && a.Overlaps(b)) {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Where(p => !overlaps.Contains(p))) {
                Tell(a, b, "OnTriggerEnter");
            }
            foreach (var (a, b) in overlaps.Where(p => !now.Contains(p) && p.Item1 && p.Item2)) {
                Tell(a, b, "OnTriggerExit");
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        static void Tell(Collider a, Collider b, string message)
        {
            a.gameObject.Send(message, b);
            b.gameObject.Send(message, a);
        }

        /// <summary>
        /// The nearest solid collider that a sphere moving from origin meets within maxDistance;
        /// colliders it overlaps at the start are skipped.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 step = direction.normalized;
            // Trigger colliders are never hit here, while Unity's SphereCast hits them under the
            // default query setting; there is no layer mask either.
            foreach (Collider collider in Engine.Components<Collider>().Where(c => !c.isTrigger && c.Distance(origin) > radius - 1e-3f)) {
                // Each step moves the sphere by its distance to the box, so it cannot pass through it.
                float travelled = 0f;
                for (int i = 0; i < 100 && travelled <= maxDistance; i++) {
                    Vector3 centre = origin + step * travelled;
                    float gap = collider.Distance(centre) - radius;
                    if (gap < 1e-4f) {
                        Vector3 normal = (centre - collider.Closest(centre)).normalized;
                        if (Vector3.Dot(normal, step) < -1e-3f && travelled < hitInfo.distance) {
                            hitInfo = new RaycastHit { normal = normal, distance = travelled, transform = collider.transform };
                        }
                        break;
                    }
                    travelled += gap;
                }
            }
            return hitInfo.transform != null;
        }
    }
}

// Stand-in for Unity: plain axis-aligned physics (boxes do not turn). Bodies move by velocity, forces, gravity and
// drag; a solid body is pushed out of the solid colliders it overlaps (two bodies share the push by mass); triggers
// and collisions are raised on both sides where one side has a body; raycasts hit the nearest box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public Vector3 velocity;
        Vector3 acceleration;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) acceleration += force / mass;
            else if (mode == ForceMode.Acceleration) acceleration += force;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else velocity += force;
        }

        internal void Move(float dt)
        {
            if (useGravity) acceleration += Physics.gravity;
            velocity = (velocity + acceleration * dt) * Mathf.Clamp01(1f - drag * dt);
            acceleration = Vector3.zero;
            position += velocity * dt;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody body) return body;
                return null;
            }
        }

        /// <summary>The world box: its center turns with the object, its sides stay along the axes.</summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 middle = transform.TransformPoint(center), half = Vector3.Scale(size, transform.lossyScale) / 2f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            return (middle - half, middle + half);
        }
    }

    public class BoxCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        internal ContactPoint contact;

        public Collider collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        /// <summary>
        /// Every collision here reports one contact, and GetContact ignores its index; in Unity a
        /// collision may have several contact points, read by index.
        /// </summary>
        public int contactCount => 1;
        public ContactPoint GetContact(int index) => contact;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public static class Physics
    {
        public static Vector3 gravity = new(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> touching = new(), overlapping = new();

        /// <summary>
        /// The default mask of -1 takes in every layer, while Unity's default mask for Raycast
        /// leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = -1)
        {
            hit = new RaycastHit { distance = maxDistance };
            foreach (Collider collider in Host.Running().OfType<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                (Vector3 min, Vector3 max) = collider.Bounds();
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float origin = ray.origin[axis], direction = ray.direction[axis];
                    if (Math.Abs(direction) < 1e-8f)
                    {
                        if (origin < min[axis] || origin > max[axis]) exit = -1f;
                        continue;
                    }
                    float a = (min[axis] - origin) / direction, b = (max[axis] - origin) / direction;
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                // A collider that holds the ray's origin is not hit, as in Unity.
                if (enter < 0f || enter > exit || enter > hit.distance) continue;
                hit = new RaycastHit { point = ray.origin + ray.direction * enter, distance = enter, collider = collider };
            }
            return hit.collider != null;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Host.Running().OfType<Rigidbody>()) body.Move(dt);
            var colliders = Host.Running().OfType<Collider>().Select(c => (collider: c, body: c.attachedRigidbody, box: c.Bounds())).ToList();

            // Triggers see the boxes where the bodies moved to, before contacts push them apart.
            var triggers = new HashSet<(Collider, Collider)>();
            var pushed = new HashSet<(Collider, Collider)>();
            var collisions = new List<(Collider, Collider, Vector3, Vector3, Vector3)>();
            foreach (var (own, body, ownBox) in colliders.Where(c => c.body != null))
                foreach (var (other, otherBody, box) in colliders)
                    if (otherBody != body && (otherBody == null || otherBody.id > body.id) && (own.isTrigger || other.isTrigger)
                        && Overlap(ownBox, box, Vector3.zero) != Vector3.zero)
                        triggers.Add(own.id < other.id ? (own, other) : (other, own));
            foreach (var (own, body, _) in colliders)
            {
                if (body == null || own.isTrigger) continue;
                var ownBox = own.Bounds();
                foreach (var (other, otherBody, box) in colliders)
                {
                    if (other.isTrigger || otherBody == body || otherBody != null && otherBody.id < body.id) continue;
                    Vector3 velocity = body.velocity, otherVelocity = otherBody == null ? Vector3.zero : otherBody.velocity;
                    Vector3 push = Overlap(ownBox, otherBody == null ? box : other.Bounds(), (velocity - otherVelocity) * dt);
                    if (push == Vector3.zero) continue;
                    var pair = own.id < other.id ? (own, other) : (other, own);
                    Resolve(body, otherBody, push);
                    (Vector3 min, Vector3 max) = ownBox = own.Bounds();
                    Vector3 normal = push.normalized;
                    // A pair that stays in contact is entered once; the point is own's face toward the other.
                    if (pushed.Add(pair) && !touching.Contains(pair))
                        collisions.Add((own, other, (min + max) / 2f - Vector3.Scale(normal, max - min) / 2f, normal, otherVelocity - velocity));
                }
            }
            pushed.UnionWith(touching.Where(p => p.Item1.running && p.Item2.running && Overlap(p.Item1.Bounds(), p.Item2.Bounds(), Vector3.zero, 0.01f) != Vector3.zero));
            touching = pushed;

            foreach (var (own, other, point, normal, relative) in collisions)
            {
                Hit(own, other, point, normal, relative);
                Hit(other, own, point, -normal, -relative);
            }
            foreach (var pair in triggers)
                Trigger(pair, overlapping.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in overlapping.Where(p => !triggers.Contains(p) && p.Item1.running && p.Item2.running))
                Trigger(pair, "OnTriggerExit");
            overlapping = triggers;
        }

        /// <summary>The move that takes the first box out of the second, or zero where they do not overlap: along an
        /// axis that it came in by with this step's travel if there is one, else the shortest way out.</summary>
        static Vector3 Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, Vector3 travel, float margin = 0f)
        {
            Vector3 push = Vector3.zero;
            float best = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float up = b.max[axis] - a.min[axis] + margin, down = a.max[axis] - b.min[axis] + margin;
                if (up <= 0f || down <= 0f) return Vector3.zero;
                bool entered = Math.Min(a.max[axis] - travel[axis], b.max[axis]) - Math.Max(a.min[axis] - travel[axis], b.min[axis]) <= 0f;
                float cost = Math.Min(up, down) + (entered ? 0f : 1000f);
                if (cost >= best) continue;
                best = cost;
                push = Vector3.zero;
                push[axis] = up < down ? up : -down;
            }
            return push;
        }

        static void Resolve(Rigidbody body, Rigidbody other, Vector3 push)
        {
            Vector3 normal = push.normalized;
            if (other == null)
            {
                body.position += push;
                float into = Vector3.Dot(body.velocity, normal);
                if (into < 0f) body.velocity -= into * normal;
                return;
            }
            float share = other.mass / (body.mass + other.mass);
            body.position += push * share;
            other.position -= push * (1f - share);
            float speed = Vector3.Dot(body.velocity, normal), otherSpeed = Vector3.Dot(other.velocity, normal);
            if (speed >= otherSpeed) return;
            float common = (body.mass * speed + other.mass * otherSpeed) / (body.mass + other.mass);
            body.velocity += (common - speed) * normal;
            other.velocity += (common - otherSpeed) * normal;
        }

        static void Hit(Collider own, Collider other, Vector3 point, Vector3 normal, Vector3 relative)
        {
            var collision = new Collision
            {
                collider = other,
                gameObject = other.attachedRigidbody != null ? other.attachedRigidbody.gameObject : other.gameObject,
                relativeVelocity = relative,
                contact = new ContactPoint { point = point, normal = normal }
            };
            // Only OnCollisionEnter is sent, and only for a pair not already touching; Unity also
            // sends OnCollisionStay while contact lasts and OnCollisionExit when it ends.
            Tell(own, "OnCollisionEnter", collision);
        }

        static void Trigger((Collider a, Collider b) pair, string message)
        {
            Tell(pair.a, message, pair.b);
            Tell(pair.b, message, pair.a);
        }

        /// <summary>A message goes to the collider's object and, where it differs, to its body's object.</summary>
        static void Tell(Collider collider, string message, object argument)
        {
            Host.SendMessage(collider.gameObject, message, argument);
            Rigidbody body = collider.attachedRigidbody;
            if (body != null && body.gameObject != collider.gameObject)
                Host.SendMessage(body.gameObject, message, argument);
        }
    }
}

// Stand-in for the Unity engine: plain physics with rigidbodies, box colliders, contacts and raycasts, written for this project; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        [field: SerializeField] public Vector3 velocity { get; set; }

        [field: SerializeField] public float mass { get; set; } = 1;

        [field: SerializeField] public bool isKinematic { get; set; }

        [field: SerializeField] public bool useGravity { get; set; } = true;

        public Quaternion rotation
        {
            get { return transform.rotation; }
        }

        /// <summary>Changes the velocity at once; a kinematic body takes no force.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force / mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }

        public void MovePosition(Vector3 position)
        {
            // The transform moves at once; Unity applies MovePosition during the next physics
            // step.
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }
    }

    public class Collider : Component
    {
        [field: SerializeField] public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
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

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }
    }

    /// <summary>Tested as the world box around its rotated, scaled corners.</summary>
    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }

        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Bounds box = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 local = center + Vector3.Scale(size / 2, new Vector3((corner & 1) == 0 ? -1 : 1, (corner & 2) == 0 ? -1 : 1, (corner & 4) == 0 ? -1 : 1));
                    box.Encapsulate(transform.TransformPoint(local));
                }
                return box;
            }
        }
    }

    public class Collision
    {
        /// <summary>
        /// Carries only the other collider, with no contact points, impulse or relative velocity,
        /// which Unity's Collision reports.
        /// </summary>
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        /// <summary>Unity's built-in numbers, and numbers from 8 up for other names, the same for the same name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (!s_layers.TryGetValue(layerName, out int layer))
            {
                // Unity returns -1 for a name not defined in the tag manager; here each new name
                // takes the next number, so the first is 8 and the second 9.
                layer = 8 + s_layers.Count - 5;
                s_layers.Add(layerName, layer);
            }
            return layer;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        private static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest solid box in the mask along the ray; a box that holds the start is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider collider in Engine.Live<Collider>())
            {
                // Triggers are always skipped here; Unity's Raycast hits them by default, as
                // Physics.queriesHitTriggers starts true.
                if (collider.isTrigger || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                // The ray meets the axis-aligned world bounds, so a rotated box is hit in the
                // empty space round its corners, unlike Unity, which tests the rotated box itself.
                Bounds box = collider.bounds;
                if (box.Contains(origin))
                {
                    continue;
                }
                float enter = 0;
                float exit = Mathf.Infinity;
                int axis = -1;
                bool missed = false;
                for (int i = 0; i < 3 && !missed; i++)
                {
                    if (Mathf.Abs(dir[i]) < 1e-8f)
                    {
                        missed = origin[i] < box.min[i] || origin[i] > box.max[i];
                        continue;
                    }
                    float t1 = (box.min[i] - origin[i]) / dir[i];
                    float t2 = (box.max[i] - origin[i]) / dir[i];
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    if (t1 > enter)
                    {
                        enter = t1;
                        axis = i;
                    }
                    exit = Mathf.Min(exit, t2);
                    missed = enter > exit;
                }
                if (!missed && axis >= 0 && enter <= nearest)
                {
                    nearest = enter;
                    Vector3 normal = Vector3.zero;
                    normal[axis] = dir[axis] > 0 ? -1 : 1;
                    hitInfo = new RaycastHit { point = origin + dir * enter, normal = normal, distance = enter, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// One physics step: bodies fall and move, then trigger exits and enters, then collision messages, then
        /// dynamic bodies are pushed out of solid boxes along the shallowest axis.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody body in Engine.Live<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    if (body.useGravity)
                    {
                        body.velocity += gravity * dt;
                    }
                    body.transform.position += body.velocity * dt;
                }
            }

            List<Collider> colliders = Engine.Live<Collider>();
            Rigidbody[] bodies = new Rigidbody[colliders.Count];
            Bounds[] boxes = new Bounds[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
                boxes[i] = colliders[i].bounds;
            }
            HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Two kinematic bodies count as touching too, so their solid colliders get
                    // OnCollisionEnter; Unity reports no collision between two kinematic bodies by
                    // default.
                    if ((bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && Touching(boxes[i], boxes[j]))
                    {
                        contacts.Add((colliders[i], colliders[j]));
                    }
                }
            }

            HashSet<(Collider, Collider)> previous = s_contacts;
            s_contacts = contacts;
            foreach ((Collider a, Collider b) in previous)
            {
                if ((a.isTrigger || b.isTrigger) && !contacts.Contains((a, b)) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    SendBoth(a, b, "OnTriggerExit", b, a);
                }
            }
            foreach ((Collider a, Collider b) in contacts)
            {
                if ((a.isTrigger || b.isTrigger) && !previous.Contains((a, b)))
                {
                    SendBoth(a, b, "OnTriggerEnter", b, a);
                }
            }
            // Only OnCollisionEnter is sent; Unity also sends OnCollisionStay and OnCollisionExit,
            // and OnTriggerStay for triggers, none of which this step raises.
            foreach ((Collider a, Collider b) in contacts)
            {
                if (!a.isTrigger && !b.isTrigger && !previous.Contains((a, b)))
                {
                    SendBoth(a, b, "OnCollisionEnter", new Collision(b), new Collision(a));
                }
            }
            foreach ((Collider a, Collider b) in contacts)
            {
                if (!a.isTrigger && !b.isTrigger)
                {
                    Rigidbody bodyA = a.attachedRigidbody;
                    Rigidbody bodyB = b.attachedRigidbody;
                    bool dynamicA = bodyA != null && !bodyA.isKinematic;
                    bool dynamicB = bodyB != null && !bodyB.isKinematic;
                    // Of two dynamic bodies the faster one is stopped.
                    if (dynamicA && (!dynamicB || bodyA.velocity.sqrMagnitude >= bodyB.velocity.sqrMagnitude))
                    {
                        // Only one body moves, by the full depth and whatever its mass; Unity's
                        // solver shares the correction between dynamic bodies by mass.
                        PushOut(bodyA, a, b);
                    }
                    else if (dynamicB)
                    {
                        PushOut(bodyB, b, a);
                    }
                }
            }
        }

        /// <summary>Touching counts as contact, with a little room for rounding.</summary>
        private static bool Touching(Bounds a, Bounds b)
        {
            Vector3 room = new Vector3(1e-3f, 1e-3f, 1e-3f);
            return new Bounds(a.center, a.size + room * 2).Intersects(b);
        }

        private static void SendBoth(Collider a, Collider b, string message, object toA, object toB)
        {
            Engine.SendToObject(a.gameObject, message, toA);
            Engine.SendToObject(b.gameObject, message, toB);
        }

        private static void PushOut(Rigidbody body, Collider own, Collider other)
        {
            Bounds a = own.bounds;
            Bounds b = other.bounds;
            int axis = -1;
            float depth = Mathf.Infinity;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Mathf.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]);
                if (overlap < depth)
                {
                    depth = overlap;
                    axis = i;
                }
            }
            if (depth <= 0)
            {
                return;
            }
            Vector3 push = Vector3.zero;
            push[axis] = a.center[axis] < b.center[axis] ? -depth : depth;
            body.transform.position += push;
            Vector3 velocity = body.velocity;
            // The velocity along the push axis is just zeroed, with no friction along the other
            // axes, unlike Unity, which also applies the colliders' friction.
            velocity[axis] = 0;
            body.velocity = velocity;
        }

        internal static void Clear()
        {
            s_contacts.Clear();
        }
    }
}

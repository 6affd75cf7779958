// Stand-in for the Unity engine's 2D physics (Rigidbody2D, Collider2D and its shapes, PhysicsMaterial2D,
// Collision2D, Physics2D): the parts hold their values and AddForce changes the velocity; there is no
// simulation: the host reports contacts (EngineHost.Contact) and they are delivered as messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] private Vector2 m_Velocity;
        [SerializeField] private float m_AngularVelocity;
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private float m_Inertia = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints;
        [SerializeField] private bool m_Sleeping;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set
            {
                if (m_BodyType == RigidbodyType2D.Static) return;
                if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0) value.x = 0;
                if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0) value.y = 0;
                m_Velocity = value;
                m_Sleeping = false;
            }
        }
        public float angularVelocity
        {
            get { return m_AngularVelocity; }
            set { if (m_BodyType != RigidbodyType2D.Static && !freezeRotation) m_AngularVelocity = value; }
        }
        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static) { m_Velocity = Vector2.zero; m_AngularVelocity = 0; }
            }
        }
        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 0.0001f); } }
        public float drag { get { return m_Drag; } set { m_Drag = Mathf.Max(value, 0f); } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = Mathf.Max(value, 0f); } }
        public float inertia { get { return m_Inertia; } set { m_Inertia = Mathf.Max(value, 0.0001f); } }
        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public bool freezeRotation
        {
            get { return (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { m_Constraints = value ? m_Constraints | RigidbodyConstraints2D.FreezeRotation : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        /// <summary>The body's position is its transform's.</summary>
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        /// <summary>Rotation in degrees about z.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        private bool Movable { get { return m_BodyType == RigidbodyType2D.Dynamic; } }

        /// <summary>Force: v += F / m * fixedDeltaTime; Impulse: v += F / m. Only dynamic bodies respond.</summary>
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (!Movable) return;
            // The velocity changes at once here, a Force being scaled by fixedDeltaTime, whereas
            // Unity accumulates a Force and applies it to the velocity in the next physics step.
            velocity = m_Velocity + force / m_Mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
        /// <summary>Torque in degrees: ω += τ / I (× fixedDeltaTime for Force).</summary>
        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }
        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (!Movable) return;
            // As with AddForce, the angular velocity changes at once here, whereas Unity applies
            // the torque in the next physics step.
            angularVelocity = m_AngularVelocity + torque / m_Inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }

        /// <summary>Moves at once (there is no physics step to wait for).</summary>
        public void MovePosition(Vector2 position) { this.position = position; }
        /// <summary>
        /// The rotation is set at once here, whereas Unity applies MoveRotation in the next physics
        /// step.
        /// </summary>
        public void MoveRotation(float angle) { rotation = angle; }

        public void Sleep() { m_Sleeping = true; m_Velocity = Vector2.zero; m_AngularVelocity = 0; }
        public void WakeUp() { m_Sleeping = false; }
        public bool IsSleeping() { return m_Sleeping; }
        public bool IsAwake() { return !m_Sleeping; }
    }

    public class PhysicsMaterial2D : Object
    {
        [SerializeField] private float m_Bounciness;
        [SerializeField] private float m_Friction = 0.4f;

        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }

        public float bounciness { get { return m_Bounciness; } set { m_Bounciness = value; } }
        public float friction { get { return m_Friction; } set { m_Friction = value; } }
    }

    /// <summary>Collider2D; its shape gives the bounds. Non-abstract so RequireComponent(typeof(Collider2D)) can add one.</summary>
    public class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private PhysicsMaterial2D m_Material;
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private float m_Density = 1f;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public float density { get { return m_Density; } set { m_Density = value; } }
        public float friction { get { return m_Material != null ? m_Material.friction : 0.4f; } }
        public float bounciness { get { return m_Material != null ? m_Material.bounciness : 0f; } }

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The shape's extent in local units, about the offset.</summary>
        internal virtual Bounds LocalShape() { return new Bounds(Vector3.zero, Vector3.zero); }

        /// <summary>World bounds: the shape's local box turned by the transform, as an axis-aligned box.</summary>
        public Bounds bounds
        {
            get
            {
                var s = LocalShape();
                var c = (Vector3)m_Offset + s.center;
                var e = s.extents;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0), max = new Vector3(float.MinValue, float.MinValue, 0);
                for (var i = 0; i < 4; i++)
                {
                    var p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, 0));
                    min = Vector3.Min(min, p); max = Vector3.Max(max, p);
                }
                min.z = max.z = transform.position.z;
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public float edgeRadius { get; set; }
        internal override Bounds LocalShape() { return new Bounds(Vector3.zero, new Vector3(m_Size.x + 2 * edgeRadius, m_Size.y + 2 * edgeRadius, 0)); }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override Bounds LocalShape() { return new Bounds(Vector3.zero, new Vector3(2 * m_Radius, 2 * m_Radius, 0)); }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] private List<Vector2[]> m_Paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public Vector2[] points { get { return m_Paths.Count > 0 ? m_Paths[0] : new Vector2[0]; } set { SetPath(0, value); } }
        public int pathCount { get { return m_Paths.Count; } set { while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]); if (m_Paths.Count > value) m_Paths.RemoveRange(value, m_Paths.Count - value); } }
        public Vector2[] GetPath(int index) { return m_Paths[index]; }
        public void SetPath(int index, Vector2[] points)
        {
            // An index past the last path grows the path list here, unlike Unity, which throws
            // when the index is not below pathCount.
            if (index >= m_Paths.Count) pathCount = index + 1;
            m_Paths[index] = points ?? new Vector2[0];
        }
        public int GetTotalPointCount() { return m_Paths.Sum(p => p.Length); }
        internal override Bounds LocalShape()
        {
            var list = m_Paths.SelectMany(p => p).ToArray();
            if (list.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            Vector2 min = list.Aggregate(Vector2.Min), max = list.Aggregate(Vector2.Max);
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    /// <summary>One point of a reported contact, as seen from the side that receives it.</summary>
    public struct ContactPoint2D
    {
        internal Vector2 m_Point, m_Normal, m_RelativeVelocity;
        internal Collider2D m_Collider, m_OtherCollider;

        public Vector2 point { get { return m_Point; } }
        /// <summary>Points from the other collider towards this one.</summary>
        public Vector2 normal { get { return m_Normal; } }
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        /// <summary>
        /// Always 0 in this stub, whereas Unity gives the distance between the two colliders at
        /// this point.
        /// </summary>
        public float separation { get { return 0f; } }
        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherCollider == null ? null : m_OtherCollider.attachedRigidbody; } }
        /// <summary>
        /// Always true here, whereas in Unity a contact can be disabled, for example by an
        /// effector.
        /// </summary>
        public bool enabled { get { return true; } }
    }

    /// <summary>A collision as one side sees it: collider is the other side's, otherCollider this side's.</summary>
    public class Collision2D
    {
        internal Collider2D m_Collider, m_OtherCollider;
        internal ContactPoint2D[] m_Contacts;
        internal Vector2 m_RelativeVelocity;

        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider.attachedRigidbody; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherCollider.attachedRigidbody; } }
        /// <summary>The other side's object: its rigidbody's when it has one, else its collider's.</summary>
        public GameObject gameObject { get { var rb = rigidbody; return rb != null ? rb.gameObject : m_Collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
        public ContactPoint2D[] contacts { get { return m_Contacts; } }
        public int contactCount { get { return m_Contacts.Length; } }
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        /// <summary>
        /// Always true here, whereas in Unity a collision can be disabled, for example by an
        /// effector.
        /// </summary>
        public bool enabled { get { return true; } }
        public ContactPoint2D GetContact(int index) { return m_Contacts[index]; }
        public int GetContacts(ContactPoint2D[] contacts)
        {
            var n = Math.Min(contacts.Length, m_Contacts.Length);
            Array.Copy(m_Contacts, contacts, n);
            return n;
        }
    }

    public static class Physics2D
    {
        private static readonly Vector2 DefaultGravity = new Vector2(0, -9.81f);
        private static readonly HashSet<long> ignoredPairs = new HashSet<long>();

        public static Vector2 gravity { get; set; } = DefaultGravity;

        static Physics2D()
        {
            World.resetHooks.Add(() => { gravity = DefaultGravity; ignoredPairs.Clear(); });
        }

        private static long Key(Object a, Object b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null)
            {
                Debug.LogError("Cannot ignore collisions: a collider is null.");
                return;
            }
            if (ignore) ignoredPairs.Add(Key(collider1, collider2));
            else ignoredPairs.Remove(Key(collider1, collider2));
        }
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            return collider1 != null && collider2 != null && ignoredPairs.Contains(Key(collider1, collider2));
        }
    }
}

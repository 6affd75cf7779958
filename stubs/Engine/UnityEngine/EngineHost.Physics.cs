// Stand-in for the Unity engine's 2D physics contacts: the host reports a contact of a coin with an object
// and the scripts of both sides get OnCollisionEnter2D / OnTriggerEnter2D / OnTriggerExit2D.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ContactKind { Hit, Enter, Exit }

    public static partial class EngineHost
    {
        /// <summary>
        /// A contact of coin with other, as Unity's physics would report it: Hit = collision (neither collider a
        /// trigger), Enter/Exit = trigger (at least one a trigger). Each side's colliders are its own, then its
        /// active children's; the first enabled pair of the right kind not set by
        /// Physics2D.IgnoreCollision is used. Skipped (false) when an object is inactive, no such pair exists,
        /// neither side has a Rigidbody2D, or a side's rigidbody is not simulated.
        /// Every MonoBehaviour (enabled or not, as in Unity) on each collider's object, and on its rigidbody's
        /// object when that differs, gets the message seeing the other side.
        /// </summary>
        public static bool Contact(ContactKind kind, GameObject coin, GameObject other)
        {
            if (coin == null || other == null || !coin.activeInHierarchy || !other.activeInHierarchy) return false;
            var pair = Colliders(coin).SelectMany(a => Colliders(other).Select(b => new[] { a, b }))
                .FirstOrDefault(p => p[0].enabled && p[1].enabled && !Physics2D.GetIgnoreCollision(p[0], p[1])
                    && (kind == ContactKind.Hit) == !(p[0].isTrigger || p[1].isTrigger));
            if (pair == null) return false;
            Collider2D ca = pair[0], cb = pair[1];
            Rigidbody2D ra = ca.attachedRigidbody, rb = cb.attachedRigidbody;
            if (ra == null && rb == null) return false;
            if ((ra != null && !ra.simulated) || (rb != null && !rb.simulated)) return false;

            if (kind == ContactKind.Hit)
            {
                Bounds ba = ca.bounds, bb = cb.bounds;
                var point = (Vector2)Vector3.Min(Vector3.Max(ba.center, bb.min), bb.max);
                var normal = ((Vector2)ba.center - point).normalized;
                if (normal == Vector2.zero) normal = ((Vector2)ba.center - (Vector2)bb.center).normalized;
                Deliver(ca, "OnCollisionEnter2D", Seen(ca, cb, point, normal));
                Deliver(cb, "OnCollisionEnter2D", Seen(cb, ca, point, -normal));
            }
            else
            {
                var message = kind == ContactKind.Enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                Deliver(ca, message, cb);
                Deliver(cb, message, ca);
            }
            return true;
        }

        /// <summary>The object's colliders, then its active children's.</summary>
        private static Collider2D[] Colliders(GameObject go) { return go.GetComponentsInChildren<Collider2D>(); }

        private static Collision2D Seen(Collider2D self, Collider2D other, Vector2 point, Vector2 normal)
        {
            var relative = Velocity(other) - Velocity(self);
            var contact = new ContactPoint2D { m_Point = point, m_Normal = normal, m_RelativeVelocity = relative, m_Collider = other, m_OtherCollider = self };
            return new Collision2D { m_Collider = other, m_OtherCollider = self, m_RelativeVelocity = relative, m_Contacts = new[] { contact } };
        }

        private static Vector2 Velocity(Collider2D c)
        {
            var rb = c.attachedRigidbody;
            return rb == null ? Vector2.zero : rb.velocity;
        }

        private static void Deliver(Collider2D self, string message, object arg)
        {
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed) World.CallMessage(mb, message, arg);
                }
            }
        }
    }
}

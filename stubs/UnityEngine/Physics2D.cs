// Stand-in for Unity's 2D physics: bodies keep velocity and forces change it, but nothing moves,
// falls or collides by itself. Contacts come from the host through Physics2D.Touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public Vector2 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Engine.frameTime);
            }
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            // The position is ignored, so no turning force results, unlike Unity, which adds
            // torque when the point is off the centre of mass.
            AddForce(force, mode);
        }

        /// <summary>
        /// Turns the transform at once, while Unity applies MoveRotation at the next physics step.
        /// </summary>
        public void MoveRotation(float angle) { transform.eulerAngles = new Vector3(0, 0, angle); }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class HingeJoint2D : Behaviour
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;

        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (a == null || b == null) return;
            if (ignore)
            {
                ignored.Add((a, b));
                ignored.Add((b, a));
            }
            else
            {
                ignored.Remove((a, b));
                ignored.Remove((b, a));
            }
        }

        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) { return ignored.Contains((a, b)); }

        /// <summary>
        /// Host call: collider a touches collider b at a point, a moving at relativeVelocity against b.
        /// Returns false when either is disabled or the pair is ignored.
        /// </summary>
        public static bool Touch(Collider2D a, Collider2D b, Vector2 point, Vector2 relativeVelocity)
        {
            if (!a || !b || !a.enabled || !b.enabled || GetIgnoreCollision(a, b)) return false;
            if (a.isTrigger || b.isTrigger)
            {
                Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                return true;
            }
            var normal = ((Vector2)a.transform.position - (Vector2)b.transform.position).normalized;
            Engine.SendAll(a.gameObject, "OnCollisionEnter2D", Contact(b, point, normal, -relativeVelocity));
            Engine.SendAll(b.gameObject, "OnCollisionEnter2D", Contact(a, point, -normal, relativeVelocity));
            return true;
        }

        static Collision2D Contact(Collider2D other, Vector2 point, Vector2 normal, Vector2 velocity)
        {
            var contact = new ContactPoint2D { point = point, normal = normal };
            return new Collision2D { collider = other, contacts = new[] { contact }, relativeVelocity = velocity };
        }
    }
}

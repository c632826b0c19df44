// Part of the engine stand-in (stubs/UnityEngine): bodies, colliders, joints and point queries.
// Nothing moves a body but the scripts' own calls: no gravity, no joints pulling, no collisions.
using System;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    public class Rigidbody2D : Component
    {
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1;
        public bool isKinematic { get; set; }
        public Vector2 velocity { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }

        /// <summary>
        /// Read back through the transform, so it is always wrapped to 0 up to 360 degrees, while
        /// Unity's Rigidbody2D.rotation keeps unbounded angles such as 450.
        /// </summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        /// <summary>
        /// The velocity changes at once here, by force / mass * fixedDeltaTime, while Unity applies
        /// the force in the next physics step.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
                velocity += force / mass * Time.fixedDeltaTime;
        }

        /// <summary>
        /// Sets the angle at once, while Unity moves the body there during the next physics step.
        /// </summary>
        public void MoveRotation(float angle) { rotation = angle; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && (Closest(point) - point).sqrMagnitude < 1e-10f; }

        /// <summary>
        /// The point of the shape nearest to p: p itself when the shape holds it.
        /// </summary>
        internal abstract Vector2 Closest(Vector2 p);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// Treats the box as axis-aligned and ignores the transform's rotation, unlike Unity's
        /// BoxCollider2D, which turns with it.
        /// </summary>
        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 c = transform.position;
            Vector3 s = transform.lossyScale;
            float hx = size.x * Math.Abs(s.x) / 2;
            float hy = size.y * Math.Abs(s.y) / 2;
            return new Vector2(Mathf.Clamp(p.x, c.x - hx, c.x + hx), Mathf.Clamp(p.y, c.y - hy, c.y + hy));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 c = transform.position;
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            Vector2 d = p - c;
            return d.magnitude <= r ? p : c + d.normalized * r;
        }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
            rigidbody = other.GetComponentInParent<Rigidbody2D>();
            gameObject = rigidbody != null ? rigidbody.gameObject : other.gameObject;
        }

        public Collider2D collider { get; private set; }
        public Rigidbody2D rigidbody { get; private set; }
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }

        public override string ToString() { return "motorSpeed " + motorSpeed; }
    }

    [RequireComponent(typeof(Rigidbody2D))]
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public Vector2 connectedAnchor { get; set; }
    }

    public class SpringJoint2D : Joint2D
    {
        public bool autoConfigureDistance { get; set; } = true;
        public float distance { get; set; }
        public float frequency { get; set; }
        public float dampingRatio { get; set; }
    }

    public class HingeJoint2D : Joint2D
    {
        public JointMotor2D motor { get; set; }
    }

    public class SurfaceEffector2D : Behaviour
    {
    }

    public class PointEffector2D : Behaviour
    {
        public float forceMagnitude { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>
    /// The scripts cast with zero length or direction, so a ray tests its origin point only.
    /// </summary>
    public static class Physics2D
    {
        static Collider2D[] Colliders()
        {
            return Host.SceneComponents().OfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return RaycastAll(origin, direction, 0).FirstOrDefault();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            return Colliders().Where(c => c.OverlapPoint(origin)).Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
        }

        /// <summary>
        /// Tests only the circle at the origin and ignores direction and distance, unlike Unity,
        /// which sweeps the circle along the direction.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return Colliders()
                .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (c.Closest(origin) - origin).magnitude <= radius)
                .Select(c => new RaycastHit2D { collider = c, point = c.Closest(origin) }).ToArray();
        }
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force)
        {
            velocity += force / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
            rigidbody = other.GetComponentInParent<Rigidbody>();
            gameObject = rigidbody != null ? rigidbody.gameObject : other.gameObject;
        }

        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get; private set; }
        public GameObject gameObject { get; private set; }
    }

    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }
}

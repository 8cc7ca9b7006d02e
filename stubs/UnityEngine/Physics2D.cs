// Stand-in for UnityEngine's 2D physics: box colliders, rigidbodies, constant forces, raycasts and
// the physics materials and effectors the scripts touch. The Engine host steps the bodies.
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum ForceMode2D { Force, Impulse }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Rotation is ignored here, unlike Unity, whose box bounds grow to enclose a rotated box.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0);
                return new Bounds(new Vector3(center.x, center.y, 0), new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float angularDamping;
        public float angularVelocity;
        public Vector2 linearVelocity;
        internal Vector2 force;

        public Vector2 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) linearVelocity += force / mass;
            else this.force += force;
        }
    }

    public class ConstantForce2D : Behaviour
    {
        public Vector2 force;
        public Vector2 relativeForce;
    }

    public class BuoyancyEffector2D : Behaviour { }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance;
        public Collider2D collider;

        public Transform transform => collider?.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>
        /// Nearest enabled collider on the mask's layers along the ray; one that holds the origin is hit
        /// at distance 0, and a ray with no x or y direction hits only a collider under its origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Engine.LiveComponents<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                float tMin = 0f, tMax = distance;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref tMin, ref tMax)) continue;
                if (!Slab(origin.y, dir.y, b.min.y, b.max.y, ref tMin, ref tMax)) continue;
                if (tMin < best.distance)
                {
                    best = new RaycastHit2D { distance = tMin, point = origin + dir * tMin, collider = c };
                }
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float tMin, ref float tMax)
        {
            if (Mathf.Abs(dir) < 1e-7f) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tMin = System.Math.Max(tMin, t1);
            tMax = System.Math.Min(tMax, t2);
            return tMin <= tMax;
        }
    }
}

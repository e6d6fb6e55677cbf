// Stand-in for the Unity engine (physics: Rigidbody, colliders, Physics, RaycastHit, Collision): keeps what is set; there is no physics world, so a ray tests each collider's bounds (Collider.Raycast, Physics.RaycastAll) and the other Physics queries find no hits; non-kinematic bodies move by their velocity each fixed step.
namespace UnityEngine
{
    /// <summary>How a rigidbody's drawn position follows the physics steps.</summary>
    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
    }

    /// <summary>A body moved by physics; position and rotation are its transform's.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        public RigidbodyInterpolation interpolation;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }

    /// <summary>Base of every collider; its world bounds follow the transform.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The collider's box in its own space.</summary>
        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);

        public Bounds bounds
        {
            get
            {
                var local = LocalBounds;
                var scale = transform.lossyScale;
                var center = transform.TransformPoint(local.center);
                var size = new Vector3(Mathf.Abs(local.size.x * scale.x), Mathf.Abs(local.size.y * scale.y), Mathf.Abs(local.size.z * scale.z));
                return new Bounds(center, size);
            }
        }

        /// <summary>Casts the ray against this collider's world bounds.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!enabled || !gameObject.activeInHierarchy) return false;
            var b = bounds;
            var min = b.min;
            var max = b.max;
            var o = ray.origin;
            var d = ray.direction;
            var tMin = 0f;
            var tMax = maxDistance;
            var normal = Vector3.zero;
            for (var axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis]) return false;
                    continue;
                }
                var t1 = (min[axis] - o[axis]) / d[axis];
                var t2 = (max[axis] - o[axis]) / d[axis];
                var sign = -1f;
                if (t1 > t2)
                {
                    var t = t1;
                    t1 = t2;
                    t2 = t;
                    sign = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = Vector3.zero;
                    normal[axis] = sign;
                }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            hitInfo = new RaycastHit(ray.GetPoint(tMin), normal, tMin, this);
            return true;
        }
    }

    /// <summary>A box collider.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        protected override Bounds LocalBounds => new Bounds(center, size);
    }

    /// <summary>A sphere collider.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        protected override Bounds LocalBounds => new Bounds(center, Vector3.one * (radius * 2f));
    }

    /// <summary>A capsule collider; direction 0, 1, 2 is the x, y, z axis.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        protected override Bounds LocalBounds
        {
            get
            {
                var size = Vector3.one * (radius * 2f);
                size[direction] = Mathf.Max(height, radius * 2f);
                return new Bounds(center, size);
            }
        }
    }

    /// <summary>A collider shaped by a mesh.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        protected override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : base.LocalBounds;
    }

    /// <summary>What a ray hit.</summary>
    public struct RaycastHit
    {
        private Collider hitCollider;

        public RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            hitCollider = collider;
        }

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => hitCollider;
        public Transform transform => hitCollider != null ? hitCollider.transform : null;
    }

    /// <summary>A collision as passed to OnCollision* messages.</summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    /// <summary>Physics queries. The stand-in has no physics world: RaycastAll tests the scene's colliders as Collider.Raycast
    /// does; the other casts and overlaps find nothing.</summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        /// <summary>Every hit of the ray on a collider of the scene whose layer the mask holds, in no order.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new System.Collections.Generic.List<RaycastHit>();
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out var hit, maxDistance))
                {
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        /// <summary>With no physics world there are no contacts to ignore.</summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
        }
    }
}

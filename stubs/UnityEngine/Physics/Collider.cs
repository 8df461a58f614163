// Stand-in for the Unity engine (UnityEngine.Collider, BoxCollider, SphereCollider, PhysicMaterial): shapes for the plain queries in Physics, axis-aligned, no solving.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // Distance along a unit direction to where a ray from outside enters the shape.
        internal abstract bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);

        internal abstract Vector3 ClosestPointTo(Vector3 point);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        private Vector3 HalfExtents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector3(Mathf.Abs(scale.x * size.x), Mathf.Abs(scale.y * size.y), Mathf.Abs(scale.z * size.z)) * 0.5f;
            }
        }

        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            // The box ignores the transform's rotation and stays axis-aligned in world space,
            // unlike Unity, whose box colliders turn with their object.
            Vector3 c = transform.TransformPoint(center), e = HalfExtents;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            normal = Vector3.zero;
            Slab(origin.x, direction.x, c.x, e.x, Vector3.right, ref enter, ref exit, ref normal);
            Slab(origin.y, direction.y, c.y, e.y, Vector3.up, ref enter, ref exit, ref normal);
            Slab(origin.z, direction.z, c.z, e.z, Vector3.forward, ref enter, ref exit, ref normal);
            distance = enter;
            return enter >= 0f && enter <= exit;
        }

        private static void Slab(float origin, float direction, float center, float extent, Vector3 axis, ref float enter, ref float exit, ref Vector3 normal)
        {
            float near = (center - extent - origin) / direction, far = (center + extent - origin) / direction;
            Vector3 side = -axis;
            if (near > far)
            {
                (near, far) = (far, near);
                side = axis;
            }
            if (near > enter)
            {
                enter = near;
                normal = side;
            }
            if (far < exit)
                exit = far;
        }

        internal override Vector3 ClosestPointTo(Vector3 point)
        {
            Vector3 c = transform.TransformPoint(center), e = HalfExtents;
            return new Vector3(Mathf.Clamp(point.x, c.x - e.x, c.x + e.x), Mathf.Clamp(point.y, c.y - e.y, c.y + e.y), Mathf.Clamp(point.z, c.z - e.z, c.z + e.z));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        private float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }

        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center), offset = origin - c;
            float r = WorldRadius, b = Vector3.Dot(offset, direction), outside = offset.sqrMagnitude - r * r;
            float disc = b * b - outside;
            distance = -b - Mathf.Sqrt(Mathf.Max(disc, 0f));
            normal = (origin + direction * distance - c) / r;
            return outside > 0f && b < 0f && disc >= 0f;
        }

        internal override Vector3 ClosestPointTo(Vector3 point)
        {
            Vector3 c = transform.TransformPoint(center), offset = point - c;
            float r = WorldRadius;
            return offset.sqrMagnitude <= r * r ? point : c + offset.normalized * r;
        }
    }

    /// <summary>
    /// Keeps only a name. Unity's PhysicMaterial also has friction and bounciness settings, which
    /// this class lacks.
    /// </summary>
    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }
}

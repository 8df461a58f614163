// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit, QueryTriggerInteraction): plain geometric queries over the enabled colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform
        {
            get
            {
                if (collider == null)
                    return null;
                Rigidbody body = collider.attachedRigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        private static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider collider in Queried(layerMask, queryTriggerInteraction))
            {
                if (collider.Raycast(origin, direction, out float distance, out Vector3 normal) && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { point = origin + direction * distance, normal = normal, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int count = 0;
            foreach (Collider collider in Queried(layerMask, queryTriggerInteraction))
            {
                if (count == results.Length)
                    break;
                if ((collider.ClosestPointTo(position) - position).sqrMagnitude <= radius * radius)
                    results[count++] = collider;
            }
            return count;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
                ignoredPairs.Add((collider1, collider2));
            else
            {
                ignoredPairs.Remove((collider1, collider2));
                ignoredPairs.Remove((collider2, collider1));
            }
        }

        internal static bool IsIgnored(Collider collider1, Collider collider2)
        {
            return ignoredPairs.Contains((collider1, collider2)) || ignoredPairs.Contains((collider2, collider1));
        }

        private static IEnumerable<Collider> Queried(int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                // UseGlobal is treated like Collide, so triggers are hit; Unity reads
                // Physics.queriesHitTriggers instead, which is true by default.
                if (collider.enabled && collider.gameObject.activeInHierarchy
                    && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && !(collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
                    yield return collider;
            }
        }
    }
}

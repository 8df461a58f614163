using UnityEngine;

/// <summary>
/// Last instance to wake becomes the static Instance; its direct children are the waypoints an AI
/// explores when it has nothing to chase.
/// </summary>
public class WaypointGraph : MonoBehaviour
{
    protected static WaypointGraph instance;
    public static WaypointGraph Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Every waypoint once, starting at the one nearest to from and going on in child order, wrapping
    /// around. With children A, B, C, D and C nearest, the path is C, D, A, B. A graph without
    /// children gives its own position as the only point.
    /// </summary>
    public Vector3[] FindPath(Vector3 from)
    {
        int count = transform.childCount;
        if (count == 0)
        {
            return new Vector3[] { transform.position };
        }

        int nearest = 0;
        float nearestDistance = Mathf.Infinity;
        for (int i = 0; i < count; i++)
        {
            float distance = Vector3.Distance(from, transform.GetChild(i).position);
            if (distance < nearestDistance)
            {
                nearest = i;
                nearestDistance = distance;
            }
        }

        Vector3[] path = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            path[i] = transform.GetChild((nearest + i) % count).position;
        }
        return path;
    }
}

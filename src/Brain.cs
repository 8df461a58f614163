/*
 * Runs an AI's targeting and navigation on each physics step. FixedUpdate calls AnalyzeTargets,
 * then AnalyzeTargetDistance, then AnalyzeTargetMovement, and all three share `target` and
 * `ThreatDetected`. A tagged collider found in the scan sphere is held as a threat with the flag
 * true. A random interest point may also be held as `target`, with the flag false. Movement is
 * leashed to the spawner's transform. With no target, the agent walks waypoints that GetWaypoint
 * pulls from WaypointGraph.
 */
using UnityEngine;
using UnityEngine.AI;
using RalnoVex;

public class Brain : SpawnablePrefab
{
    [Header("Body Properties")]
    [ReadOnly]
    public Transform spawnConfigParent;
    /// <summary>
    /// Serves two purposes: it is the leash radius around `spawnConfigParent`, and it is the
    /// arrival distance at which an explore point counts as reached.
    /// </summary>
    public float maxspawnParentDistance = 1;

    [Header("Scanning Properties")]
    public Transform scanner;
    /// <summary>
    /// `~0` sets every bit, so by default the scan includes all layers.
    /// </summary>
    public LayerMask scanningLayerMask = ~0;
    public string[] scanningTag;
    public float aggroSize = 6;
    /// <summary>
    /// Once a threat is farther than this, AnalyzeTargetDistance drops it. Keeping it larger than
    /// `aggroSize` stops a target from being lost as soon as it is acquired.
    /// </summary>
    public float aggroLostFocusSize = 10;
    /// <summary>
    /// Read only in Awake to size both buffers. Changing it afterwards has no effect. Overlaps
    /// beyond this count are not returned by the non-allocating query.
    /// </summary>
    public int bufferSize = 100;

    [Header("Target Properties")]
    [ReadOnly]
    public Transform target;
    /// <summary>
    /// Reused on every scan. Only the first `colliderListCount` entries belong to the latest query;
    /// later slots can hold stale colliders.
    /// </summary>
    Collider[] colliderList;
    int colliderListCount;
    RaycastHit[] raycastHitList;
    int raycastHitCount;
    private bool threatDetected;
    public bool ThreatDetected
    {
        get
        {
            return threatDetected;
        }
        set
        {
            threatDetected = value;
        }
    }

    NavMeshAgent navMeshAgent;
    public NavMeshAgent NavMeshAgent
    {
        get
        {
            return navMeshAgent;
        }
        set
        {
            navMeshAgent = value;
        }
    }

    /// <summary>
    /// Runs the real AnalyzeTargets with drawing enabled, so drawing gizmos can change `target` and
    /// `ThreatDetected` as well.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, aggroSize);
        Gizmos.DrawWireSphere(transform.position, aggroLostFocusSize);

        AnalyzeTargets(true);

        Gizmos.DrawWireSphere(transform.position, navMeshAgent.radius);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(explorePoint, 0.250f);

        if (exploreWaypoints != null)
        {
            if (exploreWaypoints.Length > 0)
            {
                for (int waypointIndex = 0; waypointIndex < exploreWaypoints.Length; waypointIndex++)
                {
                    // Skips the last index so that each line joins a waypoint to the one after it.
                    if (exploreWaypoints.Length != waypointIndex + 1)
                    {
                        Gizmos.DrawLine(exploreWaypoints[waypointIndex], exploreWaypoints[waypointIndex + 1]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes the spawner's transform only when this instance is the one that config just spawned.
    /// AnalyzeTargetMovement reads it on every physics step.
    /// </summary>
    public override void OnSpawnFromPrefabConfigEvent(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        base.OnSpawnFromPrefabConfigEvent(spawnablePrefabConfig);

        // Set the parent of this body to the config parent object;
        if (spawnablePrefabConfig.LastSpawned == transform)
            spawnConfigParent = spawnablePrefabConfig.transform;
    }

    public override void Awake()
    {
        base.Awake();

        colliderList = new Collider[bufferSize];
        raycastHitList = new RaycastHit[bufferSize];

        navMeshAgent = GetComponent<NavMeshAgent>();
    }

    /// <summary>
    /// The order matters. The distance check has to see a target the scan just picked, and movement
    /// has to act on the result of both.
    /// </summary>
    public override void FixedUpdate()
    {
        base.FixedUpdate();

        AnalyzeTargets();
        AnalyzeTargetDistance();
        AnalyzeTargetMovement();
    }

    public override void Start()
    {
        base.Start();
    }

    Vector3 explorePoint;
    int exploreWaypointsIndex;
    Vector3[] exploreWaypoints;
    /// <summary>
    /// Returns the next point of a cached path. A new path is built when the cache is null, empty,
    /// or already handed out its last point. Example: for a 3-point path, calls return points 0, 1
    /// and 2. The next call sees index 2 equal to Length - 1, builds a new path and returns its
    /// point 0. FindPath is expected to return at least one point.
    /// </summary>
    public Vector3 GetWaypoint()
    {
        bool generateWaypoints = false;
        if (exploreWaypoints == null)
            generateWaypoints = true;
        else
        {
            if (exploreWaypoints.Length == 0)
                generateWaypoints = true;
            else
            {
                if (exploreWaypoints.Length == (exploreWaypointsIndex + 1))
                    generateWaypoints = true;
            }
        }

        if (generateWaypoints)
        {
            exploreWaypoints = WaypointGraph.Instance.FindPath(transform.position);
            // Set to -1 so that the increment below yields index 0.
            exploreWaypointsIndex = -1;
        }

        exploreWaypointsIndex++;
        return exploreWaypoints[exploreWaypointsIndex];
    }

    /// <summary>
    /// Scans only while no threat is held. An interest-point target still carries a false flag, so
    /// scanning continues and a tagged collider can replace it.
    /// </summary>
    void AnalyzeTargets(bool drawGizmo = false)
    {
        // Scanning happens with no target or while only an interest point is held.
        if (target == null || !ThreatDetected)
        {
            // The returned count is capped by the buffer length, and only that many entries are
            // read below.
            colliderListCount = Physics.OverlapSphereNonAlloc(transform.position, aggroSize, colliderList, scanningLayerMask, QueryTriggerInteraction.Ignore);
            if (colliderList != null)
            {
                // Scan entire radius;
                for (int colliderIndex = 0; colliderIndex < colliderListCount; colliderIndex++)
                {
                    // Every tag must match;
                    bool tagValidation = true;
                    // A collider passes only when CompareTag succeeds for every entry. If
                    // `scanningTag` is empty, every collider passes.
                    for (int tagIndex = 0; tagIndex < scanningTag.Length; tagIndex++)
                    {
                        if (colliderList[colliderIndex].transform.gameObject.CompareTag(scanningTag[tagIndex]))
                            continue;

                        // Tag was not found;
                        tagValidation = false;
                        break;
                    }

                    // Unwatning Target;
                    if (!tagValidation)
                        continue;

                    // Target is null or an interest point;
                    if (target == null || !ThreatDetected)
                    {
                        // The first passing collider replaces a null or interest-point target.
                        // After that, a later collider replaces it only when it is strictly nearer
                        // to this body.
                        target = colliderList[colliderIndex].transform;
                        ThreatDetected = true;
                    }
                    else
                    {
                        float candidateDistance = Vector3.Distance(transform.position, colliderList[colliderIndex].transform.position);
                        float targetDistance = Vector3.Distance(transform.position, target.position);

                        // This particular target is closer then the last target;
                        if (candidateDistance < targetDistance)
                        {
                            target = colliderList[colliderIndex].transform;
                            ThreatDetected = true;
                        }
                    }

                    // Draws white lines to passing candidates that are not the current pick at
                    // that moment. The cyan line below marks the final choice.
                    if (drawGizmo && target != colliderList[colliderIndex].transform)
                    {
                        Gizmos.color = Color.white;
                        Gizmos.DrawLine(transform.position, colliderList[colliderIndex].transform.position);
                    }
                }

                if (drawGizmo)
                {
                    if (target != null)
                    {
                        Gizmos.color = Color.cyan;
                        Gizmos.DrawLine(transform.position, target.transform.position);
                    }
                }
            }

            // Runs after the scan if no threat was found. A random interest point is chosen when
            // there is no target, and a new one is drawn once the current one is within 3 units.
            if (InterestPoints.Instance != null)
            {
                if (!ThreatDetected)
                {
                    if (target == null)
                    {
                        target = InterestPoints.Instance.InterestTransforms[Random.Range(0, InterestPoints.Instance.InterestTransforms.Count)];
                    }
                    else
                    {
                        if (Vector3.Distance(target.position, transform.position) < 3)
                        {
                            target = InterestPoints.Instance.InterestTransforms[Random.Range(0, InterestPoints.Instance.InterestTransforms.Count)];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A threat beyond `aggroLostFocusSize` is cleared to null. An interest-point target is kept,
    /// and only the flag is forced false. Within range, the target stays a threat only if it
    /// matches at least one tag.
    /// </summary>
    void AnalyzeTargetDistance()
    {
        if (target != null)
        {
            if (Vector3.Distance(transform.position, target.position) > aggroLostFocusSize)
            {
                if (ThreatDetected)
                {
                    target = null;
                }
                ThreatDetected = false;
            }
            else
            {
                // Scan tag;
                bool tagValidation = false;
                for (int tagIndex = 0; tagIndex < scanningTag.Length; tagIndex++)
                {
                    if (target.gameObject.CompareTag(scanningTag[tagIndex]))
                    {
                        tagValidation = true;
                        break;
                    }
                }

                // Target is invalid tag;
                if (!tagValidation)
                {
                    if (ThreatDetected)
                    {
                        target = null;
                    }
                    ThreatDetected = false;
                }
            }
        }
    }

    /// <summary>
    /// Returning to the spawner takes priority over both chasing and exploring.
    /// </summary>
    void AnalyzeTargetMovement()
    {
        // Spawn Body Main Pivot Point is far away;
        if (Vector3.Distance(transform.position, spawnConfigParent.transform.position) > maxspawnParentDistance)
        {
            // Go back to spawn pivot point;
            navMeshAgent.SetDestination(spawnConfigParent.transform.position);
            return;
        }

        if (target != null)
        {
            // Target Not Active;
            if (!target.gameObject.activeInHierarchy)
            {
                // An inactive target sets no new destination, so the agent keeps heading to the
                // last one.
                return;
            }

            navMeshAgent.SetDestination(target.transform.position);
        }
        else
        {
            // No Explore Point;
            if (!explore)
            {
                // A new waypoint is fetched only when no explore point is active. `explore` is
                // cleared once the body comes within `maxspawnParentDistance` of the point, and
                // the next waypoint is fetched on the following step.
                explorePoint = GetWaypoint();
                explore = true;
            }
            else
            {
                if (Vector3.Distance(transform.position, explorePoint) < maxspawnParentDistance)
                {
                    explore = false;
                }
            }

            NavMeshAgent.SetDestination(explorePoint);
        }
    }

    bool explore;
}

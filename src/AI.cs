using RalnoVex;
using UnityEngine;

/// <summary>
/// A unit led by a Brain instead of a controller. The brain is spawned from the config on the body,
/// which becomes its home pivot: it walks the nav mesh toward its target but is called back once it
/// strays from the body, and the body (Robot's follows) moves after it.
/// </summary>
public class AI : Unit
{
    [Header("AI Properties")]
    public SpawnablePrefabConfig spawnableBrain;
    [ReadOnly]
    public Brain brain;
    /// <summary>
    /// Reach within which Ranged uses the hand nearer to the target.
    /// </summary>
    public float focusDistance = 6f;

    public override void OnDespawned()
    {
        base.OnDespawned();

        if (brain != null && brain.gameObject.activeSelf)
        {
            brain.DespawnThis();
        }
        brain = null;
    }

    public override void Update()
    {
        // The brain is spawned on the first frame of each life, after the spawner has moved the
        // body to its spawn location, and again if it was despawned on its own.
        if (brain == null || !brain.gameObject.activeSelf)
        {
            Transform spawnedBrain = spawnableBrain.SpawnFromConfig();
            brain = spawnedBrain != null ? spawnedBrain.GetComponent<Brain>() : null;
        }

        base.Update();
    }
}

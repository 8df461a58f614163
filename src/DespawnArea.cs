using RalnoVex;
using UnityEngine;

/// <summary>
/// Trigger volume that returns every spawnable entering it to its pool.
/// </summary>
public class DespawnArea : MonoBehaviour
{
    /// <summary>
    /// The spawnable is looked for on the entering collider, then on its rigidbody. One that is
    /// already shrinking away is not despawned again.
    /// </summary>
    public virtual void OnTriggerEnter(Collider other)
    {
        SpawnablePrefab spawnablePrefab = other.GetComponent<SpawnablePrefab>();

        if (spawnablePrefab == null && other.attachedRigidbody != null)
            spawnablePrefab = other.attachedRigidbody.GetComponent<SpawnablePrefab>();

        if (spawnablePrefab != null && !spawnablePrefab._despawnSettings.DehydrateFlag)
            DespawnSpawnablePrefab(spawnablePrefab);
    }

    public virtual void DespawnSpawnablePrefab(SpawnablePrefab spawnablePrefab)
    {
        spawnablePrefab.DespawnThis();
    }
}

/*
 * Spawns every explosion part config in list order and stops the parts' colliders from hitting
 * each other. Each part that has a collider ignores collisions with all earlier parts of the same
 * call and with the last collider-bearing part of the previous call. spawnables is cleared at the
 * start of each call, so it holds only the current explosion's parts.
 */
using System.Collections.Generic;
using UnityEngine;
using RalnoVex;

public class Explosion : SpawnablePrefab
{
    public List<SpawnablePrefabConfig> explosionPrefabs;
    private List<Transform> spawnables;
    private Transform lastSpawned = null;

    public override void Awake()
    {
        base.Awake();
        spawnables = new List<Transform>();
    }

    public void Explode()
    {
        spawnables.Clear();
        // The previous explosion's last part, which every new part ignores.
        Transform previousLast = lastSpawned;
        
        for (int i = 0; i < explosionPrefabs.Count; i++)
        {
            Transform spawned = explosionPrefabs[i].Spawn();
            Collider spawnedCollider = spawned.gameObject.GetComponent<Collider>();
            spawnables.Add(spawned);

            if (spawnedCollider != null)
            {
                // The list already contains the new part, and the inequality check skips its own
                // collider.
                for (int ii = 0; ii < spawnables.Count; ii++)
                {
                    Collider otherCollider = spawnables[ii].GetComponent<Collider>();
                    if (otherCollider != null && otherCollider != spawnedCollider)
                    {
                        Physics.IgnoreCollision(spawnedCollider, otherCollider);
                    }
                }

                if (previousLast != null)
                {
                    Collider lastSpawnedCollider = previousLast.gameObject.GetComponent<Collider>();
                    if (lastSpawnedCollider != null)
                    {
                        Physics.IgnoreCollision(spawnedCollider, lastSpawnedCollider);
                    }
                }

                // Updated only for parts that have a collider, so the next call pairs against the
                // last part that had one.
                lastSpawned = spawned;
            }
        }
    }
}

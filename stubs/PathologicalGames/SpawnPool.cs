// Stand-in for the PathologicalGames pool manager (SpawnPool): spawns copies of prefabs, reusing
// despawned ones, and sends OnSpawned / OnDespawned to each copy and its children.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        #region Public

        public string poolName;

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools.Add(prefabPool);
            for (int i = 0; i < prefabPool.preloadAmount; i++)
                prefabPool.NewInstance(transform);
        }

        /// <summary>
        /// Places a despawned copy (or a new one) under the pool, switches it on, then sends
        /// OnSpawned. At the limit, FIFO despawns and reuses the oldest live copy; without FIFO it
        /// returns null.
        /// </summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            PrefabPool prefabPool = prefabPools.Find(p => p.prefab == prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                prefabPool.preloadAmount = 0;
                CreatePrefabPool(prefabPool);
            }
            prefabPool.RemoveDestroyed();

            if (prefabPool.despawned.Count == 0)
            {
                if (!prefabPool.limitInstances || prefabPool.spawned.Count < prefabPool.limitAmount)
                    prefabPool.NewInstance(transform);
                else if (prefabPool.limitFIFO && prefabPool.spawned.Count > 0)
                    Despawn(prefabPool.spawned[0], transform);
                else
                    return null;
            }

            Transform instance = prefabPool.despawned[0];
            prefabPool.despawned.RemoveAt(0);

            instance.SetParent(transform);
            instance.position = pos;
            instance.rotation = rot;
            instance.gameObject.SetActive(true);
            // Counted as spawned once it is on, so its own OnEnable does not find itself spawned.
            prefabPool.spawned.Add(instance);
            instance.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        public bool IsSpawned(Transform instance)
        {
            return prefabPools.Exists(p => p.spawned.Contains(instance));
        }

        /// <summary>
        /// Sends OnDespawned, switches the copy off and puts it under the parent (the pool's holder
        /// when null). Copies this pool has not spawned are left alone.
        /// </summary>
        public void Despawn(Transform instance, Transform parent)
        {
            PrefabPool prefabPool = prefabPools.Find(p => p.spawned.Contains(instance));
            if (prefabPool == null)
                return;

            prefabPool.spawned.Remove(instance);
            prefabPool.despawned.Add(instance);
            instance.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : transform);
        }

        #endregion

        #region Private

        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        #endregion
    }
}

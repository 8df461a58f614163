// Stand-in for the PathologicalGames pool manager (PrefabPool): the copies of one prefab, spawned and despawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool limitInstances;
        public int limitAmount = 100;
        public bool limitFIFO;

        /// <summary>
        /// Live copies, oldest first.
        /// </summary>
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        /// <summary>
        /// A new inactive copy under the holder. It is parented after it is switched off, so its
        /// OnEnable in Instantiate still sees no parent.
        /// </summary>
        internal Transform NewInstance(Transform holder)
        {
            GameObject copy = Object.Instantiate(prefab.gameObject);
            copy.SetActive(false);
            copy.transform.SetParent(holder);
            despawned.Add(copy.transform);
            return copy.transform;
        }

        /// <summary>
        /// Drops copies that were destroyed while pooled.
        /// </summary>
        internal void RemoveDestroyed()
        {
            spawned.RemoveAll(t => t == null);
            despawned.RemoveAll(t => t == null);
        }
    }
}

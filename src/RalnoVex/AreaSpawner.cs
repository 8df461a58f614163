/*
 * Moves its own object to a random point inside the x, y and z ranges and spawns through the
 * attached SpawnablePrefabConfig, which Start caches, when every raycast accepts the spot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalnoVex
{
    [RequireComponent(typeof(SpawnablePrefabConfig))]
    public class AreaSpawner : MonoBehaviour
    {
        public int spawnAmount;
        /// <summary>
        /// Each range holds its minimum in x and its maximum in y; the default (0, 1) gives a
        /// coordinate from 0 to 1.
        /// </summary>
        public Vector2 x = new Vector2(0f, 1f);
        public Vector2 y = new Vector2(0f, 1f);
        public Vector2 z = new Vector2(0f, 1f);
        public float minDistance = 1f;
        public List<CustomRaycast> customRaycasts;

        private SpawnablePrefabConfig spawnConfig;
        private int counter = 0;
        // Use this for initialization
        void Start()
        {
            spawnConfig = GetComponent<SpawnablePrefabConfig>();
        }
        /// <summary>
        /// One attempt per frame until counter reaches spawnAmount; a rejected spot is redrawn next
        /// frame.
        /// </summary>
        void LateUpdate()
        {
            if (counter < spawnAmount)
                Spawn();
        }
        void Spawn()
        {
            transform.position = new Vector3(Random.Range(x.x, x.y), Random.Range(y.x, y.y), Random.Range(z.x, z.y));
            if (Validate())
            {
                spawnConfig.SimplySpawn();
                counter++;
            }
        }
        bool Validate()
        {
            foreach (var raycast in customRaycasts)
            {
                // A raycast that hits farther than minDistance from its own origin rejects the
                // spot, while a raycast that misses never does.
                if (raycast.IsHitting)
                    if (Vector3.Distance(raycast.transform.position, raycast.RaycastHitPostion) > minDistance)
                        return false;
            }
            return true;
        }
    }

}

/*
 * Maps physic materials to pooled assets, so that a hit on a collider spawns the effect for that
 * collider's shared material, and DefaultAsset when no entry matches. Spawning goes through a
 * caller-supplied SpawnablePrefabConfig whose LibraryName and AssetName are overwritten before
 * each spawn and keep the last names written.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    [CreateAssetMenu(menuName = "ScriptableObject/PhyMatInteractLibrary", order = 999)]
    public class PhyMatInteractLibrary : ScriptableObject
    {
        [System.Serializable]
        public class PhysicPropertie
        {
            [SerializeField]
            private PhysicMaterial physicMaterial;
            public PhysicMaterial _physicMaterial { get { return physicMaterial; } set { physicMaterial = value; } }
            [SerializeField]
            private float velocity = Mathf.Infinity;
            public float Velocity { get { return velocity; } set { velocity = value; } }
            [SerializeField]
            private bool powered;
            public bool Powered { get { return powered; } set { powered = value; } }
            [SerializeField]
            private AssetPrefabManager.Asset asset;
            public AssetPrefabManager.Asset _asset { get { return asset; } set { asset = value; } }
        }
        [SerializeField, Header("Default Asset Properties")]
        private AssetPrefabManager.Asset defaultAsset;
        public AssetPrefabManager.Asset DefaultAsset { get { return defaultAsset; } set { defaultAsset = value; } }
        [SerializeField]
        private float defaultVelocity = Mathf.Infinity;
        public float DefaultVelocity { get { return defaultVelocity; } set { defaultVelocity = value; } }
        [SerializeField, Header("Physic Material Assets Properties")]
        private List<PhysicPropertie> physicProperties;
        public List<PhysicPropertie> PhysicProperties { get { return physicProperties; } set { physicProperties = value; } }
        /// <summary>
        /// Each property whose material matches spawns one asset, so repeated entries spawn several
        /// and only the last is returned; the default is used only when none match.
        /// </summary>
        public Transform SpawnPhyMatAsset(Collider collider, SpawnablePrefabConfig spawnablePrefabConfig, bool parent, Vector3 position, Vector3 normal)
        {
            Transform asset = null;
            var matched = false;
            for (int i = 0; i < PhysicProperties.Count; i++)
            {
                if (PhysicProperties[i]._physicMaterial == collider.sharedMaterial)
                {
                    spawnablePrefabConfig.LibraryName = PhysicProperties[i]._asset.LibName;
                    spawnablePrefabConfig.AssetName = PhysicProperties[i]._asset.Name;
                    // FromToRotation turns the asset's up axis to point into the surface: on a
                    // floor with normal (0, 1, 0) the asset's up becomes (0, -1, 0).
                    asset = spawnablePrefabConfig.Spawn(position, Quaternion.FromToRotation(Vector3.up, -normal));
                    if (parent)
                        asset.SetParent(collider.transform, true);
                    matched = true;
                }
            }
            if (!matched)
            {
                spawnablePrefabConfig.LibraryName = DefaultAsset.LibName;
                spawnablePrefabConfig.AssetName = DefaultAsset.Name;
                asset = spawnablePrefabConfig.Spawn(position, Quaternion.FromToRotation(Vector3.up, -normal));
                if (parent)
                    asset.SetParent(collider.transform, true);
            }
            return asset;
        }
        /// <summary>
        /// Returns the first property whose material equals the collider's shared material, or
        /// null; a collider with no shared material matches an entry whose material is also unset.
        /// </summary>
        public PhysicPropertie FindPhysicPropertie(Collider collider)
        {
            for (int i = 0; i < PhysicProperties.Count; i++)
            {
                if (PhysicProperties[i]._physicMaterial == collider.sharedMaterial)
                {
                    return PhysicProperties[i];
                }
            }
            return null;
        }
    }
}

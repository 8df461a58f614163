/*
 * Picks a spawn asset from the physical material of whatever collider this object hits, and hands
 * that choice to a SpawnablePrefabConfig to spawn. On each collision, the library entries are
 * compared by reference against the other collider's shared material. Every match writes its
 * library and asset names into the config and spawns. When nothing matches, the library's default
 * asset is spawned instead. With fireOnce set, the first collision latches a flag that blocks all
 * later ones.
 */
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    /// <summary>
    /// Spawns an asset chosen by the physical material of the surface this object collides with.
    /// </summary>
    public class SpawnablePhyMatConfig : MonoBehaviour
    {
        #region Spawnable Properties

        // Set the Physical Material Library 
        [SerializeField] private PhyMatInteractLibrary phyMatInteractLibrary; public PhyMatInteractLibrary PhyMatInteractLibrary { get => phyMatInteractLibrary; set => phyMatInteractLibrary = value; }

        // Set the SpawnablePrefabConfig
        [SerializeField] private SpawnablePrefabConfig spawnablePrefabConfig; public SpawnablePrefabConfig _spawnablePrefabConfig { get => spawnablePrefabConfig; set => spawnablePrefabConfig = value; }

        // Set the Settings
        [SerializeField][Header("Setting Properties")] private bool fireOnce; public bool _fireOnce { get => fireOnce; set => fireOnce = value; }

        #endregion

        #region Private

        /// <summary>
        /// Latched only when fireOnce is true and never cleared here, so once it is set this
        /// component spawns nothing more for the rest of its life.
        /// </summary>
        private bool foundOnceFlag;

        #endregion

        #region Custom Functions

        private void OnCollisionEnter(Collision collision)
        {
            if (!foundOnceFlag)
            {
                bool assetFound = false;

                // The loop does not stop at a match, so several entries for the same material each
                // spawn, one asset per matching entry.
                for (int i = 0; i < PhyMatInteractLibrary.PhysicProperties.Count; i++)
                {
                    if (PhyMatInteractLibrary.PhysicProperties[i]._physicMaterial == collision.collider.sharedMaterial)
                    {
                        _spawnablePrefabConfig.LibraryName = PhyMatInteractLibrary.PhysicProperties[i]._asset.LibName;
                        _spawnablePrefabConfig.AssetName = PhyMatInteractLibrary.PhysicProperties[i]._asset.Name;
                        _spawnablePrefabConfig.SimplySpawn();
                        assetFound = true;
                    }
                }

                // The default asset is used only when no entry matched, so one collision spawns
                // either the matches or the default, never both.
                if (!assetFound)
                {
                    _spawnablePrefabConfig.LibraryName = PhyMatInteractLibrary.DefaultAsset.LibName;
                    _spawnablePrefabConfig.AssetName = PhyMatInteractLibrary.DefaultAsset.Name;
                    _spawnablePrefabConfig.SimplySpawn();
                }

                if (fireOnce)
                    foundOnceFlag = true;
            }
        }

        #endregion
    }
}

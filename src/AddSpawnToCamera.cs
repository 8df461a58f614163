/*
 * On Start, spawns via SpawnablePrefabConfig and adds the result as camera focus.
 */
using RalnoVex;
using UnityEngine;

public class AddSpawnToCamera : MonoBehaviour
{
    private void Start()
    {
        CMGameplayManager.Instance.AddFocusTransform(GetComponent<SpawnablePrefabConfig>().Spawn());
    }
}

/*
 * A pooled hit effect whose circular gravity force is limited to one unit's rigidbodies. SetupCgf
 * adds one Effect-type GameObject filter per rigidbody. OnDespawned clears the filter list, so a
 * reused instance starts with none.
 */
using UnityEngine;
using RalnoVex;
using CircularGravityForce;

public class PlayerHit : SpawnablePrefab
{
    public CGF cgf;  

    public override void OnDespawned()
    {
        base.OnDespawned();

        cgf._filterProperties._gameObjectFilter.Clear();
    }

    public override void OnSpawned()
    {
        base.OnSpawned();
    }

    public void SetupCgf(Unit unit)
    {
        for (int i = 0; i < unit.unitRigidbodys.Count; i++)
        {
            CGF.FilterProperties.GameObjectFilter filter = new CGF.FilterProperties.GameObjectFilter();
            filter._effectType = CGF.FilterProperties.EffectType.Effect;
            filter._gameObject = unit.unitRigidbodys[i].gameObject;
            // Entries accumulate across calls until the instance despawns.
            cgf._filterProperties._gameObjectFilter.Add(filter);
        }
    }
}

/*
 * Pooled physics projectile that moves between two physics layers and spawns impact effects from a
 * physic-material library. On spawn it goes back to SpawnedLayer and its starting physic material.
 * On any collision enter, stay or exit it switches to HitLayer and, when the relative speed beats
 * the struck collider's threshold, asks the library to spawn an effect. FireOnce limits effects to
 * one per spawn, and DespawnOnImpact or DespawnOnSleep despawn it.
 */
using RalnoVex;
using UnityEngine;

public class Projectile : SpawnablePrefab
{
    #region Variables
    /// <summary>
    /// Enum names become layer names through ToString, so each value must match a layer in the
    /// project; NameToLayer returns -1 for an unknown name.
    /// </summary>
    [Header("Layer Properties"), SerializeField] private GameManager.GravityLayers spawnedLayer = GameManager.GravityLayers.Projectile;
    public GameManager.GravityLayers SpawnedLayer
    {
        get { return spawnedLayer; }
        set { spawnedLayer = value; }
    }
    [SerializeField] private GameManager.GravityLayers hitLayer;
    public GameManager.GravityLayers HitLayer
    {
        get { return hitLayer; }
        set { hitLayer = value; }
    }
    [Header("Physics Properties"), SerializeField] private bool despawnOnImpact;
    public bool DespawnOnImpact
    {
        get { return despawnOnImpact; }
        set { despawnOnImpact = value; }
    }
    [SerializeField] private bool despawnOnSleep;
    public bool DespawnOnSleep
    {
        get { return despawnOnSleep; }
        set { despawnOnSleep = value; }
    }

    [Header("Phy Mat Config"), SerializeField] private bool impactActive = true;
    public bool ImpactActive
    {
        get { return impactActive; }
        set { impactActive = value; }
    }
    [SerializeField] private PhyMatInteractLibrary phyMatInteractLibrary;
    public PhyMatInteractLibrary _phyMatInteractLibrary
    {
        get { return phyMatInteractLibrary; }
        set { phyMatInteractLibrary = value; }
    }
    [SerializeField] private SpawnablePrefabConfig spawnablePrefabConfig;
    public SpawnablePrefabConfig _spawnablePrefabConfig
    {
        get { return spawnablePrefabConfig; }
        set { spawnablePrefabConfig = value; }
    }
    [SerializeField] private bool fireOnce;
    public bool FireOnce
    {
        get { return fireOnce; }
        set { fireOnce = value; }
    }
    [SerializeField] private bool parentImpactEffect;
    public bool ParentImpactEffect
    {
        get { return parentImpactEffect; }
        set { parentImpactEffect = value; }
    }

    /// <summary>
    /// Captured in Awake and put back on every spawn, so a material swapped during one use doesn't
    /// carry into the next.
    /// </summary>
    PhysicMaterial startPhysicMaterial;
    /// <summary>
    /// Set after an effect spawns when FireOnce is on; cleared on each spawn.
    /// </summary>
    private bool fireOnceFlag;
    #endregion
    #region EventMethods
    public override void Awake()
    {
        base.Awake();
        startPhysicMaterial = Collid.sharedMaterial;
    }

    public override void Update()
    {
        base.Update();

        // despawn if asleep
        if (DespawnOnSleep && Rigid.IsSleeping())
        {
            DespawnThis();
        }
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        gameObject.layer = LayerMask.NameToLayer(SpawnedLayer.ToString());
        Collid.sharedMaterial = startPhysicMaterial;
        fireOnceFlag = false;
    }

    public override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);

        ConfigProjectile(collision);
    }

    public override void OnCollisionStay(Collision collision)
    {
        base.OnCollisionStay(collision);

        // Stay and exit also run the impact check, so a contact that speeds up while touching can
        // still trigger an effect.
        ConfigProjectile(collision);
    }

    public override void OnCollisionExit(Collision collision)
    {
        base.OnCollisionExit(collision);

        ConfigProjectile(collision);
    }

    public override void OnSpawnFromPrefabConfigEvent(SpawnablePrefabConfig spawnablePrefabConfig)
    {
        base.OnSpawnFromPrefabConfigEvent(spawnablePrefabConfig);

        // Only for the object that config just spawned: if this projectile's own config inherits,
        // it takes the spawner's advanced options for its impact effects.
        if(spawnablePrefabConfig.LastSpawned == transform && _spawnablePrefabConfig != null)
            if (_spawnablePrefabConfig.InheritAdvancedProperties)
                _spawnablePrefabConfig.advancedOptions = spawnablePrefabConfig.advancedOptions;
    }
    #endregion
    #region Methods
    public void SetLayerToSpawnedLayer()
    {
        gameObject.layer = LayerMask.NameToLayer(SpawnedLayer.ToString());
    }

    public void SetLayerToHitLayer()
    {
        gameObject.layer = LayerMask.NameToLayer(HitLayer.ToString());
    }

    private void ConfigProjectile(Collision collision)
    {
        // With ImpactActive off, the layer stays as it is and no despawn on impact happens.
        if (!ImpactActive)
            return;

        // The layer switches on every contact, even ones too slow to count as an impact.
        gameObject.layer = LayerMask.NameToLayer(HitLayer.ToString());

        bool activeImpact = false;
        // Once fireOnceFlag is set, or with no library, activeImpact stays false, so
        // DespawnOnImpact has no effect either.
        if (!fireOnceFlag && _phyMatInteractLibrary != null)
        {
            RalnoVex.PhyMatInteractLibrary.PhysicPropertie phyPropAsset = _phyMatInteractLibrary.FindPhysicPropertie(collision.collider);

            if (phyPropAsset != null)
            {
                // Strictly greater: with threshold 5, a relative speed of 5 spawns nothing and 5.1
                // does.
                if (collision.relativeVelocity.magnitude > phyPropAsset.Velocity)
                {
                    activeImpact = true;
                }
            }
            else
            {
                // Colliders without their own entry use the library's default threshold.
                if (collision.relativeVelocity.magnitude > _phyMatInteractLibrary.DefaultVelocity)
                {
                    activeImpact = true;
                }
            }

            if (activeImpact)
            {
                Vector3 pos = new Vector3();
                Vector3 norm = new Vector3();

                // Only the first contact's point and normal are kept; with no contacts both stay
                // zero vectors.
                int index = 0;
                // for each point of contact in the contacts array
                foreach (ContactPoint contact in collision.contacts)
                {
                    index += 1;
                    if (index == 1)
                    {
                        pos = contact.point;
                        norm = contact.normal;
                    }

                }

                // A non-null result means an effect was spawned.
                if (_phyMatInteractLibrary.SpawnPhyMatAsset(collision.collider, _spawnablePrefabConfig, ParentImpactEffect, pos, norm) != null)
                {

                    // With FireOnce the flag is set only when an effect actually spawned, so a
                    // failed spawn is tried again on the next contact.
                    fireOnceFlag = FireOnce;
                }
            }
        }

        // Despawn follows the speed test, not whether an effect actually spawned.
        if(DespawnOnImpact && activeImpact)
        {
            DespawnThis();
        }
    }

    #endregion
}

using System.Collections.Generic;
using RalnoVex;
using UnityEngine;

/// <summary>
/// Sits on every body rigidbody of a unit, on the unit's root and on each hand beside its stick. A
/// hand's part reports what its stick takes hold of and lets go. Every part turns a hard hit into
/// the unit's hit record, a limb break and, where WillDieOnHit is set, the unit's death, and records
/// what sticks to it so ResetUnit can free it.
/// </summary>
public class UnitPart : MonoBehaviour
{
    public enum BodyPart
    {
        Body,
        LeftHand,
        RightHand
    }

    [Header("Unit Part Properties")]
    public Unit unit;
    public BodyPart bodyPart;
    [SerializeField]
    private bool willDieOnHit;
    public bool WillDieOnHit { get { return willDieOnHit; } set { willDieOnHit = value; } }
    /// <summary>
    /// When this part dies from a hit, each entry whose tag the hitting object carries spawns its
    /// death effect.
    /// </summary>
    [SerializeField]
    private List<Unit.DeathHitPropertie> deathHitProperties = new List<Unit.DeathHitPropertie>();
    public List<Unit.DeathHitPropertie> DeathHitProperties { get { return deathHitProperties; } set { deathHitProperties = value; } }

    private Collider coll;
    public Collider Coll { get { return coll; } set { coll = value; } }

    /// <summary>
    /// Only a hand has a stick beside its part.
    /// </summary>
    private StickyStickStuck.SSS handStick;
    private List<GameObject> heldObjects = new List<GameObject>();
    private List<GameObject> connectedObjects = new List<GameObject>();

    void Awake()
    {
        Coll = GetComponent<Collider>();
    }

    /// <summary>
    /// The stick is read in Start, as Unit.Start reads it for the hand.
    /// </summary>
    void Start()
    {
        handStick = GetComponent<StickyStickStuck.SSS>();
    }

    /// <summary>
    /// Compares what the hand's stick holds with what it held last frame: objects gone are released,
    /// new ones grabbed.
    /// </summary>
    void Update()
    {
        if (handStick == null)
            return;

        // A copy, because the handlers may make the stick let go.
        connectedObjects.Clear();
        foreach (var connected in handStick.ConnectedObjectDataLists)
        {
            connectedObjects.Add(connected._gameObject);
        }

        for (int i = heldObjects.Count - 1; i >= 0; i--)
        {
            GameObject release = heldObjects[i];
            if (!connectedObjects.Contains(release))
            {
                heldObjects.RemoveAt(i);
                // A destroyed object is dropped without an event.
                if (release != null)
                    UnitManager.UnitReleaseHand(this, release);
            }
        }

        for (int i = 0; i < connectedObjects.Count; i++)
        {
            GameObject grab = connectedObjects[i];
            if (!heldObjects.Contains(grab))
            {
                heldObjects.Add(grab);
                UnitManager.UnitGrabHand(this, grab);
            }
        }
    }

    /// <summary>
    /// A hit counts when it is faster than the unit's library allows for the hitting collider's
    /// material (its default for other materials) and comes from something that is not the unit
    /// itself. It is recorded on the unit, spawns the impact effect, may break this part's limb,
    /// and kills the unit when this part has WillDieOnHit.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (unit == null || unit.PhyMatInteractLibrary == null)
            return;

        if (unit.CheckIfCollisionIsUnit(collision))
            return;

        float hitVelocity = collision.relativeVelocity.magnitude;

        PhyMatInteractLibrary.PhysicPropertie physicPropertie = unit.PhyMatInteractLibrary.FindPhysicPropertie(collision.collider);
        float velocityThreshold = physicPropertie != null ? physicPropertie.Velocity : unit.PhyMatInteractLibrary.DefaultVelocity;
        if (hitVelocity <= velocityThreshold)
            return;

        Vector3 hitPoint = transform.position;
        Vector3 hitNormal = Vector3.zero;
        if (collision.contacts.Length > 0)
        {
            hitPoint = collision.contacts[0].point;
            hitNormal = collision.contacts[0].normal;
        }

        // Recorded first, so a limb that dies on break reports this hit.
        unit.LastHitPoint = hitPoint;
        unit.LastHitNormal = hitNormal;
        unit.LastHitVelocity = hitVelocity;

        if (unit.ImpactPrefabConfig != null)
            unit.PhyMatInteractLibrary.SpawnPhyMatAsset(collision.collider, unit.ImpactPrefabConfig, false, hitPoint, hitNormal);

        unit.CheckAndDismemberedLimb(Coll);

        // The Dead check keeps a unit already killed, by this limb's break or earlier, from dying
        // twice.
        if (WillDieOnHit && !unit.Dead)
        {
            unit.Dead = true;

            for (int i = 0; i < DeathHitProperties.Count; i++)
            {
                if (collision.gameObject.CompareTag(DeathHitProperties[i].DeathHitTag))
                    DeathHitProperties[i].DeathEffect.SpawnFromConfig();
            }

            UnitManager.UnitDeath(this, hitPoint, hitNormal, hitVelocity);
        }
    }

    /// <summary>
    /// Sent by a stick that takes hold of this part. The stick, and the spawnable it sits on, are
    /// recorded on the unit so ResetUnit lets them go.
    /// </summary>
    public void OnStick(StickyStickStuck.SSS sss)
    {
        if (unit == null || unit.UnitSSSs == null)
            return;

        if (!unit.UnitSSSs.Contains(sss))
            unit.UnitSSSs.Add(sss);

        SpawnablePrefab spawnablePrefab = sss.GetComponent<SpawnablePrefab>();
        if (spawnablePrefab != null && !unit.UnitSpawnables.Contains(spawnablePrefab))
            unit.UnitSpawnables.Add(spawnablePrefab);
    }

    public void OnUnStick(StickyStickStuck.SSS sss)
    {
        if (unit == null || unit.UnitSSSs == null)
            return;

        unit.UnitSSSs.Remove(sss);

        SpawnablePrefab spawnablePrefab = sss.GetComponent<SpawnablePrefab>();
        if (spawnablePrefab != null)
            unit.UnitSpawnables.Remove(spawnablePrefab);
    }
}

/*
 * A static event hub for unit deaths and hand actions. Any code can raise an event through the
 * matching static method, which returns quietly when nothing is subscribed. The instance
 * subscribes its handlers in Awake and removes them in OnDestroy. Only the death handler does
 * work, spawning the death-blow asset at the hit point. UnitDeath also records the Player
 * component of the dead unit in LastKilledPlayer.
 */
using RalnoVex;
using UnityEngine;
using UnityEngine.Events;

public class UnitManager : MonoBehaviour
{
    protected static UnitManager instance;

    public delegate void UnitDeathEvent(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity);
    public delegate void UnitActiveHandEvent(Unit.Hand hand);
    public delegate void UnitActiveReleaseHandEvent(Unit.Hand hand);
    public delegate void UnitGrabHandEvent(UnitPart unitPart, GameObject grab);
    public delegate void UnitReleaseHandEvent(UnitPart unitPart, GameObject release);
    public delegate void UnitUseHandEvent(Unit.Hand hand);

    #region Events

    public static event UnitDeathEvent OnUnitDeath;
    /// <summary>
    /// LastKilledPlayer is updated only when at least one handler is subscribed, and it is set
    /// before the handlers run so they can read it. If the unit has no Player component,
    /// GetComponent gives null and that becomes the stored value.
    /// </summary>
    public static void UnitDeath(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity)
    {
        if(OnUnitDeath != null)
        {
            LastKilledPlayer = unitPart.unit.GetComponent<Player>();
            OnUnitDeath(unitPart, hitPoint, hitNormal, hitVelocity);
        }
    }

    public static event UnitActiveHandEvent OnUnitActiveHand;
    public static void UnitActiveHand(Unit.Hand hand)
    {
        if (OnUnitActiveHand != null)
            OnUnitActiveHand(hand);
    }

    public static event UnitActiveReleaseHandEvent OnUnitActiveReleaseHand;
    public static void UnitActiveReleaseHand(Unit.Hand hand)
    {
        if (OnUnitActiveReleaseHand != null)
            OnUnitActiveReleaseHand(hand);
    }

    public static event UnitGrabHandEvent OnUnitGrabHand;
    public static void UnitGrabHand(UnitPart unitPart, GameObject grab)
    {
        if (OnUnitGrabHand != null)
            OnUnitGrabHand(unitPart, grab);
    }

    public static event UnitReleaseHandEvent OnUnitReleaseHand;
    public static void UnitReleaseHand(UnitPart unitPart, GameObject release)
    {
        if (OnUnitReleaseHand != null)
            OnUnitReleaseHand(unitPart, release);
    }

    public static event UnitUseHandEvent OnUnitUseHand;
    public static void UnitUseHand(Unit.Hand hand)
    {
        if (OnUnitUseHand != null)
            OnUnitUseHand(hand);
    }

    #endregion

    #region Getter/Setters

    public static UnitManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Static, so the value survives this manager being destroyed and is shared by all code.
    /// </summary>
    public static Player LastKilledPlayer
    {
        set
        {
            lastKilledPlayer = value;
        }
        get
        {
            return lastKilledPlayer;
        }
    }
    private static Player lastKilledPlayer;
    #endregion

    [Header("Assets")]
    public AssetPrefabManager.Asset cgfDeathBlow;

    /// <summary>
    /// Subscribing to static events ties these handlers to this instance. Without the matching
    /// removal in OnDestroy, a destroyed manager would still receive every raised event.
    /// </summary>
    private void Awake()
    {
        instance = this;

        OnUnitDeath += OnUnitDeathEvent;
        OnUnitActiveHand += OnUnitActiveHandEvent;
        OnUnitActiveReleaseHand += OnUnitActiveReleaseHandEvent;
        OnUnitGrabHand += OnUnitGrabHandEvent;
        OnUnitReleaseHand += OnUnitReleaseHandEvent;
        OnUnitUseHand += OnUnitUseHandEvent;
    }

    private void OnDestroy()
    {
        OnUnitDeath -= OnUnitDeathEvent;
        OnUnitActiveHand -= OnUnitActiveHandEvent;
        OnUnitActiveReleaseHand -= OnUnitActiveReleaseHandEvent;
        OnUnitGrabHand -= OnUnitGrabHandEvent;
        OnUnitReleaseHand -= OnUnitReleaseHandEvent;
        OnUnitUseHand -= OnUnitUseHandEvent;
    }

    private void OnUnitDeathEvent(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity)
    {
        // The asset comes from the library and name stored in cgfDeathBlow. A null result skips
        // the rotation and setup.
        Transform instantiatedCgf = SpawnablePrefabConfig.Spawn(cgfDeathBlow.LibName, cgfDeathBlow.Name, hitPoint, Quaternion.identity);

        if (instantiatedCgf != null)
        {
            // Turns the spawned object's up axis onto the surface normal, then applies the hit
            // part's local rotation on top. For example, a normal of (1,0,0) tips the up axis 90
            // degrees toward +x.
            instantiatedCgf.rotation = Quaternion.FromToRotation(instantiatedCgf.up, hitNormal) * unitPart.transform.localRotation;
            // Assumes the spawned prefab has a PlayerHit component; it is handed the unit that
            // died.
            instantiatedCgf.GetComponent<PlayerHit>().SetupCgf(unitPart.unit);
        }
    }

    /// <summary>
    /// This handler and the other four hand handlers are empty, so raising those events here only
    /// reaches outside subscribers.
    /// </summary>
    private void OnUnitActiveHandEvent(Unit.Hand hand)
    {
    }

    private void OnUnitActiveReleaseHandEvent(Unit.Hand hand)
    {
    }

    private void OnUnitGrabHandEvent(UnitPart unitPart, GameObject grab)
    {
    }

    private void OnUnitReleaseHandEvent(UnitPart unitPart, GameObject release)
    {
    }

    private void OnUnitUseHandEvent(Unit.Hand hand)
    {
    }
}

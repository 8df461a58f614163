/*
 * Defines a pooled spawnable object and the serialized setting groups it reads. SpawnablePrefab
 * caches its start layer, scale, rigidbody drag and breakable health in Awake. OnSpawned then
 * reapplies those values, and OnDespawned restores physics and health and detaches the life timer
 * so the instance can be reused. Despawning goes through DespawnThis, which either starts a shrink
 * handled in Update or reports the transform to AssetPrefabManager and raises the static OnDespawn
 * event. Collisions and triggers drain a breakable health value, and Update also drives the
 * grow-in, shrink-out and distance checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    // SpawnSettings
    [Serializable]
    public class SpawnSettings
    {
        /// <summary>
        /// Hydrate makes a spawn start at 0.1 scale and grow toward the cached start scale.
        /// </summary>
        [SerializeField] [Header("Hydrate Settings")] private bool hydrate; public bool Hydrate { get => hydrate; set => hydrate = value; }
        /// <summary>
        /// A lerp factor per second: at 8 and 60 fps (deltaTime about 0.0167), each frame closes
        /// about 13% of the remaining gap to the start scale.
        /// </summary>
        [SerializeField] private float hydrateSpeed = 8f; public float HydrateSpeed { get => hydrateSpeed; set => hydrateSpeed = value; }
        /// <summary>
        /// Not serialized. SetupSpawnable clears it on every spawn, and Update sets it once the
        /// scale reaches the start scale, after which growing stops.
        /// </summary>
        private bool hydrateFlag; public bool HydrateFlag { get => hydrateFlag; set => hydrateFlag = value; }
    }

    // DespawnSettings
    [Serializable]
    public class DespawnSettings
    {
        [SerializeField]
        [Header("Dehydrate Settings")]
        private bool dehydrate; public bool Dehydrate { get => dehydrate; set => dehydrate = value; }
        [SerializeField] private float dehydrateSpeed = 8f; public float DehydrateSpeed { get => dehydrateSpeed; set => dehydrateSpeed = value; }
        /// <summary>
        /// Set by DespawnThis when Dehydrate is on. Update then shrinks the object each frame and
        /// performs the real despawn once scale x is 0.01 or less; SetupSpawnable clears it again.
        /// </summary>
        private bool dehydrateFlag; public bool DehydrateFlag { get => dehydrateFlag; set => dehydrateFlag = value; }

        /// <summary>
        /// Collisions whose relative speed is strictly greater than this despawn the object; the
        /// default of infinity means no finite impact speed ever does.
        /// </summary>
        [SerializeField]
        [Header("Velocity Settings")]
        private float despawnImpactVelocity = Mathf.Infinity; public float DespawnImpactVelocity { get => despawnImpactVelocity; set => despawnImpactVelocity = value; }

        [Serializable]
        public class BreakableSettings
        {
            [SerializeField]
            private bool enable; public bool Enable { get => enable; set => enable = value; }
            /// <summary>
            /// Each qualifying hit subtracts DrainValue, and the object breaks only once health
            /// goes below zero. With 1 and 0.1, hits leave about 0.9, 0.8 and so on down to about
            /// 0, so roughly the eleventh hit breaks it; float rounding can shift this by one.
            /// </summary>
            [SerializeField][Range(0, 1)] private float health = 1; public float Health { get => health; set => health = value; }
            [SerializeField] private float drainValue = 0.1f; public float DrainValue { get => drainValue; set => drainValue = value; }
            [Header("Phy Mat Config")]
            [SerializeField] private PhyMatInteractLibrary phyMatInteractLibrary; public PhyMatInteractLibrary PhyMatInteractLibrary { get => phyMatInteractLibrary; set => phyMatInteractLibrary = value; }
            /// <summary>
            /// A trigger collider whose shared material is in this list sets health to 0 and
            /// despawns the object at once in OnTriggerEnter.
            /// </summary>
            [SerializeField] private List<PhysicMaterial> deathTriggerMaterials; public List<PhysicMaterial> DeathTriggerMaterials { get => deathTriggerMaterials; set => deathTriggerMaterials = value; }
        }
        /// <summary>
        /// Read without a null check in Awake, OnDespawned, OnCollisionEnter and OnTriggerEnter, so
        /// this group has to exist even when Enable is false.
        /// </summary>
        [SerializeField]
        [Space]
        private BreakableSettings breakableSettings; public BreakableSettings _breakableSettings { get => breakableSettings; set => breakableSettings = value; }

        // Max Distance
        [SerializeField]
        [Header("Distance Settings")]
        private float maxDistance = Mathf.Infinity; public float MaxDistance { get => maxDistance; set => maxDistance = value; }
    }

    // SpawnableEvents
    [Serializable]
    public class SpawnableEvents
    {
        /// <summary>
        /// Each event is invoked without a null check from the matching SpawnablePrefab callback;
        /// OnBreakableEvent fires when a hit breaks the object or a death-trigger material is
        /// touched.
        /// </summary>
        [SerializeField] private UnityEvent awakeEvent; public UnityEvent AwakeEvent { get => awakeEvent; set => awakeEvent = value; }
        [SerializeField] private UnityEvent onDestroyEvent; public UnityEvent OnDestroyEvent { get => onDestroyEvent; set => onDestroyEvent = value; }
        [SerializeField] private UnityEvent onSpawnedEvent; public UnityEvent OnSpawnedEvent { get => onSpawnedEvent; set => onSpawnedEvent = value; }
        [SerializeField] private UnityEvent onDespawnedEvent; public UnityEvent OnDespawnedEvent { get => onDespawnedEvent; set => onDespawnedEvent = value; }
        [SerializeField] private UnityEvent onEnableEvent; public UnityEvent OnEnableEvent { get => onEnableEvent; set => onEnableEvent = value; }
        [SerializeField] private UnityEvent onDisableEvent; public UnityEvent OnDisableEvent { get => onDisableEvent; set => onDisableEvent = value; }
        [SerializeField] private UnityEvent onStartEvent; public UnityEvent OnStartEvent { get => onStartEvent; set => onStartEvent = value; }
        [SerializeField] private UnityEvent onUpdateEvent; public UnityEvent OnUpdateEvent { get => onUpdateEvent; set => onUpdateEvent = value; }
        [SerializeField] private UnityEvent onCollisionEnterEvent; public UnityEvent OnCollisionEnterEvent { get => onCollisionEnterEvent; set => onCollisionEnterEvent = value; }
        [SerializeField] private UnityEvent onCollisionStayEvent; public UnityEvent OnCollisionStayEvent { get => onCollisionStayEvent; set => onCollisionStayEvent = value; }
        [SerializeField] private UnityEvent onCollisionExitEvent; public UnityEvent OnCollisionExitEvent { get => onCollisionExitEvent; set => onCollisionExitEvent = value; }
        [SerializeField] private UnityEvent onBreakableEvent; public UnityEvent OnBreakableEvent { get => onBreakableEvent; set => onBreakableEvent = value; }
    }

    /// <summary>
    /// This class is the blueprint for all spawnable prefabs. It contains all the information to configure the spawnable prefabs. 
    /// </summary>
    [RequireComponent(typeof(Timer))]
    public class SpawnablePrefab : MonoBehaviour, ISpawnable
    {
        #region Public
        // Delegates

        public delegate void DespawnEvent(SpawnablePrefab spawnablePrefab);
        // Despawn Event
        public static event DespawnEvent OnDespawn;
        // Despawn
        public static void Despawn(SpawnablePrefab spawnablePrefab)
        {
            // With no subscribers the event is null and the call does nothing. Every despawn path
            // in this class reaches here only after notifying AssetPrefabManager.
            if (OnDespawn != null)
                OnDespawn(spawnablePrefab);
        }

        // Spawn Event
        public delegate void SpawnEvent(SpawnablePrefab spawnablePrefab);
        public static event SpawnEvent OnSpawn;
        // Spawn
        public static void Spawn(SpawnablePrefab spawnablePrefab)
        {
            // Static like OnDespawn, so one subscription receives spawns of every SpawnablePrefab
            // instance.
            if (OnSpawn != null)
                OnSpawn(spawnablePrefab);
        }

        #endregion

        #region Public : Property

        [SerializeField][Header("Spawn Properties")] private SpawnSettings spawnSettings; public SpawnSettings _spawnSettings { get => spawnSettings; set => spawnSettings = value; }
        [SerializeField] private DespawnSettings despawnSettings; public DespawnSettings _despawnSettings { get => despawnSettings; set => despawnSettings = value; }
        [SerializeField] private SpawnableEvents spawnableEvents; public SpawnableEvents _spawnableEvents { get => spawnableEvents; set => spawnableEvents = value; }

        /// <summary>
        /// Serialized but hidden in the inspector. SetupSpawnable hands it to the life timer on
        /// each spawn, and the timer's listener is DespawnThis.
        /// </summary>
        [SerializeField][HideInInspector] private float lifeTime; public float LifeTime { get => lifeTime; set => lifeTime = value; }

        private Timer lifeTimer; public Timer LifeTimer { get => lifeTimer; set => lifeTimer = value; }
        /// <summary>
        /// Captured in Awake and written back in SetupSpawnable, so a layer changed while the
        /// object was in use does not carry over to its next spawn.
        /// </summary>
        private int startLayer; public int StartLayer { get => startLayer; set => startLayer = value; }
        /// <summary>
        /// The full size captured in Awake. SetupSpawnable resets to it directly, or Update grows
        /// toward it when Hydrate is on.
        /// </summary>
        private Vector3 startScale; public Vector3 StartScale { get => startScale; set => startScale = value; }
        private Collider collid; public Collider Collid { get => collid; set => collid = value; }
        private Rigidbody rigid; public Rigidbody Rigid { get => rigid; set => rigid = value; }
        /// <summary>
        /// Drag and angular drag from Awake are written back in OnDespawned, so changes made during
        /// play are undone before reuse.
        /// </summary>
        private float drag; public float Drag { get => drag; set => drag = value; }
        private float angularDrag; public float AngularDrag { get => angularDrag; set => angularDrag = value; }
        /// <summary>
        /// Sticky attachments registered through OnStick and OnUnStick; OnDespawned calls CleanUp
        /// on each and then clears the list.
        /// </summary>
        private List<StickyStickStuck.SSS> ssss; public List<StickyStickStuck.SSS> SSSs { get => ssss; set => ssss = value; }
        /// <summary>
        /// Position at the moment a despawn is reported, set just before AssetPrefabManager is
        /// notified on every despawn path.
        /// </summary>
        private Vector3 lastPositionDespawn; public Vector3 LastPositionDespawn { get => lastPositionDespawn; set => lastPositionDespawn = value; }

        #endregion

        #region Private : Fields

        /// <summary>
        /// Parent at spawn time; OnEnable despawns the object if it is enabled under a different
        /// parent.
        /// </summary>
        private Transform spawnParent;
        /// <summary>
        /// Origin for the MaxDistance check in Update. Once the object is farther than MaxDistance
        /// from this point in a straight line it is despawned, and the default of infinity skips
        /// the check.
        /// </summary>
        private Vector3 spawnPosition;
        /// <summary>
        /// Breakable health as configured, cached in Awake so OnDespawned can restore it after hits
        /// have drained it.
        /// </summary>
        private float startHealth;

        #endregion

        #region Custom Functions

        /// <summary>
        /// Passes eleven of the twelve events, all but AwakeEvent, to GizmoHelper in cyan while the
        /// object is selected in the editor.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (_spawnableEvents != null)
            {
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnBreakableEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnCollisionEnterEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnCollisionExitEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnCollisionStayEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnDespawnedEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnDestroyEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnDisableEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnEnableEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnSpawnedEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnStartEvent, transform, Color.cyan);
                GizmoHelper.DrawUnityEventGizmo(_spawnableEvents.OnUpdateEvent, transform, Color.cyan);
            }
        }

        /// <summary>
        /// Setup the spawnable.
        /// </summary>
        private void SetupSpawnable()
        {
            // The parent and position captured here are what OnEnable and the distance check
            // compare against. SetupSpawnable therefore has to run after the object has been
            // parented and moved to its spawn point.
            spawnParent = transform.parent;
            gameObject.layer = startLayer;
            spawnPosition = transform.position;

            // If hydrated starts off small then atempts to hydrate you to the start scale.
            if (_spawnSettings.Hydrate)
                transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            else
                // Set the start scale.
                transform.localScale = StartScale;

            // Set Life Timer
            if (LifeTimer != null)
                SetupLifeTimer(lifeTime);

            // Reset the velocity
            if (Rigid != null)
            {
                // Zeroed so a reused instance does not keep the motion it had when it was
                // despawned.
                Rigid.velocity = Vector3.zero;
                Rigid.angularVelocity = Vector3.zero;
            }

            // Setup Flags
            _spawnSettings.HydrateFlag = false;
            // Clearing both flags restarts growing when Hydrate is on and cancels any shrink left
            // over from a previous life.
            _despawnSettings.DehydrateFlag = false;
        }

        #endregion

        #region Override Functions

        /// <summary>
        /// Caches every value the spawn and despawn cycle later restores, and subscribes to the
        /// static config event that OnDestroy unsubscribes from.
        /// </summary>
        public virtual void Awake()
        {
            // Setup Events
            SpawnablePrefabConfig.OnSpawnFromPrefabConfig += OnSpawnFromPrefabConfigEvent;

            // Setup Private Fields
            LifeTimer = GetComponent<Timer>();
            startLayer = transform.gameObject.layer;
            startScale = transform.localScale;
            Collid = GetComponent<Collider>();
            Rigid = GetComponent<Rigidbody>();

            if (Rigid != null)
            {
                drag = Rigid.drag;
                angularDrag = Rigid.angularDrag;
            }

            SSSs = new List< StickyStickStuck.SSS >();
            // Cached before any hit can drain health, since OnDespawned resets health to this
            // value.
            startHealth = _despawnSettings._breakableSettings.Health;
            _spawnableEvents.AwakeEvent.Invoke();
        }

        /// <summary>
        /// The event is static, so without this removal it would keep a reference to this destroyed
        /// component and keep calling it.
        /// </summary>
        public virtual void OnDestroy()
        {
            // Remove Events
            SpawnablePrefabConfig.OnSpawnFromPrefabConfig -= OnSpawnFromPrefabConfigEvent;

            _spawnableEvents.OnDestroyEvent.Invoke();
        }

        public virtual void OnSpawned()
        {
            // Setup runs before OnSpawnedEvent, so listeners see the restored layer, scale and
            // zeroed velocity.
            SetupSpawnable();
            _spawnableEvents.OnSpawnedEvent.Invoke();
        }

        public virtual void OnDespawned()
        {
            // Setup LifeTimer
            if (LifeTimer != null)
            {
                // The listener is removed because SetupLifeTimer adds it again on every spawn;
                // without this, DespawnThis would be registered once more with each reuse.
                LifeTimer._state = Timer.State.Off;
                LifeTimer.OnTimer.RemoveListener(DespawnThis);
            }

            // Remove all attached SSSs
            for (int i = SSSs.Count - 1; i >= 0; i--)
                SSSs[i].CleanUp();

            // Iterating backwards keeps indices valid if CleanUp removes its own entry through
            // OnUnStick, and Clear then drops anything left.
            SSSs.Clear();

            // Restore the cached physics values
            if (Rigid != null)
            {
                Rigid.drag = Drag;
                Rigid.angularDrag = angularDrag;
                Rigid.velocity = Vector3.zero;
                Rigid.angularVelocity = Vector3.zero;
            }

            // Restoring health here means the next spawn starts undamaged even if it broke or was
            // killed by a death trigger.
            _despawnSettings._breakableSettings.Health = startHealth;

            _spawnableEvents.OnDespawnedEvent.Invoke();
        }

        public virtual void OnEnable()
        {
            // An object re-enabled under a parent other than the one recorded at spawn is
            // despawned, or starts shrinking if Dehydrate is on.
            if (spawnParent != transform.parent)
                DespawnThis();

            _spawnableEvents.OnEnableEvent.Invoke();
        }

        public virtual void OnDisable()
        {
            _spawnableEvents.OnDisableEvent.Invoke();
        }

        public virtual void Start()
        {
            _spawnableEvents.OnStartEvent.Invoke();
        }

        public virtual void OnCollisionEnter(Collision collision)
        {
            // Relative speed of the two bodies, shared by the impact-despawn check and the
            // breakable checks below.
            float collisionVelocity = collision.relativeVelocity.magnitude;

            // Despawn on Collision
            if (collisionVelocity > _despawnSettings.DespawnImpactVelocity)
                DespawnThis();

            // Breakables, unless the hit above has already despawned it
            if (_despawnSettings._breakableSettings.Enable && gameObject.activeSelf)
            {
                // Looks up the other collider in the breakable library. A null result means no
                // entry matched, and the library's DefaultVelocity becomes the threshold instead.
                PhyMatInteractLibrary.PhysicPropertie result = _despawnSettings._breakableSettings.PhyMatInteractLibrary.FindPhysicPropertie(collision.collider);

                if(result != null)
                {
                    // Only hits strictly faster than the entry's velocity drain health. For
                    // example, health 0.05 with drain 0.1 gives -0.05, which breaks, while a
                    // result of exactly 0 does not.
                    if (collisionVelocity > result.Velocity)
                    {
                        _despawnSettings._breakableSettings.Health -= _despawnSettings._breakableSettings.DrainValue;
                        if (_despawnSettings._breakableSettings.Health < 0)
                        {
                            _spawnableEvents.OnBreakableEvent.Invoke();
                            LastPositionDespawn = transform.position;
                            // This path bypasses DespawnThis, so the object is removed at once
                            // even when Dehydrate is on.
                            AssetPrefabManager.DespawnedAsset(transform);
                            Despawn(this);
                        }
                    }
                }
                else
                {
                    // Same drain-and-break steps as above, measured against the library-wide
                    // fallback speed.
                    if (collisionVelocity > _despawnSettings._breakableSettings.PhyMatInteractLibrary.DefaultVelocity)
                    {
                        _despawnSettings._breakableSettings.Health -= _despawnSettings._breakableSettings.DrainValue;
                        if (_despawnSettings._breakableSettings.Health < 0)
                        {
                            _spawnableEvents.OnBreakableEvent.Invoke();
                            LastPositionDespawn = transform.position;
                            AssetPrefabManager.DespawnedAsset(transform);
                            Despawn(this);
                        }
                    }
                }
            }

            _spawnableEvents.OnCollisionEnterEvent.Invoke();
        }
        public virtual void OnCollisionStay(Collision collision)
        {
            _spawnableEvents.OnCollisionStayEvent.Invoke();
        }
        public virtual void OnCollisionExit(Collision collision)
        {
            _spawnableEvents.OnCollisionExitEvent.Invoke();
        }

        public virtual void OnTriggerEnter(Collider other)
        {
            // The loop does not stop at a match, so a material listed twice triggers the break and
            // despawn twice.
            if (_despawnSettings._breakableSettings.Enable)
            {
                for (int i = 0; i < _despawnSettings._breakableSettings.DeathTriggerMaterials.Count; i++)
                    if (_despawnSettings._breakableSettings.DeathTriggerMaterials[i] == other.sharedMaterial)
                    {
                        // Zero rather than negative, which is enough here because the despawn is
                        // forced directly; OnDespawned restores the cached health anyway.
                        _despawnSettings._breakableSettings.Health = 0;
                        _spawnableEvents.OnBreakableEvent.Invoke();
                        DespawnThis();
                    }
            }
        }

        // Hydrate on Update
        public virtual void Update()
        {
            // A pending shrink takes priority over growing, so a despawning object never grows
            // back.
            if (_despawnSettings.DehydrateFlag)
            {
                if (_despawnSettings.Dehydrate)
                {
                    // Lerp approaches zero without reaching it, so the 0.01 threshold on x decides
                    // when the shrink is finished. At speed 8 and 60 fps, a scale of 1 needs about
                    // 33 frames.
                    if (transform.localScale.x > 0.01f)
                        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, _despawnSettings.DehydrateSpeed * Time.deltaTime);
                    else
                    {
                        LastPositionDespawn = transform.position;
                        AssetPrefabManager.DespawnedAsset(transform);
                        Despawn(this);
                    }
                }
            }
            else
            {
                // Growth runs only until HydrateFlag is set, so later scale changes are not pulled
                // back to StartScale.
                if (!_spawnSettings.HydrateFlag)
                {
                    if (_spawnSettings.Hydrate)
                    {
                        // Lerp never reaches the start scale exactly; at 99% of it it snaps to the
                        // start scale and sets the flag, so growing stops.
                        if (transform.localScale.x < StartScale.x * 0.99f)
                            transform.localScale = Vector3.Lerp(transform.localScale, StartScale, _spawnSettings.HydrateSpeed * Time.deltaTime);
                        else
                        {
                            transform.localScale = StartScale;
                            _spawnSettings.HydrateFlag = true;
                        }
                    }
                }
            }

            // Check Distance
            if (despawnSettings.MaxDistance != Mathf.Infinity)
                if (Vector3.Distance(transform.position, spawnPosition) > despawnSettings.MaxDistance)
                    DespawnThis();

            // Fires every frame, after the scale and distance checks, even on a frame where the
            // object was just despawned.
            _spawnableEvents.OnUpdateEvent.Invoke();
        }

        /// <summary>
        /// FixedUpdate is called on a set time per second.
        /// </summary>
        public virtual void FixedUpdate()
        {

        }

        #endregion

        #region Function

        /// <summary>
        /// An empty hook for subclasses. Because Awake subscribes it, every instance is called
        /// whenever the static config event fires.
        /// </summary>
        public virtual void OnSpawnFromPrefabConfigEvent(SpawnablePrefabConfig spawnablePrefabConfig)
        {

        }

        /// <summary>
        /// Called with each attachment; OnDespawned relies on this list to clean the attachments
        /// up.
        /// </summary>
        public virtual void OnStick(StickyStickStuck.SSS sss)
        {
            SSSs.Add(sss);
        }
        public virtual void OnUnStick(StickyStickStuck.SSS sss)
        {
            SSSs.Remove(sss);
        }

        /// <summary>
        /// Despawn self.
        /// </summary>
        public void DespawnThis()
        {
            // If dehydrate start the process.
            if (_despawnSettings.Dehydrate)
            {
                // Returns without despawning; Update completes the despawn once the shrink
                // finishes.
                _despawnSettings.DehydrateFlag = true;
                return;
            }

            // Immediate despawn: the position is recorded first, then the manager and the static
            // event are notified.
            LastPositionDespawn = transform.position;
            AssetPrefabManager.DespawnedAsset(transform);
            Despawn(this);
        }

        /// <summary>
        /// Set the life timer of the spawnable.
        /// </summary>
        /// <param name="lifeTime">The time type value.</param>
        public void SetupLifeTimer(float lifeTime)
        {
            LifeTimer.Reset();
            LifeTimer._state = Timer.State.On;
            LifeTimer.Repeat = true;
            LifeTimer.Time = lifeTime;
            // Paired with the RemoveListener in OnDespawned, so each spawn adds exactly one
            // DespawnThis listener.
            LifeTimer.OnTimer.AddListener(DespawnThis);
        }

        #endregion
    }
}

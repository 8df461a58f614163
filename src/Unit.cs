/*
 * Drives a unit built from several rigidbodies: two grabbing hands, breakable limbs, a death
 * state, and a reset back to the pose recorded at Start. Each frame, Update turns the input flags
 * into UnitManager calls and derives each hand's state. It then applies that hand's stickiness,
 * layer, highlight, emission and focus line. FixedUpdate measures limb colliders and breaks any
 * limb whose parts have drifted apart. Breaking a fatal limb sets Dead, whose setter runs
 * ToggleDeath; this either darkens and loosens the body or, on revival, restores materials, poses,
 * tags and limbs. Grab and release notifications arrive through static UnitManager events that
 * every Unit hears, so each handler first matches the UnitPart against its own hands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RalnoVex;

public class Unit : SpawnablePrefab
{
    [Serializable]
    public class Hand {
        [SerializeField]
        private UnitPart unitPart;
        public UnitPart _unitPart { get {return unitPart;} set {unitPart = value;}}
        [SerializeField]
        private Animator shoulderAnimator;
        public Animator ShoulderAnimator { get {return shoulderAnimator;} set {shoulderAnimator = value;}}
        [SerializeField]
        private Animator handAnimator;
        public Animator HandAnimator { get {return handAnimator;} set {handAnimator = value;}}
        [SerializeField]
        private List<GameObject> enableObjects;
        public List<GameObject> EnableObjects { get {return enableObjects;} set {enableObjects = value;}}
        [SerializeField]
        private Renderer handRenderer;
        public Renderer HandRenderer { get {return handRenderer;} set {handRenderer = value;}}
        [SerializeField]
        private LineRenderer focusLine;
        public LineRenderer FocusLine { get {return focusLine;} set {focusLine = value;}}
        [SerializeField]
        [ReadOnly]
        private GameManager.GravityLayers grabbingLayer;
        public GameManager.GravityLayers GrabbingLayer { get {return grabbingLayer;} set {grabbingLayer = value;}}
        [SerializeField]
        [ReadOnly]
        private HandState handState;
        public HandState _handState { get {return handState;} set {handState = value;}}    
        [SerializeField]
        [ReadOnly]
        private StickyStickStuck.SSS handStick;
        public StickyStickStuck.SSS HandStick { get {return handStick;} set {handStick = value;}}    
        [SerializeField]
        [ReadOnly]
        private GameObject focusedUsableItem;
        public GameObject FocusedUsableItem { get {return focusedUsableItem;} set {focusedUsableItem = value;}}            
        [SerializeField]
        [ReadOnly]
        private Follow focusFollow;
        public Follow FocusFollow { get {return focusFollow;} set {focusFollow = value;}}

        [SerializeField]
        [ReadOnly]
        private HighlighterConstant highlighterConstant;
        public HighlighterConstant _highlighterConstant { get {return highlighterConstant;} set {highlighterConstant = value;}}
        [SerializeField]
        [ReadOnly]
        private HighlightingSystem.Highlighter highlighter;
        public HighlightingSystem.Highlighter _highlighter { get {return highlighter;} set {highlighter = value;}}

        /// <summary>
        /// Derived every frame by SyncHandState, with Using outranking Grabbing. None makes
        /// SyncHandStateLogic switch the hand off; Grabbing and Using are handled identically
        /// there.
        /// </summary>
        public enum HandState {
            None,
            Grabbing,
            Using
        }

        /// <summary>
        /// Looks up the stick and follow components on the hand's own UnitPart object; without a
        /// UnitPart it does nothing and both stay null.
        /// </summary>
        public void GetComponents() {
            if(_unitPart != null) {
                HandStick = _unitPart.GetComponent<StickyStickStuck.SSS>();
                FocusFollow = _unitPart.GetComponent<Follow>();
            }
        }

        /// <summary>
        /// Puts the hand into its idle look immediately rather than waiting for Update: state None,
        /// extra objects off, stick cleaned up, highlight off, default layer and no follow target.
        /// Unlike the None branch of SyncHandStateLogic, it puts both focus line ends at the world
        /// origin instead of at the hand.
        /// </summary>
        public void CleanUp() {
            if(_unitPart != null) {
                _handState = HandState.None;
                foreach(GameObject eo in EnableObjects) {
                    eo.SetActive(false);
                }
                HandStick.CleanUp();
                if(_highlighterConstant != null) {
                    _highlighterConstant.enabled = false;
                    // The Highlighter is only touched when a HighlighterConstant exists, because
                    // Start fetches both together from the hand renderer's object.
                    _highlighter.enabled = false;
                }
                _unitPart.gameObject.layer = 0;
                if(FocusFollow != null) {
                    FocusFollow.TargetTransform = null;
                }
                if(FocusLine != null) {
                    FocusLine.SetPosition(0, Vector3.zero);
                    FocusLine.SetPosition(1, Vector3.zero);
                }
                FocusedUsableItem = null;
            }
        }
    }

    [Serializable]
    public class DeathHitPropertie {
        [SerializeField]
        private string deathHitTag;
        public string DeathHitTag { get { return deathHitTag; } set { deathHitTag = value; } }
        [SerializeField]
        private SpawnablePrefabConfig deathEffect;
        public SpawnablePrefabConfig DeathEffect { get { return deathEffect; } set { deathEffect = value; } }
    }

    [Serializable]
    public class DetachedLimb {
        [SerializeField]
        private Transform limbParent;
        public Transform LimbParent { get { return limbParent; } set { limbParent = value; } }
        [SerializeField]
        private List<Collider> limbColliders;
        public List<Collider> LimbColliders { get { return limbColliders; } set { limbColliders = value; } }
        [SerializeField]
        private List<SpawnablePrefabConfig> detachedEffects;
        public List<SpawnablePrefabConfig> DetachedEffects { get { return detachedEffects; } set { detachedEffects = value; } }
        /// <summary>
        /// Besides enabling the neighbour-to-neighbour distance check, this flag decides whether
        /// CheckAndDismemberedLimb searches this limb at all.
        /// </summary>
        [SerializeField]
        private bool recursiveLimbCheck = true;
        public bool RecursiveLimbCheck { get { return recursiveLimbCheck; } set { recursiveLimbCheck = value; } }
        [SerializeField]
        private bool willDieOnBreak;
        public bool WillDieOnBreak { get { return willDieOnBreak; } set { willDieOnBreak = value; } }
        /// <summary>
        /// Runtime only, not serialized. DismemberedLimb sets it so SyncLimbStatus skips the limb,
        /// and ResetUnit clears it for every limb.
        /// </summary>
        private bool brokenLimb;
        public bool BrokenLimb { get { return brokenLimb; } set { brokenLimb = value; } }
    }
    [Header("Profile")]
    [SerializeField]
    private UnitProfile unitProfile;
    public UnitProfile _unitProfile { get { return unitProfile; } set { unitProfile = value; } }
    [Header("Phy Mat Config")]
    [SerializeField]
    private PhyMatInteractLibrary phyMatInteractLibrary;
    public PhyMatInteractLibrary PhyMatInteractLibrary { get { return phyMatInteractLibrary; } set { phyMatInteractLibrary = value; } }
    [SerializeField]
    private SpawnablePrefabConfig impactPrefabConfig;
    public SpawnablePrefabConfig ImpactPrefabConfig { get {return impactPrefabConfig;} set {impactPrefabConfig = value;} }
    [SerializeField]
    private SpawnablePrefabConfig despawnPrefabConfig;
    public SpawnablePrefabConfig DespawnPrefabConfig { get {return despawnPrefabConfig;} set {despawnPrefabConfig = value;} }
    [Header("CGF Objects")]
    public CircularGravityForce.CGF cgfForceHorizontal;
    public CircularGravityForce.CGF cgfForceVertical;
    public CircularGravityForce.CGF cgfTorqueHorizontal;
    [Header("CGF Forces")]
    public float horizontalForce = 10f;
    public float verticalForce = 10f;
    public float horizontalTorque = 10f;
    [Header("Body Properties")]
    public Transform centralTransform;
    [Header("Detached Limbs Properties")]
    public List<DetachedLimb> detachedLimbs;
    [Header("Rigidbody Parts")]
    public List<Rigidbody> unitRigidbodys;
    [Header("Hands")]
    public Hand leftHand;
    public Hand rightHand;
    [Header("Unit Geo")]
    public Renderer headRenderer;
    public Renderer bodyRenderer;
    public Renderer leftHandRenderer;
    public Renderer rightHandRenderer;
    [Header("Misc Settings")]
    public GameObject[] enableOnAlive;
    public GameObject[] enableOnDeath;
    /// <summary>
    /// Seconds ToggleDeath waits before UntagPlayer runs. With the default 5, body tags become
    /// Untagged 5 s after death unless the unit is revived first.
    /// </summary>
    public float untagPlayerDelay = 5f;
    /// <summary>
    /// While true, these flags are forwarded to UnitManager by Update on every frame, not once. The
    /// active and use flags also decide each hand's state. They are cleared on death or when a
    /// hand's collider is disabled; the release flags are not touched here.
    /// </summary>
    [Header("Input")]
    [ReadOnly]    
    public bool activeRightHand;
    [ReadOnly]    
    public bool activeReleaseRightHand;
    [ReadOnly]    
    public bool activeLeftHand;
    [ReadOnly]    
    public bool activeReleaseLeftHand;
    [ReadOnly]  
    public bool useRightHand;
    [ReadOnly]
    public bool useLeftHand;
    /// <summary>
    /// ResetUnit unparents every entry, keeping its world pose, then empties the list.
    /// </summary>
    private List<SpawnablePrefab> unitSpawnables;
    public List<SpawnablePrefab> UnitSpawnables { get {return unitSpawnables;} set {unitSpawnables = value;} }
    /// <summary>
    /// ResetUnit calls CleanUp on each entry from last to first, then empties the list.
    /// </summary>
    private List<StickyStickStuck.SSS> unitSSSs;
    public List<StickyStickStuck.SSS> UnitSSSs { get {return unitSSSs;} set {unitSSSs = value;} }
    /// <summary>
    /// Passed to UnitManager.UnitDeath when a limb break kills the unit. ResetUnit zeroes the
    /// velocity and point but leaves the normal.
    /// </summary>
    private float lastHitVelocity;
    public float LastHitVelocity { get {return lastHitVelocity;} set {lastHitVelocity = value;} }
    private Vector3 lastHitPoint;
    public Vector3 LastHitPoint { get {return lastHitPoint;} set {lastHitPoint = value;} }
    private Vector3 lastHitNormal;
    public Vector3 LastHitNormal { get {return lastHitNormal;} set {lastHitNormal = value;} }
    private bool dead;
    /// <summary>
    /// The setter always runs ToggleDeath, even when the value is unchanged, so assigning false to
    /// a living unit still performs a full ResetUnit.
    /// </summary>
    public bool Dead { get {return dead;} set {dead = value; ToggleDeath(dead);} }
    /// <summary>
    /// Null until Start builds it, which is why the drag, layer and reset helpers check for null
    /// first.
    /// </summary>
    private List<BodyPart> bodyParts;
    private UnitPart bodyUnitPart;

    /// <summary>
    /// Marks the last recorded hit with a red wire sphere of radius 0.1 in the editor. The zero
    /// vector counts as no hit, because ResetUnit writes it, so a hit exactly at the origin is not
    /// drawn.
    /// </summary>
    private void OnDrawGizmosSelected() {
        if(LastHitPoint != Vector3.zero) {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(LastHitPoint, 0.1f);
        } 
    }

    /// <summary>
    /// Despawning a living unit spawns the despawn effect; a dead one does not. Dead = false then
    /// runs ToggleDeath(false) and so ResetUnit, which returns the object to its starting pose and
    /// alive visuals.
    /// </summary>
    public override void OnDespawned() {
        base.OnDespawned();
        if(!Dead && DespawnPrefabConfig != null) {
            DespawnPrefabConfig.SimplySpawn();
        }
        Dead = false;
    }

    /// <summary>
    /// Subscribes to UnitManager's static grab and release events, which every Unit receives, and
    /// starts in the alive visual state. OnDestroy removes the same handlers; otherwise the static
    /// events would keep calling into destroyed units.
    /// </summary>
    public override void Awake() {
        base.Awake();
        UnitManager.OnUnitGrabHand += OnUnitGrabHandEvent;
        UnitManager.OnUnitReleaseHand += OnUnitReleaseHandEvent;
        SyncAliveAndDeadGameObjects(false);
    }

    public override void OnDestroy() {
        base.OnDestroy();
        UnitManager.OnUnitGrabHand -= OnUnitGrabHandEvent;
        UnitManager.OnUnitReleaseHand -= OnUnitReleaseHandEvent;
    }

    /// <summary>
    /// Records each rigidbody's starting drag, local pose, layer, tag and scale, so whatever pose
    /// the unit has at Start becomes the one ResetUnit restores. It then prepares each hand that
    /// has a UnitPart and applies the profile materials.
    /// </summary>
    public override void Start() {
        base.Start();
        bodyParts = new List<BodyPart>();
        foreach(Rigidbody r in unitRigidbodys) {
            bodyParts.Add(new BodyPart(r));
        }
        bodyUnitPart = GetComponent<UnitPart>();
        UnitSpawnables = new List<SpawnablePrefab>();
        UnitSSSs = new List<StickyStickStuck.SSS>();
        if(leftHand._unitPart != null) {
            leftHand.GetComponents();
            // The two hands get different grabbing layers; SyncHandStateLogic applies the value
            // later, while the hand is grabbing or using.
            leftHand.GrabbingLayer = GameManager.GravityLayers.NorGravityBackward;
            if(leftHand.HandRenderer != null) {
                // A HighlighterConstant is added at runtime to the hand renderer's object, and the
                // Highlighter is then read from that same object. CleanUp and SyncHandStateLogic
                // switch both together.
                leftHand._highlighterConstant = leftHand.HandRenderer.gameObject.AddComponent<HighlighterConstant>();
                leftHand._highlighter = leftHand.HandRenderer.gameObject.GetComponent<HighlightingSystem.Highlighter>();
                leftHand._highlighterConstant.color = _unitProfile.primaryColor;
            }
            if(leftHand.FocusLine != null) {
                leftHand.FocusLine.startColor = _unitProfile.primaryColor;
                leftHand.FocusLine.endColor = _unitProfile.primaryColor;
            }
        }
        if(rightHand._unitPart != null) {
            rightHand.GetComponents();
            rightHand.GrabbingLayer = GameManager.GravityLayers.NorGravityForward;
            if(rightHand.HandRenderer != null) {
                rightHand._highlighterConstant = rightHand.HandRenderer.gameObject.AddComponent<HighlighterConstant>();
                rightHand._highlighter = rightHand.HandRenderer.gameObject.GetComponent<HighlightingSystem.Highlighter>();
                rightHand._highlighterConstant.color = _unitProfile.primaryColor;
            }
            if(rightHand.FocusLine != null) {
                rightHand.FocusLine.startColor = _unitProfile.primaryColor;
                rightHand.FocusLine.endColor = _unitProfile.primaryColor;
            }
        }
        SetupUnitProfile();
    }

    /// <summary>
    /// Swaps in the profile's materials when they are set, then tints. Head and body get
    /// primaryColor as emission and secondaryColor as base colour; hands get only the base colour.
    /// Reading Renderer.material yields a per-renderer instance, so these changes stay on this
    /// unit. ResetUnit also calls this to undo the black emission set on death.
    /// </summary>
    private void SetupUnitProfile() {
        if(headRenderer != null) {
            if(_unitProfile.headMaterial != null) {
                headRenderer.material = _unitProfile.headMaterial;
            }
            headRenderer.material.SetColor("_EmissionColor", _unitProfile.primaryColor);
            headRenderer.material.color = _unitProfile.secondaryColor;
        }
        if(bodyRenderer != null) {
            if(_unitProfile.bodyMaterial != null) {
                bodyRenderer.material = _unitProfile.bodyMaterial;
            }
            bodyRenderer.material.SetColor("_EmissionColor", _unitProfile.primaryColor);
            bodyRenderer.material.color = _unitProfile.secondaryColor;
        }
        if(leftHandRenderer) {
            if(_unitProfile.handMaterial != null) {
                leftHandRenderer.material = _unitProfile.handMaterial;
            }
            leftHandRenderer.material.color = _unitProfile.secondaryColor;
        }
        if(rightHandRenderer) {
            if(_unitProfile.handMaterial != null) {
                rightHandRenderer.material = _unitProfile.handMaterial;
            }
            rightHandRenderer.material.color = _unitProfile.secondaryColor;           
        }
    }

    /// <summary>
    /// The order matters. Input flags are first cleared for hands whose collider is off and for a
    /// dead unit, then forwarded to UnitManager, and only then turned into hand states and visuals,
    /// so a cleared flag already yields state None in the same frame.
    /// </summary>
    public override void Update() {
        base.Update();
        if(leftHand._unitPart != null && !leftHand._unitPart.Coll.enabled) {
            activeLeftHand = false;
            useLeftHand = false;
        }
        if(rightHand._unitPart != null && !rightHand._unitPart.Coll.enabled) {
            activeRightHand = false; 
            useRightHand = false; 
        }
        if(!Dead) {
            if(activeRightHand) {
                UnitManager.UnitActiveHand(rightHand);
            }
            if(activeLeftHand) {
                UnitManager.UnitActiveHand(leftHand);
            }
            if(activeReleaseRightHand) {
                UnitManager.UnitActiveReleaseHand(rightHand);
            }
            if(activeReleaseLeftHand) {
                UnitManager.UnitActiveReleaseHand(leftHand);
            }
            if(useRightHand) {
                UnitManager.UnitUseHand(rightHand);
            }  
            if(useLeftHand) {
                UnitManager.UnitUseHand(leftHand);
            }    
        } else {
            activeRightHand = false;
            useRightHand = false;
            activeLeftHand = false;
            useLeftHand = false;
        }
        
        // States
        if(rightHand._unitPart != null) {
            // SyncHandState has to run first, because SyncHandStateLogic acts on the state it just
            // wrote.
            SyncHandState(rightHand, activeRightHand, useRightHand);
            SyncHandStateLogic(rightHand);
        }
        if(leftHand._unitPart != null) {
            SyncHandState(leftHand, activeLeftHand, useLeftHand);
            SyncHandStateLogic(leftHand);
        }
    }

    /// <summary>
    /// Limb distances are checked in the physics step, where the rigidbodies move.
    /// </summary>
    public override void FixedUpdate() {
        base.FixedUpdate();
        SyncLimbStatus();
    }    

    /// <summary>
    /// For true: shows the death objects, removes drag, moves body parts to layer 0, schedules
    /// UntagPlayer and blacks out every emission. For false: shows the alive objects, calls
    /// ResetUnit, and restores head and body emission. Hand emission is left to SyncHandStateLogic,
    /// which recolours it from the hand state every frame.
    /// </summary>
    public virtual void ToggleDeath(bool toggle) {
        SyncAliveAndDeadGameObjects(toggle);
        if(toggle) {
            SetBodyPartsDrag(0); 
            SetBodyPartsLayer(0); 
            Invoke(nameof(UntagPlayer), untagPlayerDelay);
        } else {
            ResetUnit();
        }
        if(toggle) {
            if(headRenderer != null) {
                headRenderer.material.SetColor("_EmissionColor", Color.black);
            }
            if(bodyRenderer != null) {
                bodyRenderer.material.SetColor("_EmissionColor", Color.black);
            }
            if(leftHand.HandRenderer != null) {
                leftHand.HandRenderer.material.SetColor("_EmissionColor", Color.black);
            }
            if(rightHand.HandRenderer != null) {
                rightHand.HandRenderer.material.SetColor("_EmissionColor", Color.black);
            }
        } else {
            if(headRenderer != null) {
                headRenderer.material.SetColor("_EmissionColor", _unitProfile.primaryColor);
            }
            if(bodyRenderer != null) {
                bodyRenderer.material.SetColor("_EmissionColor", _unitProfile.primaryColor);
            }
        }
    }

    /// <summary>
    /// Uses a fixed 1-unit threshold. A limb breaks when its first collider is 1 unit or more from
    /// LimbParent; that path returns at once, so at most one limb breaks that way per step. With
    /// RecursiveLimbCheck, neighbouring colliders are compared pairwise. For colliders A, B and C
    /// it measures A–B and B–C, breaks the limb if either reaches 1 unit, then carries on with
    /// later limbs.
    /// </summary>
    private void SyncLimbStatus() {
        if(detachedLimbs == null) { 
            return; 
        }
        if(detachedLimbs.Count == 0) { 
            return; 
        }
        float distanceThreshold = 1f;
        for(int i = 0; i < detachedLimbs.Count; i++) {
            bool checkConditions = true;
            if(detachedLimbs[i].LimbColliders == null) {
                checkConditions = false; 
            }
            if(detachedLimbs[i].LimbColliders.Count == 0) {
                checkConditions = false; 
            }
            if(detachedLimbs[i].BrokenLimb) {
                checkConditions = false; 
            }
            if(checkConditions) {
                if(Vector3.Distance(detachedLimbs[i].LimbParent.position, detachedLimbs[i].LimbColliders[0].transform.position) >= distanceThreshold) {
                    DismemberedLimb(detachedLimbs[i]); 
                    return;
                }
                if(detachedLimbs[i].RecursiveLimbCheck) {
                    bool recursiveBreak = false;
                    for(int j = 0; j < detachedLimbs[i].LimbColliders.Count; j++) {
                        // This bound keeps j + 1 in range, so the last collider is only compared
                        // with its predecessor.
                        if(detachedLimbs[i].LimbColliders.Count > j + 1) {
                            if(Vector3.Distance(detachedLimbs[i].LimbColliders[j].transform.position, detachedLimbs[i].LimbColliders[j + 1].transform.position) >= distanceThreshold) {
                                recursiveBreak = true; 
                                break;
                            }
                        }
                    }
                    if(recursiveBreak) {
                        DismemberedLimb(detachedLimbs[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the limb by scaling each collider's transform to zero and disabling the collider,
    /// spawns every detached effect, and marks the limb broken. For a fatal limb on a living unit,
    /// setting Dead first runs ToggleDeath(true) and the death is then reported with the last hit
    /// data. The !Dead check stops a second fatal limb from reporting again.
    /// </summary>
    private void DismemberedLimb(DetachedLimb detachedLimb) {
        for(int i = 0; i < detachedLimb.LimbColliders.Count; i++) {
            detachedLimb.LimbColliders[i].transform.localScale = Vector3.zero;
            detachedLimb.LimbColliders[i].enabled = false;
        }
        if(detachedLimb.DetachedEffects != null) {
            for(int i = 0; i < detachedLimb.DetachedEffects.Count; i++) {
                detachedLimb.DetachedEffects[i].SpawnFromConfig();
            }
        }
        if(!Dead && detachedLimb.WillDieOnBreak) {
            Dead = true;
            UnitManager.UnitDeath(bodyUnitPart, LastHitPoint, LastHitNormal, LastHitVelocity);
        }
        detachedLimb.BrokenLimb = true;
    }

    /// <summary>
    /// Breaks the first limb that has RecursiveLimbCheck set and contains the given collider; limbs
    /// without that flag are never matched here. Unlike SyncLimbStatus, no distance has to be
    /// exceeded.
    /// </summary>
    public void CheckAndDismemberedLimb(Collider collider) {
        if(detachedLimbs == null) { 
            return; 
        }
        if(detachedLimbs.Count == 0) { 
            return; 
        }
        bool foundLimb = false;
        DetachedLimb detectedDetachedLimb = null;
        for(int i = 0; i < detachedLimbs.Count; i++) {
            if(detachedLimbs[i].RecursiveLimbCheck) {
                for(int j = 0; j < detachedLimbs[i].LimbColliders.Count; j++) {
                    if(detachedLimbs[i].LimbColliders[j] == collider) {
                        foundLimb = true; 
                        detectedDetachedLimb = detachedLimbs[i];
                        break;
                    } 
                }
                if(foundLimb && detectedDetachedLimb != null) {
                    DismemberedLimb(detectedDetachedLimb); 
                    return;
                }
            }
        }
    }

    /// <summary>
    /// A toggle of true is the dead state; Awake passes false.
    /// </summary>
    private void SyncAliveAndDeadGameObjects(bool toggle) {
        for(int i = 0; i < enableOnAlive.Length; i++) {
            enableOnAlive[i].SetActive(!toggle);
        }
        for(int i = 0; i < enableOnDeath.Length; i++) {
            enableOnDeath[i].SetActive(toggle);
        }
    }

    /// <summary>
    /// Bails out if the unit was revived during the delay, so a living unit keeps its tags.
    /// </summary>
    private void UntagPlayer() {
        if(!Dead) { 
            return; 
        }
        for(int i = 0; i < unitRigidbodys.Count; i++) {
            unitRigidbodys[i].tag = "Untagged"; 
        }
    }

    /// <summary>
    /// Only a Rigidbody on the hit collider's own GameObject counts. A collider on a child of one
    /// of the unit's rigidbodies returns false, as does any collider without a Rigidbody.
    /// </summary>
    public virtual bool CheckIfCollisionIsUnit(Collision collision) {
        Rigidbody hitRigidbody = collision.collider.gameObject.GetComponent<Rigidbody>(); 
        bool found = false;
        if(collision.collider.gameObject.GetComponent<Rigidbody>() != null) { 
            found = unitRigidbodys.Contains(hitRigidbody); 
        }
        return found;
    }

    /// <summary>
    /// Undoes death and damage: reapplies profile materials, restores each body part's snapshot and
    /// re-enables its collider, clears the broken flags, releases attached spawnables and stuck
    /// objects, and clears hit data. The zero scale and disabled colliders left by DismemberedLimb
    /// are undone only for colliders that sit on a recorded rigidbody.
    /// </summary>
    private void ResetUnit() {
        SetupUnitProfile();
        if(bodyParts != null) {
            foreach(BodyPart b in bodyParts) {
                b.part.drag = b.startDrag;
                // Velocities are zeroed alongside the pose restore, so the part does not carry old
                // motion into the restored pose.
                b.part.velocity = Vector3.zero;
                b.part.angularVelocity = Vector3.zero;
                b.part.transform.localPosition = b.startPosition;
                b.part.transform.localRotation = b.startRotation;
                b.part.gameObject.layer = b.startLayer;
                b.part.gameObject.tag = b.startTag;
                b.part.transform.localScale = b.startLocalScale;
                Collider colliderCheck = b.part.GetComponent<Collider>();
                if(colliderCheck != null) {
                    colliderCheck.enabled = true;
                }
            }
        }
        if(detachedLimbs != null) {
            for(int i = 0; i < detachedLimbs.Count; i++) {
                detachedLimbs[i].BrokenLimb = false;
            }
        }
        if(UnitSpawnables != null) {
            foreach(SpawnablePrefab s in UnitSpawnables) {
                s.transform.SetParent(null, true);
            }
            UnitSpawnables.Clear();
        }
        if(UnitSSSs != null) {
            for(int i = UnitSSSs.Count - 1; i >= 0; i--) {
                UnitSSSs[i].CleanUp();
            }
            UnitSSSs.Clear();
        }
        // Deactivating and reactivating the GameObject makes Unity call OnDisable and then
        // OnEnable on its components; Awake and Start are not run again.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        LastHitVelocity = 0f;
        LastHitPoint = Vector3.zero;
    }

    /// <summary>
    /// Used on death with 0, which removes all linear drag. ResetUnit restores each part's recorded
    /// drag.
    /// </summary>
    private void SetBodyPartsDrag(float drag) {
        if(bodyParts != null) {
            foreach(BodyPart b in bodyParts) {
                b.part.drag = drag;
            }
        }
    }

    private void SetBodyPartsLayer(int layer) {
        if(bodyParts != null) {
            foreach(BodyPart b in bodyParts) {
                b.part.gameObject.layer = layer;
            }
        }
    }

    /// <summary>
    /// Picks the state by priority: isUsing wins over isGrabbing, so both true gives Using and both
    /// false gives None.
    /// </summary>
    private void SyncHandState(Hand arm, bool isGrabbing, bool isUsing) {
        if(isUsing) { 
            arm._handState = Hand.HandState.Using; 
        } 
        else if(isGrabbing) { 
            arm._handState = Hand.HandState.Grabbing; 
        }
        else { 
            arm._handState = Hand.HandState.None; 
        }
    }

    /// <summary>
    /// Runs every frame, so each assignment repeats for as long as the state holds. None turns the
    /// stick, extra objects and highlight off, drops the hand to layer 0, blacks the emission,
    /// clears the focus and collapses the focus line onto the hand. Grabbing and Using do the
    /// reverse and draw the line to a focused UsableItem.
    /// </summary>
    private void SyncHandStateLogic(Hand hand) {
        if(hand._handState == Hand.HandState.None) {
            hand.HandStick.Enable = false;
            foreach(GameObject g in hand.EnableObjects) {
                g.SetActive(false);
            }
            if(hand._highlighterConstant != null) {
                hand._highlighterConstant.enabled = false;
                hand._highlighter.enabled = false;
            }
            hand._unitPart.gameObject.layer = 0;
            if(hand.HandRenderer != null) {
                hand.HandRenderer.material.SetColor("_EmissionColor", Color.black);
            }
            hand.FocusedUsableItem = null;
            if(hand.FocusFollow != null) {
                hand.FocusFollow.TargetTransform = null;
            }
            if(hand.FocusLine != null) {
                hand.FocusLine.SetPosition(0, hand._unitPart.transform.position);
                hand.FocusLine.SetPosition(1, hand._unitPart.transform.position);
            }
            if(hand.ShoulderAnimator != null) {
                hand.ShoulderAnimator.SetBool("Grab", false);
            }
        } else if(hand._handState == Hand.HandState.Grabbing || hand._handState == Hand.HandState.Using) {
            hand.HandStick.Enable = true;
            foreach(GameObject g in hand.EnableObjects) {
                g.SetActive(true);
            }
            if(hand._highlighterConstant != null) {
                hand._highlighterConstant.enabled = true;
                hand._highlighter.enabled = true;
            }
            // The grabbing layer is set only while the stick holds nothing. Once something is
            // attached, whatever layer was last set stays, such as 0 from the grab handler for an
            // object without a UsableItem.
            if(hand.HandStick.ConnectedObjectDataLists.Count == 0) {
                hand._unitPart.gameObject.layer = LayerMask.NameToLayer(hand.GrabbingLayer.ToString());
            }
            if(hand.HandRenderer != null) {
                // Emission is primaryColor scaled by LinearToGammaSpace(0.25), roughly 0.54; it
                // stays black while the capture camera is enabled.
                if(!CaptureCameraManager.Instance.IsEnabled) {
                    hand.HandRenderer.material.SetColor("_EmissionColor", _unitProfile.primaryColor * Mathf.LinearToGammaSpace(0.25f));
                } else {
                    hand.HandRenderer.material.SetColor("_EmissionColor", Color.black);
                }
            }
            // The line points at the focused object only if that object carries a UsableItem;
            // otherwise both ends sit on the hand, giving a zero-length line.
            if(hand.FocusedUsableItem != null) {
                if(hand.FocusedUsableItem.GetComponent<UsableItem>() != null) {
                    hand.FocusFollow.TargetTransform = hand.FocusedUsableItem.transform;
                    hand.FocusLine.SetPosition(0, hand._unitPart.transform.position);
                    hand.FocusLine.SetPosition(1, hand.FocusFollow.TargetTransform.position);
                } else {
                    hand.FocusFollow.TargetTransform = null;
                    hand.FocusLine.SetPosition(0, hand._unitPart.transform.position);
                    hand.FocusLine.SetPosition(1, hand._unitPart.transform.position);
                }
            } else {
                hand.FocusFollow.TargetTransform = null;
                hand.FocusLine.SetPosition(0, hand._unitPart.transform.position);
                hand.FocusLine.SetPosition(1, hand._unitPart.transform.position);
            }
            if(hand.ShoulderAnimator != null) {
                hand.ShoulderAnimator.SetBool("Grab", true);
            }
        }
    }

    /// <summary>
    /// Every Unit hears every grab, so the UnitPart is compared with both hands and ignored
    /// otherwise, as are events while this unit is inactive. A grabbed UsableItem goes into filter
    /// slot 13 for the right hand or 14 for the left on all three CGF objects; any other object
    /// puts the hand on layer 0. Focus following and the focus line stop during the hold.
    /// </summary>
    private void OnUnitGrabHandEvent(UnitPart unitPart, GameObject grab) {
        if(isActiveAndEnabled) {
            UsableItem usableItemCheck = grab.GetComponent<UsableItem>();
            if(rightHand._unitPart == unitPart) {
                rightHand.FocusedUsableItem = grab;
                if(usableItemCheck != null) {
                    cgfForceHorizontal._filterProperties._gameObjectFilter[13]._gameObject = grab;
                    cgfForceVertical._filterProperties._gameObjectFilter[13]._gameObject = grab;
                    cgfTorqueHorizontal._filterProperties._gameObjectFilter[13]._gameObject = grab;
                } else {
                    rightHand._unitPart.gameObject.layer = 0;
                }
                rightHand.FocusFollow.Enable = false;
                rightHand.FocusLine.enabled = false;
                rightHand.HandAnimator.SetBool("Grab", true);
            }
            if(leftHand._unitPart == unitPart) {
                leftHand.FocusedUsableItem = grab;
                if(usableItemCheck != null) {
                    cgfForceHorizontal._filterProperties._gameObjectFilter[14]._gameObject = grab;
                    cgfForceVertical._filterProperties._gameObjectFilter[14]._gameObject = grab;
                    cgfTorqueHorizontal._filterProperties._gameObjectFilter[14]._gameObject = grab;
                } else {
                    leftHand._unitPart.gameObject.layer = 0;
                }
                leftHand.FocusFollow.Enable = false;
                leftHand.FocusLine.enabled = false;
                leftHand.HandAnimator.SetBool("Grab", true);
            }
        }
    }

    /// <summary>
    /// Mirrors the grab handler: empties the same filter slot, turns focus following and the line
    /// back on, and ends the grab animation. FocusedUsableItem is not cleared here;
    /// SyncHandStateLogic clears it once the hand state is None.
    /// </summary>
    private void OnUnitReleaseHandEvent(UnitPart unitPart, GameObject release) {
        if(isActiveAndEnabled) {
            if(rightHand._unitPart == unitPart) {
                cgfForceHorizontal._filterProperties._gameObjectFilter[13]._gameObject = null;
                cgfForceVertical._filterProperties._gameObjectFilter[13]._gameObject = null;
                cgfTorqueHorizontal._filterProperties._gameObjectFilter[13]._gameObject = null;
                rightHand.FocusFollow.Enable = true;
                rightHand.FocusLine.enabled = true;
                rightHand.HandAnimator.SetBool("Grab", false);
            }
            if(leftHand._unitPart == unitPart) {
                cgfForceHorizontal._filterProperties._gameObjectFilter[14]._gameObject = null;
                cgfForceVertical._filterProperties._gameObjectFilter[14]._gameObject = null;
                cgfTorqueHorizontal._filterProperties._gameObjectFilter[14]._gameObject = null;
                leftHand.FocusFollow.Enable = true;
                leftHand.FocusLine.enabled = true;
                leftHand.HandAnimator.SetBool("Grab", false);
            }
        }
    }

    /// <summary>
    /// Snapshot of one rigidbody taken by the constructor during Start: drag, local position,
    /// rotation and scale, layer and tag. The pose values are local, so ResetUnit restores them
    /// relative to each part's parent.
    /// </summary>
    private class BodyPart {
        public Rigidbody part;
        public float startDrag;
        public Vector3 startPosition;
        public Quaternion startRotation;
        public int startLayer;
        public string startTag;
        public Vector3 startLocalScale;
        public BodyPart(Rigidbody part) {
            this.part = part;
            startDrag = part.drag;
            startPosition = part.transform.localPosition;
            startRotation = part.transform.localRotation;
            startLayer = part.transform.gameObject.layer;
            startTag = part.transform.gameObject.tag;
            startLocalScale = part.transform.localScale;
        }
    }
}

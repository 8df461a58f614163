/*
 * Base for items a unit can focus with a hand, grab and use. Every instance receives the static
 * UnitManager hand events and filters them for itself. An active hand within focusDistance focuses
 * an item that still has uses; EnableHandling then records the hand, raises drag, moves the item
 * to that hand's layer and lets an added Follow component pull it toward the unit. A grab from the
 * focusing part switches to EnableGrab, which shows attachments and stops Follow. Release, leaving
 * range, the unit's death or grabbing something else returns to default through DisableGrab or
 * DisableHandling. Meanwhile Update toggles the handling collider between grabbable and
 * unstickable layers by angle.
 */
using System.Collections.Generic;
using HighlightingSystem;
using RalnoVex;
using UnityEngine;
using CircularGravityForce;
 
public class UsableItem : Usable
{
    // Focus
    [Header("Focus Properties")]
    [SerializeField] private float focusDistance = 1.5f;

    /// <summary>
    /// Set by EnableHandling and cleared by DisableHandling and OnDespawned; while it is non-null,
    /// one unit part holds the focus and other hands cannot take it.
    /// </summary>
    [SerializeField, ReadOnly] private UnitPart unitPartFocus;
    /// <summary>
    /// Parts currently grabbing; a part is added only while it is also the focus part.
    /// </summary>
    [SerializeField, ReadOnly] private List<UnitPart> unitPartsGrabbing;

    // Highlight
    [SerializeField] private Highlight highlight = null;

    // Despawn
    [SerializeField] private UsableDespawnSettings usableDespawnSettings = null;

    // Attachments
    [SerializeField] private List<GameObject> activeAttachments;

    // Handling
    [SerializeField] private Handling handling = null;

    // Settings
    public static float DefaultDrag = 1.0f;
    public static float DefaultAngularDrag = 0.05f;

    /// <summary>
    /// Focus drag 20 and angular drag 5 damp the item heavily while Follow pulls it; grab drag 0
    /// and angular drag 1 leave it free once held. DisableHandling and DisableGrab restore the
    /// default pair, and all items share these values.
    /// </summary>
    public static float FocusDrag = 20.0f;
    public static float FocusAngularDrag = 5.0f;

    public static float GrabDrag = 0.0f;
    public static float GrabAngularDrag = 1.0f;

    // Layers
    private int leftHandLayer;

    private int rightHandLayer;

    private int grabLayer;

    private int nonGrabLayer;

    /// <summary>
    /// Hand that last focused the item, kept so OnDespawned can clear that hand's FocusedUsableItem
    /// if it still points here.
    /// </summary>
    private Unit.Hand lastHandUsed = null;

    /// <summary>
    /// Latest align-to-force point for this item's rigidbody; it stays at the world origin until
    /// the first such event.
    /// </summary>
    private Vector3 lastAlignToForceVector = Vector3.zero;

    #region Usable Item Properties

    public float FocusDistance { get { return focusDistance; } set { focusDistance = value; } }

    public UnitPart UnitPartFocus { get { return unitPartFocus; } set { unitPartFocus = value; } }

    public List<UnitPart> UnitPartsGrabbing { get { return unitPartsGrabbing; } set { unitPartsGrabbing = value; } }

    public UsableDespawnSettings _usableDespawnSettings { get { return usableDespawnSettings; } set { usableDespawnSettings = value; } }

    public List<GameObject> ActiveAttachments { get { return activeAttachments; } set { activeAttachments = value; } }

    public Handling _handling { get { return handling; } set { handling = value; } }

    public Highlight _highlight { get { return highlight; } set { highlight = value; } }

    #endregion

    public override void Awake()
    {
        base.Awake();

        // The events are static, so every live item hears every hand; the handlers filter by
        // isActiveAndEnabled and focus, and OnDestroy removes the same handlers.
        UnitManager.OnUnitActiveHand += OnUnitActiveHandEvent;
        UnitManager.OnUnitActiveReleaseHand += OnUnitActiveReleaseHandEvent;
        UnitManager.OnUnitGrabHand += OnUnitGrabHandEvent;
        UnitManager.OnUnitReleaseHand += OnUnitReleaseHandEvent;
        UnitManager.OnUnitUseHand += OnUnitUseHandEvent;
        UnitManager.OnUnitDeath += OnUnitDeathEvent;
        CircularGravityForce.CGF_AlignToForce.OnApplyAlignToForceEvent += CGF_AlignToForce_OnApplyAlignToForceEvent;

        // Attachments stay hidden until a grab shows them.
        foreach (GameObject attach in ActiveAttachments)
        {
            attach.SetActive(false);
        }
    }

    private void CGF_AlignToForce_OnApplyAlignToForceEvent(CGF cgf, Rigidbody rigid, Collider coll, Vector3 transPos)
    {
        if (Rigid != null)
        {
            // Only events for this item's own rigidbody are kept.
            if (Rigid == rigid)
            {
                lastAlignToForceVector = transPos;
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        UnitManager.OnUnitActiveHand -= OnUnitActiveHandEvent;
        UnitManager.OnUnitActiveReleaseHand -= OnUnitActiveReleaseHandEvent;
        UnitManager.OnUnitGrabHand -= OnUnitGrabHandEvent;
        UnitManager.OnUnitReleaseHand -= OnUnitReleaseHandEvent;
        UnitManager.OnUnitUseHand -= OnUnitUseHandEvent;
        UnitManager.OnUnitDeath -= OnUnitDeathEvent;
        CircularGravityForce.CGF_AlignToForce.OnApplyAlignToForceEvent -= CGF_AlignToForce_OnApplyAlignToForceEvent;
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        if (_highlight._highlighter != null)
        {
            // The secondary colour is the default at a quarter of its alpha, so opaque cyan
            // flashes against an alpha of 0.25; the flash restarts on each spawn because focusing
            // replaces it with transparent colours.
            _highlight._highlighter.FlashingOn(_highlight.DefaultColor, new Color(_highlight.DefaultColor.r, _highlight.DefaultColor.g, _highlight.DefaultColor.b, _highlight.DefaultColor.a / 4), _highlight.FlashingFrequency);
        }
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        if (lastHandUsed != null)
        {
            // The hand is cleared only if it still focuses this object, so a hand that has moved
            // on to another item keeps that item.
            if (lastHandUsed.FocusedUsableItem == gameObject)
            {
                lastHandUsed.FocusedUsableItem = null;
            }
            lastHandUsed = null;
        }

        UnitPartFocus = null;
        UnitPartsGrabbing.Clear();

        // Follow exists only when UseHandling was set in Start, so it can be null here and in the
        // handling methods below.
        if (_handling.Follow != null)
            _handling.Follow.Enable = false;
            
        // Called in this order, the two leave the item unfocused, on its start layer, with
        // attachments hidden and default drag.
        DisableHandling();
        DisableGrab();
    }

    public override void Start()
    {
        base.Start();

        // The layers and the Follow component are set only when handling is used; without it the
        // item is focused and grabbed with nothing pulling it.
        if (_handling.UseHandling)
        {
            // Hand layers come from the enum names in Handling; NameToLayer returns -1 for a name
            // that has no layer.
            leftHandLayer = LayerMask.NameToLayer(handling.LeftHandLayer.ToString());

            rightHandLayer = LayerMask.NameToLayer(handling.RightHandLayer.ToString());

            // Update switches the handling collider between these two layers to allow or block
            // grabbing.
            grabLayer = LayerMask.NameToLayer("Default");

            nonGrabLayer = LayerMask.NameToLayer("Unstickable");

            // Follow starts disabled and runs in FixedUpdate on the rigidbody; EnableHandling
            // later gives it a target and turns it on, and its speeds come from the shared statics
            // in Handling.
            _handling.Follow = gameObject.AddComponent<Follow>();

            _handling.Follow.Enable = false;

            _handling.Follow._translateType = Follow.TranslateType.Both;

            _handling.Follow._targetType = Follow.TargetType.Transform;

            _handling.Follow._updateType = Follow.UpdateType.Physics;

            _handling.Follow._updateOn = Follow.UpdateOn.FixedUpdate;

            _handling.Follow.Interpolation = false;

            _handling.Follow.MoveSpeed = Handling.MoveSpeed;

            _handling.Follow.StopDistance = Handling.StopDistance;

            _handling.Follow.RotateSpeed = Handling.RotateSpeed;

            _handling.Follow.VelocityDamping = Handling.VelocityDamping;

            _handling.Follow.AngularVelocityDamping = Handling.AlignmentDamping;

            _handling.Follow.MarginDistance = Handling.MarginDistance;

            _handling.Follow.UseLocalOffset = true;

            _handling.Follow.PositionOffset = Vector3.zero;

            _handling.Follow.VectorAlignment = true;

            _handling.Follow._alignDirection = Follow.AlignDirection.Left;

            _handling.Follow.UsePositionOffsetWithRotate = false;
        }

        // The highlighter is added in Start, and only with UseHighlight, so the OnSpawned flash
        // and the others check for null.
        if (_highlight.UseHighlight)
        {
            _highlight._highlighter = gameObject.AddComponent<Highlighter>();
            _highlight._highlighter.seeThrough = _highlight.SeeThrough;
            _highlight._highlighter.FlashingOn(_highlight.DefaultColor, new Color(_highlight.DefaultColor.r, _highlight.DefaultColor.g, _highlight.DefaultColor.b, _highlight.DefaultColor.a / 4), _highlight.FlashingFrequency);
        }
    }

    public override void Update()
    {
        base.Update();

        // Runs only while the item is focused with a Follow target, that is, between
        // EnableHandling and DisableHandling.
        if (_handling.Follow != null && _handling.Follow.Enable && _handling.Follow.TargetTransform != null)
        {
            bool grab = true;
            // The item's -right axis must point within BodyToGunAngle (20 degrees) of the target;
            // a target 25 degrees off, for example, makes the collider unstickable.
            if (Vector3.Angle(-transform.right, _handling.Follow.TargetTransform.position - transform.position) > UsableItem.Handling.BodyToGunAngle)
            {
                grab = false;
            }

            // On a hand layer, the forward axis, reversed for the right hand, must also lie within
            // GunToCGFAngle (30 degrees) of the last align-to-force point.
            if (gameObject.layer == leftHandLayer)
            {
                if (Vector3.Angle(transform.forward, lastAlignToForceVector - transform.position) > UsableItem.Handling.GunToCGFAngle)
                {
                    grab = false;
                }
            }

            else if (gameObject.layer == rightHandLayer)
            {
                if (Vector3.Angle(-transform.forward, lastAlignToForceVector - transform.position) > UsableItem.Handling.GunToCGFAngle)
                {
                    grab = false;
                }
            }

            if (grab)
            {
                _handling.HandlingCollider.gameObject.layer = grabLayer;
            }

            else
            {
                _handling.HandlingCollider.gameObject.layer = nonGrabLayer;
            }
        }
    }

    public override void OnUnStick(StickyStickStuck.SSS sss)
    {
        base.OnUnStick(sss);

        // A despawn is timed only for an item with no uses left and nothing still stuck to it,
        // checked after the base class handles the unstick.
        if (_usableDespawnSettings.DespawnIfEmpty && UsableTimes == 0 && SSSs.Count == 0)
        {
            SetupLifeTimer(_usableDespawnSettings.DespawnTime);
        }
    }

    private void OnUnitActiveHandEvent(Unit.Hand hand)
    {
        if (isActiveAndEnabled)
        {
            // A hand may focus only an unfocused item that still has uses, only while it holds no
            // item itself, and only within focusDistance (1.5 by default).
            if (UnitPartFocus == null && hand.FocusedUsableItem == null && UsableTimes > 0)
            {
                if (Vector3.Distance(transform.position, hand._unitPart.transform.position) < focusDistance)
                {
                    EnableHandling(hand);
                }
            }

            else if (hand._unitPart == UnitPartFocus)
            {
                // Only the focusing hand reaches here; beyond focusDistance it drops the item, and
                // its FocusedUsableItem is cleared before DisableHandling.
                if (Vector3.Distance(transform.position, hand._unitPart.transform.position) > focusDistance)
                {
                    hand.FocusedUsableItem = null;

                    DisableHandling();
                }
            }
        }
    }

    private void OnUnitActiveReleaseHandEvent(Unit.Hand hand)
    {
        if (isActiveAndEnabled)
            if (UnitPartFocus != null)
                if (hand._unitPart == UnitPartFocus)
                    DisableHandling();
    }

    private void OnUnitGrabHandEvent(UnitPart unitPart, GameObject grab)
    {
        if (isActiveAndEnabled)
        {
            // A grab counts only from the focusing part on this object; if that part grabs
            // something else instead, the focus drops.
            if (gameObject == grab && UnitPartFocus == unitPart)
            {
                // The Contains check keeps one entry per part, so repeated grab events do not
                // re-run EnableGrab.
                if (!UnitPartsGrabbing.Contains(unitPart))
                {
                    UnitPartsGrabbing.Add(unitPart);

                    EnableGrab();
                }
            }

            else if (gameObject != grab && UnitPartFocus == unitPart)
            {
                DisableHandling();
            }
        }
    }

    private void OnUnitReleaseHandEvent(UnitPart unitPart, GameObject release)
    {
        if (isActiveAndEnabled)
        {
            if (gameObject == release)
            {
                // Only a part recorded as grabbing triggers DisableGrab, which also clears the
                // focus.
                if (UnitPartsGrabbing.Contains(unitPart))
                {
                    UnitPartsGrabbing.Remove(unitPart);

                    DisableGrab();
                }
            }
        }
    }

    private void OnUnitUseHandEvent(Unit.Hand hand)
    {
        if (isActiveAndEnabled)
        {
            // Use fires only when this object is the first connected object of the hand's stick.
            if (hand.HandStick.ConnectedObjectDataLists.Count > 0 && hand.HandStick.ConnectedObjectDataLists[0]._gameObject == gameObject)
            {
                Use();
            }
        }
    }

    private void OnUnitDeathEvent(UnitPart unitPart, Vector3 hitPoint, Vector3 hitNormal, float hitVelocity)
    {
        // A death event for any part of the focusing unit drops the focus.
        if (isActiveAndEnabled)
            if (UnitPartFocus != null)
                if (unitPart.unit == UnitPartFocus.unit)
                    DisableHandling();
    }

    /// <summary>
    /// Its only caller has already checked uses and distance. The Follow target is the unit's
    /// centralTransform, falling back to its first rigidbody, and the highlight flashes fully
    /// transparent colours so the item looks unhighlighted while focused.
    /// </summary>
    private void EnableHandling(Unit.Hand hand)
    {
        lastHandUsed = hand;

        UnitPartFocus = hand._unitPart;

        hand.FocusedUsableItem = gameObject;

        if (_handling.Follow != null)
            _handling.Follow.Enable = true;

        Rigid.drag = FocusDrag;

        Rigid.angularDrag = FocusAngularDrag;

        // Body parts other than the two hands leave the layers unchanged.
        switch (hand._unitPart.bodyPart)
        {
            case UnitPart.BodyPart.LeftHand:
                gameObject.layer = leftHandLayer;
                _handling.HandlingCollider.gameObject.layer = leftHandLayer;
                break;
            case UnitPart.BodyPart.RightHand:
                gameObject.layer = rightHandLayer;
                _handling.HandlingCollider.gameObject.layer = rightHandLayer;
                break;
        }

        if (_handling.Follow != null)
        {
            if (UnitPartFocus.unit.centralTransform != null)
            {
                _handling.Follow.TargetTransform = UnitPartFocus.unit.centralTransform;
            }

            else
            {
                _handling.Follow.TargetTransform = UnitPartFocus.unit.unitRigidbodys[0].transform;
            }
        }

        if (_highlight._highlighter != null)
        {
            _highlight._highlighter.FlashingOn(new Color(0.0f, 0.0f, 0.0f, 0.0f), new Color(0.0f, 0.0f, 0.0f, 0.0f), _highlight.FlashingFrequency);
        }
    }

    /// <summary>
    /// Restores StartLayer and default drag and clears the Follow target; the idle flash returns
    /// only while uses remain, so an emptied item stays unhighlighted.
    /// </summary>
    private void DisableHandling()
    {
        UnitPartFocus = null;
        
        if (_handling.Follow != null)
            _handling.Follow.Enable = false;

        gameObject.layer = StartLayer;

        if (_handling.Follow != null)
            _handling.Follow.TargetTransform = null;

        Rigid.drag = DefaultDrag;

        Rigid.angularDrag = DefaultAngularDrag;

        if (_highlight._highlighter != null)
        {
            if (UsableTimes > 0)
            {
                _highlight._highlighter.FlashingOn(_highlight.DefaultColor, new Color(_highlight.DefaultColor.r, _highlight.DefaultColor.g, _highlight.DefaultColor.b, _highlight.DefaultColor.a / 4), _highlight.FlashingFrequency);
            }
        }
    }

    private void EnableGrab()
    {
        foreach (GameObject attach in ActiveAttachments)
        {
            attach.SetActive(true);
        }

        if (_handling.Follow != null)
            _handling.Follow.Enable = false;

        Rigid.drag = GrabDrag;

        Rigid.angularDrag = GrabAngularDrag;

        // Layer 0 is Unity's Default layer.
        if (_handling.DontUseLayerOnGrab)
            gameObject.layer = 0;
    }

    private void DisableGrab()
    {
        // Because DisableHandling runs first, releasing a grab also ends the focus, and a new
        // focus needs a fresh active-hand event within range.
        DisableHandling();

        foreach (GameObject attachment in ActiveAttachments)
        {
            attachment.SetActive(false);
        }

        if (_handling.Follow != null)
            _handling.Follow.Enable = false;

        Rigid.drag = DefaultDrag;

        Rigid.angularDrag = DefaultAngularDrag;
    }

    #region Classes

    [System.Serializable]
    public class UsableDespawnSettings
    {
        /// <summary>
        /// Together with DespawnTime, read by OnUnStick to start a life timer once the item is
        /// empty and unstuck.
        /// </summary>
        [SerializeField] private bool despawnIfEmpty = true;

        [SerializeField] private float despawnTime = 5.0f;

        #region Properties

        public bool DespawnIfEmpty { get { return despawnIfEmpty; } set { despawnIfEmpty = value; } }

        public float DespawnTime { get { return despawnTime; } set { despawnTime = value; } }

        #endregion
    }

    [System.Serializable]
    public class Handling
    {
        [SerializeField] private bool useHandling;

        [SerializeField] private Collider handlingCollider = null;

        [SerializeField] private GameManager.GravityLayers rightHandLayer = GameManager.GravityLayers.NorGravityBackward;

        [SerializeField] private GameManager.GravityLayers leftHandLayer = GameManager.GravityLayers.NorGravityForward;

        [SerializeField] private bool dontUseLayerOnGrab;

        [SerializeField, ReadOnly] private Follow follow = null;

        #region Static Props
        /// <summary>
        /// Angles in degrees used by Update; the remaining statics are copied into each new Follow
        /// in Start.
        /// </summary>
        public static float BodyToGunAngle = 20.0f;

        public static float GunToCGFAngle = 30.0f;

        public static float MoveSpeed = 100.0f;
        public static float StopDistance = 0.8f;
        public static float RotateSpeed = 0.2f;
        public static float VelocityDamping = 1.0f;
        public static float AlignmentDamping = 0.0f;
        public static float MarginDistance = 0.0f;

        #endregion

        #region Handling Properties

        public bool UseHandling { get { return useHandling; } set { useHandling = value; } }

        public Collider HandlingCollider { get { return handlingCollider; } set { handlingCollider = value; } }

        public GameManager.GravityLayers RightHandLayer { get { return rightHandLayer; } set { rightHandLayer = value; } }

        public GameManager.GravityLayers LeftHandLayer { get { return leftHandLayer; } set { leftHandLayer = value; } }

        public bool DontUseLayerOnGrab { get { return dontUseLayerOnGrab; } set { dontUseLayerOnGrab = value; } }

        public Follow Follow { get { return follow; } set { follow = value; } }

        #endregion
    }
    
    [System.Serializable]
    public class Highlight
    {
        [SerializeField] private bool useHighlight = true;

        [SerializeField] private Color defaultColor = Color.cyan;

        [SerializeField] private Color emptyColor = Color.red;

        [SerializeField] private float flashingFrequency = 0.5f;

        [SerializeField] private bool seeThrough = false;

        /// <summary>
        /// Not serialized; filled in Start when UseHighlight is set.
        /// </summary>
        private Highlighter highlighter = null;

        #region Properties
        public bool UseHighlight { get { return useHighlight; } set { useHighlight = value; } }

        public Color DefaultColor { get { return defaultColor; } set { defaultColor = value; } }

        public Color EmptyColor { get { return emptyColor; } set { emptyColor = value; } }

        public float FlashingFrequency { get { return flashingFrequency; } set { flashingFrequency = value; } }

        public bool SeeThrough { get { return seeThrough; } set { seeThrough = value; } }

        public Highlighter _highlighter { get { return highlighter; } set { highlighter = value; } }

        #endregion
    }

    #endregion
}

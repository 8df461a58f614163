/*
 * Turns a Rewired player's input into the unit's movement forces and hand states on every frame.
 * Input is skipped while a free capture camera or a menu is active. On spawn it can create a
 * shield tinted with the player's color. In zombie mode it marks the unit's parts so that hits do
 * not kill them. A grab event for either hand holding a usable item despawns that shield.
 */
using UnityEngine;
using RalnoVex;
using Rewired;

public class Player : Unit
{
    int playerId;
    [Header("Input Button Names")]
    public static string buttonMoveHorizontal = "Move Horizontal";
    public static string buttonMoveVertical = "Move Vertical";
    public static string buttonRotateHorizontal = "Rotate Horizontal";
    public static string buttonRotateVertial = "Rotate Vertical";
    public static string buttonHand1 = "Hand 1";
    public static string buttonHand2 = "Hand 2";
    public static string buttonHand1Use = "Hand 1 Use";
    public static string buttonHand2Use = "Hand 2 Use";
    public static string buttonSelect = "Select";
    public static string buttonBack = "Back";
    public static string buttonStart = "Start";

    /// <summary>
    /// The setter also resolves the Rewired player. Until it is assigned, `rewiredPlayer` stays
    /// null and Update reads no input.
    /// </summary>
    public int PlayerId
    {
        set
        {
            playerId = value;
            rewiredPlayer = ReInput.players.GetPlayer(playerId);
        }
        get
        {
            return playerId;
        }
    }

    Rewired.Player rewiredPlayer;

    [Header("Player Graphics")]
    public Light headLight;

    [Header("Player Shield Properties")]
    public bool usePlayerShield;
    public SpawnablePrefabConfig spawnablePlayerShield;
    PlayerShield playerShield;

    public override void Awake()
    {
        base.Awake();

        // Subscribed in Awake and removed in OnDestroy, matching the object's lifetime.
        UnitManager.OnUnitGrabHand += OnUnitGrabHandEvent;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        UnitManager.OnUnitGrabHand -= OnUnitGrabHandEvent;
    }

    public override void Start()
    {
        base.Start();

        headLight.color = _unitProfile.primaryColor;
    }

    public override void Update()
    {
        base.Update();

        // Camera Capture Properties are turned On;
        if (CaptureCameraManager.Instance != null)
        {
            // Input is ignored only while capture is on and the camera is not locked.
            if ((CaptureCameraManager.Instance.IsEnabled) && (!CaptureCameraManager.Instance.LockCamera))
                return;
        }

        // Is in UI mode;
        if (GameCanvasManager.Instance != null)
        {
            if (GameCanvasManager.Instance.MenuActive)
                return;
        }

        if (!Dead)
        {
            if (rewiredPlayer != null)
            {
                // Each axis scales its configured maximum force or torque. Releasing a stick
                // therefore gives zero force.
                cgfForceHorizontal.ForcePower = rewiredPlayer.GetAxis(buttonMoveHorizontal) * horizontalForce;
                cgfForceVertical.ForcePower = rewiredPlayer.GetAxis(buttonMoveVertical) * verticalForce;
                cgfTorqueHorizontal.ForcePower = rewiredPlayer.GetAxis(buttonRotateHorizontal) * horizontalTorque;

                activeRightHand = rewiredPlayer.GetButton(buttonHand1);
                activeReleaseRightHand = rewiredPlayer.GetButtonUp(buttonHand1);

                activeLeftHand = rewiredPlayer.GetButton(buttonHand2);
                activeReleaseLeftHand = rewiredPlayer.GetButtonUp(buttonHand2);

                // Using a hand also requires that hand's grab button to be held.
                useRightHand = rewiredPlayer.GetButton(buttonHand1Use) && activeRightHand;
                useLeftHand = rewiredPlayer.GetButton(buttonHand2Use) && activeLeftHand;
            }
        }
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        if (usePlayerShield)
        {
            // Setup Shield;
            spawnablePlayerShield.advancedOptions.Color1 = _unitProfile.primaryColor;
            playerShield = spawnablePlayerShield.SpawnFromConfig().GetComponent<PlayerShield>();
            playerShield.follow.TargetTransform = cgfForceHorizontal.transform;
        }

        if (GameManager.Instance != null)
        {
            // In zombie mode, every rigidbody part that has a UnitPart is marked so that hits do
            // not kill it.
            if (GameManager.Instance._gameProfile.zombieMode)
            {
                for (int partIndex = 0; partIndex < unitRigidbodys.Count; partIndex++)
                {
                    UnitPart currentPart = unitRigidbodys[partIndex].GetComponent<UnitPart>();
                    if (currentPart != null)
                        currentPart.WillDieOnHit = false;
                }
            }
        }
    }

    /// <summary>
    /// Dropping held objects and switching off the movement forces and hand sticks leaves a dead
    /// player inert. Toggling back on re-enables them.
    /// </summary>
    public override void ToggleDeath(bool toggle)
    {
        base.ToggleDeath(toggle);

        leftHand.CleanUp();
        rightHand.CleanUp();

        cgfForceHorizontal.Enable = !toggle;
        cgfForceVertical.Enable = !toggle;
        cgfTorqueHorizontal.Enable = !toggle;

        if (leftHand._unitPart != null)
            leftHand.HandStick.Enable = !toggle;

        if (rightHand._unitPart != null)
            rightHand.HandStick.Enable = !toggle;
    }

    public override bool CheckIfCollisionIsUnit(Collision collision)
    {
        // The base result is discarded. This override reports true only when the colliding object
        // is held by either hand's stick.
        base.CheckIfCollisionIsUnit(collision);

        bool foundObject = false;
        if (leftHand.HandStick != null)
        {
            foreach (var item in leftHand.HandStick.ConnectedObjectDataLists)
            {
                if (item._gameObject == collision.gameObject)
                {
                    foundObject = true;
                }
            }
        }

        if (rightHand.HandStick != null)
        {
            foreach (var item in rightHand.HandStick.ConnectedObjectDataLists)
            {
                if (item._gameObject == collision.gameObject)
                {
                    foundObject = true;
                }
            }
        }

        return foundObject;
    }

    /// <summary>
    /// Checks `isActiveAndEnabled` first because the static event also reaches inactive players.
    /// Grabbing a UsableItem with either hand despawns the shield last spawned from the config.
    /// </summary>
    void OnUnitGrabHandEvent(UnitPart unitPart, GameObject grab)
    {
        if (isActiveAndEnabled)
        {
            UsableItem usableItem = grab.GetComponent<UsableItem>();
            if ((rightHand._unitPart == unitPart) && (usableItem != null))
            {
                if (spawnablePlayerShield.LastSpawned != null)
                    spawnablePlayerShield.LastSpawned.GetComponent<SpawnablePrefab>().DespawnThis();
            }

            if ((leftHand._unitPart == unitPart) && (usableItem != null))
            {
                if (spawnablePlayerShield.LastSpawned != null)
                    spawnablePlayerShield.LastSpawned.GetComponent<SpawnablePrefab>().DespawnThis();
            }
        }
    }
}

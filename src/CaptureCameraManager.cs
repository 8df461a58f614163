/*
 * Runs a free-flying capture camera. While enabled it takes over the view by raising a Cinemachine
 * virtual camera's priority, freezes game time, and moves and rotates its own transform from
 * Rewired input using unscaled time. Hotkeys switch it on and off, lock its movement, or make the
 * virtual camera look at whatever customRaycast is touching instead of the focus transform.
 * EnableNoClip and DisableNoClip set priority, time scale, a CharacterMotor component and the
 * Rigidbody's kinematic flag, then write IsEnabled. That setter copies the main camera pose and
 * turns the highlighting renderer off while free look is on.
 */
using Cinemachine;
using HighlightingSystem;
using Rewired;
using RalnoVex;
using UnityEngine;

public class CaptureCameraManager : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this unconditionally, so with several instances the last one to wake is the
    /// one returned.
    /// </summary>
    protected static CaptureCameraManager instance;
    public static CaptureCameraManager Instance => instance;

    [HeaderAttribute("Rewired ID")]
    public int playerId = 0;

    [Tooltip("Default speed in m/s")]
    public float speed = 10.0f;
    [Tooltip("The speed at which your camera rotates when moving the mouse")]
    public float lookSensitivity = 3.0f;
    [Tooltip("The speed at which your cameras FOV changes")]
    public float fovSensitivity = 5.0f;
    [Tooltip("The speed at which your cameras Focus changes")]
    public float focusSensitivity = 5.0f;
    [Tooltip("The hotkey used to enable or disable the freelook camera script")]
    public KeyCode enableKey = KeyCode.F9;

    [SerializeField]
    [ReadOnly]
    [Tooltip("Whether the freelook is initially enabled")]
    private bool isEnabled = true;
    public bool IsEnabled
    {
        get { return isEnabled; }
        set
        {
            isEnabled = value;

            // On enable the rig starts from the current main camera pose, so control passes over
            // at the spot the player was viewing.
            if(IsEnabled)
            {
                transform.position = Camera.main.transform.position;
                transform.rotation = Camera.main.transform.rotation;
                virtualCamera.LookAt = focus;
                LockCamera = false;
                IsTargetFollow = false;
            }

            if (Camera.main != null)
            {
                HighlightingRenderer hRend = Camera.main.GetComponent<HighlightingRenderer>();
                if (hRend != null)
                {
                    // Highlighting is shown only during normal play and hidden while free look is
                    // on.
                    hRend.enabled = !isEnabled;
                }
            }
        }
    }

    [SerializeField]
    [ReadOnly]
    private bool lockCamera = false;
    public bool LockCamera
    {
        get { return lockCamera; }
        set
        {
            lockCamera = value;
        }
    }

    [SerializeField]
    [ReadOnly]
    private bool isTargetFollow = false;

    public bool IsTargetFollow
    {
        get { return isTargetFollow; }
        set
        {
            isTargetFollow = value;

            // If the raycast is touching nothing, turning follow on leaves LookAt as it was.
            if (isTargetFollow)
            {
                if (customRaycast.Touching != null)
                {
                    virtualCamera.LookAt = customRaycast.Touching;
                }
            }
            else
            {
                virtualCamera.LookAt = focus;
            }
        }
    }

    [Tooltip("")]
    public KeyCode lockCameraKey = KeyCode.F10;

    [Tooltip("")]
    public KeyCode targetFollowKey = KeyCode.F11;

    [Tooltip("Whether to lock the cursor while using the freelook camera")]
    public bool lockCursor = true;

    public CinemachineVirtualCamera virtualCamera;

    public CustomRaycast customRaycast;

    public Transform focus;

    public GameObject focusObject;

    private Rewired.Player rewiredPlayer;
    private Quaternion originalRotation;
    /// <summary>
    /// Accumulated yaw and pitch in degrees, rebuilt onto originalRotation each frame; pitch is
    /// held within -89 to 89.
    /// </summary>
    private float rotationX = 0;
    private float rotationY = 0;
    // Cached transform
    private Transform myTransform;

    public void Awake()
    {
        instance = this;
        // Priority 0 keeps the virtual camera out of use until EnableNoClip raises it to 1000.
        virtualCamera.Priority = 0;
    }

    public void Start()
    {
        rewiredPlayer = ReInput.players.GetPlayer(playerId);
        myTransform = transform;
        // Each frame's rotation is built on top of this starting rotation, so zero input keeps the
        // authored orientation.
        originalRotation = myTransform.localRotation;
        if (IsEnabled)
        {
            EnableNoClip();
        }
    }

    public void OnEnable()
    {
        if (IsEnabled)
        {
            EnableNoClip();
        }
    }

    /// <summary>
    /// Turning the component off while free look is on restores time scale, motor and rigidbody.
    /// </summary>
    public void OnDisable()
    {
        if (IsEnabled)
        {
            DisableNoClip();
        }
    }

    public void Update()
    {
        // Hotkey control
        if (Input.GetKeyUp(enableKey))
        {
            if (IsEnabled)
            {
                DisableNoClip();
            }
            else
            {
                EnableNoClip();
            }
        }

        if(Input.GetKeyUp(lockCameraKey))
        {
            LockCamera = !LockCamera;
        }

        if (Input.GetKeyUp(targetFollowKey))
        {
            IsTargetFollow = !IsTargetFollow;
        }

        // While free look is on, the cursor is relocked every frame, so anything else that unlocks
        // it is overridden.
        if (lockCursor && IsEnabled)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        float speed = this.speed;

        if (IsEnabled)
        {
            // Number keys 1 to 5 set time scale to 0, 0.05, 0.25, 0.5 and 1. Only one is taken per
            // frame, checked in that order.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (GameManager.Instance != null)
                {
                    GameManager.Instance.SetTimeScale(0);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (GameManager.Instance != null)
                {
                    GameManager.Instance.SetTimeScale(0.05f);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (GameManager.Instance != null)
                {
                    GameManager.Instance.SetTimeScale(0.25f);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                if (GameManager.Instance != null)
                {
                    GameManager.Instance.SetTimeScale(0.5f);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                if (GameManager.Instance != null)
                {
                    GameManager.Instance.SetTimeScale(1);
                }
            }
        }

        // Hides the focus marker whenever the rig cannot move; when it can, the later SetActive
        // shows the marker only while a focus button is held.
        focusObject.SetActive(IsEnabled && !LockCamera);
        if (!IsEnabled || LockCamera) { return; }

        // Get the mouse delta. This is not in the range -1...1
        rotationX += rewiredPlayer.GetAxisRaw(Player.buttonRotateHorizontal) * lookSensitivity;
        rotationY += rewiredPlayer.GetAxisRaw(Player.buttonRotateVertial) * lookSensitivity;
        // Keeping pitch just short of 90 stops the view from flipping over the vertical.
        rotationY = Mathf.Clamp(rotationY, -89, 89);

        Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
        // Turning about -right makes a growing rotationY tilt the view upward.
        Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, -Vector3.right);

        // Yaw and pitch are built fresh from the totals each frame and no roll term is ever added,
        // so the horizon stays level.
        myTransform.rotation = originalRotation * xQuaternion * yQuaternion;

        float FOV = virtualCamera.m_Lens.FieldOfView;
        if (rewiredPlayer.GetButton(Player.buttonHand1))
        {
            // Unscaled time keeps zoom, focus and flight working when time scale is 0; at 5 per
            // second and a 0.02 s frame that is 0.1 degrees per frame.
            FOV += fovSensitivity * Time.unscaledDeltaTime;
        }
        if (rewiredPlayer.GetButton(Player.buttonHand2))
        {
            FOV -= fovSensitivity * Time.unscaledDeltaTime;
        }
        // Field of view is held between 1 and 160 degrees; at 160, holding hand1 leaves it at 160.
        virtualCamera.m_Lens.FieldOfView = Mathf.Clamp(FOV, 1.0f, 160.0f);

        // The focus distance is read back from the current camera-to-focus gap, so each frame's
        // adjustment builds on the last one.
        float focusPos = Vector3.Distance(virtualCamera.transform.position, focus.transform.position);
        if (rewiredPlayer.GetButton(Player.buttonHand1Use))
        {
            focusPos += focusSensitivity * Time.unscaledDeltaTime;
        }
        if (rewiredPlayer.GetButton(Player.buttonHand2Use))
        {
            focusPos -= focusSensitivity * Time.unscaledDeltaTime;
        }
        focusObject.SetActive(rewiredPlayer.GetButton(Player.buttonHand1Use) || rewiredPlayer.GetButton(Player.buttonHand2Use));
        // Clamped to 0 to 100 and written as the focus's local z, so 100.05 becomes 100.
        focusPos = Mathf.Clamp(focusPos, 0.0f, 100.0f);
        focus.transform.localPosition = new Vector3(0, 0, focusPos); 
        
        // Speed becomes distance per frame, for example 10 m/s times a 0.02 s frame gives 0.2 m.
        speed *= Time.unscaledDeltaTime;

        // Axis value times per-frame distance: full tilt of 1 at 0.2 m moves 0.2 m along the rig's
        // forward.
        float translationZ = rewiredPlayer.GetAxisRaw(Player.buttonMoveVertical) * speed;
        float translationX = rewiredPlayer.GetAxisRaw(Player.buttonMoveHorizontal) * speed;
        float translationUp = 0.0f;

        // Select and Back move up and down along the rig's own up axis; holding both cancels out.
        if (rewiredPlayer.GetButton(Player.buttonSelect))
        {
            translationUp = speed;
        }
        else
        {
            translationUp = 0.0f;
        }

        float translationDown = 0.0f;

        if (rewiredPlayer.GetButton(Player.buttonBack))
        {
            translationDown = speed;
        }
        else
        {
            translationDown = 0.0f;
        }

        var forward = myTransform.forward;
        var right = myTransform.right;
        var up = myTransform.up;
        var down = -myTransform.up;
        myTransform.position += forward * translationZ + right * translationX + up * translationUp + down * translationDown;

    }

    /// <summary>
    /// Kinematic flag seen before EnableNoClip forced it on, written back by DisableNoClip.
    /// </summary>
    private bool wasUsingKinematic;

    private void EnableNoClip()
    {
        // OnEnable and Start both enable free look when it starts on; the second call finds it on
        // and keeps the kinematic flag the first one recorded.
        if (virtualCamera.Priority == 1000) { return; }

        virtualCamera.Priority = 1000;

        if (GameManager.Instance != null)
        {
            GameManager.Instance.SetTimeScale(0);
        }

        // Looked up by type name string, so any component named CharacterMotor matches without
        // referencing that type directly. The motor is switched off and the body made kinematic
        // while the rig moves freely.
        MonoBehaviour characterMotor = gameObject.GetComponent("CharacterMotor") as MonoBehaviour;
        if (characterMotor != null)
        {
            characterMotor.enabled = false;
        }
        Rigidbody gameRigidbody = gameObject.GetComponent<Rigidbody>();
        if (gameRigidbody != null)
        {
            wasUsingKinematic = gameRigidbody.isKinematic;
            if (!gameRigidbody.isKinematic)
            {
                gameRigidbody.isKinematic = true;
            }
        }
        // Writing IsEnabled last runs its setter, which copies the main camera pose and clears
        // lock and target follow.
        IsEnabled = true;
    }

    private void DisableNoClip()
    {
        // Priority 0 lets any higher-priority virtual camera take the view again.
        virtualCamera.Priority = 0;

        if (GameManager.Instance != null)
        {
            GameManager.Instance.SetTimeScale(1);
        }

        MonoBehaviour characterMotor = gameObject.GetComponent("CharacterMotor") as MonoBehaviour;
        if (characterMotor != null)
        {
            characterMotor.enabled = true;
        }
        Rigidbody gameRigidbody = gameObject.GetComponent<Rigidbody>();
        if (gameRigidbody != null)
        {
            if (!gameRigidbody.isKinematic) { return; }
            gameRigidbody.isKinematic = wasUsingKinematic;
        }
        IsEnabled = false;
    }
}

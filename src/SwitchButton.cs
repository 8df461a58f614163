/*
 * Runs a button with Idle, Off and On states; the state setter repaints the mesh and light through
 * SyncState, then raises the static OnStateChangeEvent. A Toggle button fires OnEvent once on
 * entering On and starts its Timer with ResetTimer. It then ignores SetOn and SetOff until
 * ResetButton or HardReset clears the latch. A Hold button fires OnEvent or OffEvent every frame
 * while On or Off. Idle blocks SetOn, SetOff and ResetButton, so only SetIdle, HardReset or the
 * property setter change it.
 */
using UnityEngine;
using RalnoVex;
using UnityEngine.Events;

public class SwitchButton : MonoBehaviour
{

    public delegate void StateChangeEvent(SwitchButton switchButton);
    public static event StateChangeEvent OnStateChangeEvent;

    public enum ButtonState { Idle, Off, On }
    public enum ButtonType { Toggle, Hold }

    [SerializeField][Header("Button Properties")]
    private ButtonType buttonType;

    [SerializeField]
    private UnityEvent onEvent;

    [SerializeField]
    private UnityEvent offEvent;

    [SerializeField]
    private UnityEvent resetEvent;

    [SerializeField][Header("Required Properties")]
    public MeshRenderer buttonMesh;
    public Light buttonLight;

    [SerializeField][Header("Switch Button Properties")]
    public ButtonState startState;
    public Material idleMaterial;
    public Material onMaterial;
    public Material offMaterial;
    [SerializeField]
    private float resetTimer = Mathf.Infinity;

    [SerializeField][ReadOnly]
    private ButtonState buttonState;

    public Color onLightColor = Color.white;
    public Color offLightColor = Color.white;

    private Timer timer;

    /// <summary>
    /// Latch set when a Toggle button turns On; while it is set, Update does nothing and SetOn and
    /// SetOff are ignored.
    /// </summary>
    private bool toggleFlag;

    public ButtonType _buttonType
    {
        get { return buttonType; }
        set { buttonType = value; }
    }
    public UnityEvent OnEvent
    {
        get { return onEvent; }
        set { onEvent = value; }
    }
    public UnityEvent OffEvent
    {
        get { return offEvent; }
        set { offEvent = value; }
    }
    public UnityEvent ResetEvent
    {
        get { return resetEvent; }
        set { resetEvent = value; }
    }
    public float ResetTimer
    {
        get { return resetTimer; }
        set { resetTimer = value; }
    }

    public ButtonState _buttonState
    {
        get
        {
            return buttonState;
        }
        set
        {
            buttonState = value;
            // Visuals and any Toggle OnEvent run before listeners of OnStateChangeEvent hear about
            // the change.
            SyncState();

            if (OnStateChangeEvent != null)
            {
                OnStateChangeEvent(this);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        GizmoHelper.DrawUnityEventGizmo(OnEvent, transform, Color.green);
        GizmoHelper.DrawUnityEventGizmo(OffEvent, transform, Color.red);
        GizmoHelper.DrawUnityEventGizmo(ResetEvent, transform, Color.yellow);
    }

    private void Awake()
    {
        timer = GetComponent<Timer>();
        // Goes through the setter, so the start visuals are applied and OnStateChangeEvent is
        // raised during Awake.
        _buttonState = startState;
    }

    private void Update()
    {
        if (toggleFlag)
        {
            return;
        }

        switch (_buttonType)
        {
            case ButtonType.Toggle:
                break;
            // Example: a Hold button left On for 60 frames invokes OnEvent 60 times.
            case ButtonType.Hold:
                switch (_buttonState)
                {
                    case ButtonState.Idle:
                        break;
                    case ButtonState.On:
                        OnEvent.Invoke();
                        break;
                    case ButtonState.Off:
                        OffEvent.Invoke();
                        break;
                }
                break;
            default:
                break;
        }
    }

    private void SyncState()
    {
        switch (_buttonState)
        {
            case ButtonState.Idle:
                buttonMesh.material = idleMaterial;
                buttonLight.enabled = false;
                break;
            case ButtonState.On:
                buttonMesh.material = onMaterial;
                buttonLight.color = onLightColor;
                buttonLight.enabled = true;

                // Only Toggle buttons act here; a Hold button relies on Update to fire its events.
                switch (_buttonType)
                {
                    case ButtonType.Toggle:
                        OnEvent.Invoke();

                        timer.Time = ResetTimer;
                        timer.StartTimer();
                        toggleFlag = true;
                        break;
                }
                break;
            case ButtonState.Off:
                buttonLight.enabled = true;
                // While the latch is set, the Off look is withheld and the On material and color
                // stay in place.
                if (!toggleFlag)
                {
                    buttonMesh.material = offMaterial;
                    buttonLight.color = offLightColor;
                }
                break;
        }
    }

    public void SetIdle()
    {
        _buttonState = ButtonState.Idle;
    }

    public void SetOn()
    {
        if (_buttonState == ButtonState.Idle)
        {
            return;
        }
        if (toggleFlag)
        {
            return;
        }
        _buttonState = ButtonState.On;
    }

    public void SetOff()
    {
        if (_buttonState == ButtonState.Idle)
        {
            return;
        }

        if (toggleFlag)
        {
            return;
        }
        _buttonState = ButtonState.Off;
    }

    public void ResetButton()
    {
        if (_buttonState == ButtonState.Idle)
        {
            return;
        }
        ResetEvent.Invoke();
        // The latch is cleared before the state changes so that SyncState applies the Off material
        // and color.
        toggleFlag = false;
        _buttonState = ButtonState.Off;
    }

    public void HardReset()
    {
        // Unlike ResetButton, this also works from Idle, moving the button to Off.
        ResetEvent.Invoke();
        toggleFlag = false;
        _buttonState = ButtonState.Off;
    }
}

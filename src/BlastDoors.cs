/*
 * Drives a blast door from a single open flag: writing Enable pushes the state to the door, a
 * force object, the emergency lights, the audio listener state and the level gravity in one pass.
 * The door opens only after every switch button reads On. CheckDoorSwitches then sets the switches
 * idle, opens the door and starts the open timer. OpenDoor and CloseDoor also spawn the door sound
 * each time, and SetSwitchStateReset puts every switch back to On and resets it.
 */
using RalnoVex;
using UnityEngine;
using UnityEngine.Audio;

public class BlastDoors : MonoBehaviour
{
    [SerializeField]
    [ReadOnly]
    private bool enable = false;
    public bool Enable
    {
        get { return enable;}
        // Every write reruns SyncDoor, even when the value is unchanged, so setting Enable is how
        // the linked objects are kept in step.
        set
        {
            enable = value;
            SyncDoor();
        }
    }

    [SerializeField]
    private Door door;
    public Door _door
    {
        get { return door; }
        set { door = value; }
    }

    [SerializeField]
    private Timer openTimer;
    public Timer OpenTimer
    {
        get { return openTimer; }
        set { openTimer = value; }
    }

    [SerializeField]
    private GameObject forces;
    public GameObject Forces
    {
        get { return forces; }
        set { forces = value; }
    }

    [SerializeField]
    private SpawnableSoundConfig doorSound;
    public SpawnableSoundConfig DoorSound
    {
        get { return doorSound; }
        set { doorSound = value; }
    }

    [SerializeField]
    private EmergencyLight[] emergencyLight;
    public EmergencyLight[] EmergencyLight
    {
        get { return emergencyLight; }
        set { emergencyLight = value; }
    }

    [SerializeField]
    private SwitchButton[] switchButtons;
    public SwitchButton[] SwitchButtons
    {
        get { return switchButtons; }
        set { switchButtons = value; }
    }

    /// <summary>
    /// With an empty switch array the loop never runs, isPower stays true, and the first call opens
    /// the door.
    /// </summary>
    public void CheckDoorSwitches()
    {
        bool isPower = true;

        for(int i = 0; i < SwitchButtons.Length; i++)
        {
            if(SwitchButtons[i]._buttonState != SwitchButton.ButtonState.On)
            {
                isPower = false;
                break;
            }
        }

        if(isPower)
        {
            SetSwitchStateIdle();
            OpenDoor();
            OpenTimer.StartTimer();
        }
    }

    public void SetSwitchStateIdle()
    {
        for (int i = 0; i < SwitchButtons.Length; i++)
        {
            SwitchButtons[i].SetIdle();
        }
    }

    public void SetSwitchStateReset()
    {
        for (int i = 0; i < SwitchButtons.Length; i++)
        {
            SwitchButtons[i]._buttonState = SwitchButton.ButtonState.On;
            SwitchButtons[i].ResetButton();
        }
    }

    public void OpenDoor()
    {
        Enable = true;
        DoorSound.SimplySpawn();
    }

    public void CloseDoor()
    {
        Enable = false;
        DoorSound.SimplySpawn();
    }

    private void SyncDoor()
    {
        door.Enable = Enable;
        
        Forces.SetActive(Enable);
        
        foreach (EmergencyLight light in EmergencyLight) 
        {
            light.enable = Enable;
        }

        // While open, the listener is put in its outer space state; closing returns it to default.
        if (Enable)
        {
            Listener.Instance._state = Listener.State.OuterSpace;
        }
        else
        {
            Listener.Instance._state = Listener.State.Default;
        }

        // EnableCGFs receives the inverse of the flag, so it gets false while the door is open and
        // true once it closes.
        LevelGravityManager.Instance.EnableCGFs(!Enable);
    }
}

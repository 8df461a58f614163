/*
 * Drives a UI window with two PlayableDirector timelines, one played on activation and one on
 * deactivation, and fires a UnityEvent once when each reaches its end. Every assignment to _state
 * stops the other timeline, restarts its own, clears its finished flag and raises the static
 * OnStateChangeEvent, even when the state is unchanged. OnEnable replays the current state and
 * Start then applies activeOnStart, so on first enable the Active timeline starts and listeners
 * hear Active before the configured state arrives.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

public class UIWindow : MonoBehaviour
{
    [Header("Required Resources")]
    public PlayableDirector activePlayableDirector;
    public PlayableDirector deactivePlayableDirector;

    [Header("Properties")]
    public bool activeOnStart;

    [Header("Unity Events")]
    public UnityEvent finishedActiveUnityEvent;
    public UnityEvent finishedDeactiveUnityEvent;

    [Header("UI")]
    public Button backButton;

	public enum State { Active, Deactive };
    /// <summary>
    /// Defaults to Active, the first enum member, which is what OnEnable replays the first time.
    /// </summary>
    private State state;
    public State _state
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            SyncState();
        }
    }

    private bool isFinishedActive;
    private bool isFinishedDeactive;

    void SyncState()
    {
        switch (_state)
        {
            case State.Active:
                deactivePlayableDirector.Stop();
                activePlayableDirector.Play();
                isFinishedActive = false;
                break;
            case State.Deactive:
                activePlayableDirector.Stop();
                deactivePlayableDirector.Play();
                isFinishedDeactive = false;
                break;
        }

        if (OnStateChangeEvent != null)
        {
            OnStateChangeEvent(this);
        }
    }

    public void SetUIWindowActive(bool isActive)
    {
        if (isActive)
        {
            _state = State.Active;
        }
        else
        {
            _state = State.Deactive;
        }
    }

    private void OnEnable()
    {
        SyncState();
    }

    private void Start()
    {
        SetUIWindowActive(activeOnStart);
    }

    private void Update()
    {
        if (!isFinishedActive)
        {
            // Fires once time equals the asset's duration; the flag then holds it off until the
            // next SyncState clears it.
            if (activePlayableDirector.time == activePlayableDirector.playableAsset.duration)
            {
                finishedActiveUnityEvent.Invoke();
                isFinishedActive = true;
            }
        }

        if (!isFinishedDeactive)
        {
            if (deactivePlayableDirector.time == deactivePlayableDirector.playableAsset.duration)
            {
                finishedDeactiveUnityEvent.Invoke();
                isFinishedDeactive = true;
            }
        }
    }

    public delegate void StateChangeEvent(UIWindow uiWindow);
    /// <summary>
    /// Static, so it is shared by every window; handlers receive the window and must check it
    /// themselves.
    /// </summary>
    public static event StateChangeEvent OnStateChangeEvent;
}

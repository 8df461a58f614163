/*
 * Switches the audio listener between a reverb setting and a low-pass setting chosen by a
 * two-value State, and exposes the last-woken instance statically. RequireComponent guarantees the
 * three audio components exist. Start fetches them and applies the serialized state, and later
 * assignments to _state reapply it immediately.
 */
using RalnoVex;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(AudioListener), typeof(AudioReverbFilter), typeof(AudioLowPassFilter))]
public class Listener : MonoBehaviour
{
    #region VARIABLES
    protected static Listener instance;
    [SerializeField]
    private State state;
    private AudioListener audioListener;
    private AudioReverbFilter audioReverbFilter;
    private AudioLowPassFilter audioLowPassFilter;
    #endregion

    #region METHODS
    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        audioListener = GetComponent<AudioListener>();
        audioReverbFilter = GetComponent<AudioReverbFilter>();
        audioLowPassFilter = GetComponent<AudioLowPassFilter>();
        SetupState();
    }
    private void SetupState()
    {
        // Default turns reverb on and low-pass off; OuterSpace does the reverse. The filter fields
        // are filled in Start, so _state should not be assigned before Start has run.
        switch (_state)
        {
            case State.Default:
                audioReverbFilter.enabled = true;
                audioLowPassFilter.enabled = false;
                break;
            case State.OuterSpace:
                audioReverbFilter.enabled = false;
                audioLowPassFilter.enabled = true;
                break;
        }
    }
    #endregion

    #region GET SET
    public static Listener Instance
    {
        get { return instance; }
    }
    public State _state
    {
        get { return state; }
        set
        {
            state = value;
            SetupState();
        }
    }
    #endregion

    #region ENUMS
    public enum State
    {
        Default,
        OuterSpace,
    }
    #endregion
}

using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    /// <summary>
    /// Counts countdown up by the frame time while Running and fires
    /// OnTimer when it reaches Time. With Repeat the count wraps and keeps running; otherwise it
    /// rewinds to 0 and the timer turns Off. Every StartTimer counts the full Time from 0.
    /// Setting _state to On starts it on its next Update as StartTimer would. A Time of 0 or less
    /// never fires, so a pooled object with no life time set is not despawned.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        public enum State
        {
            Off,
            On,
            Running
        }

        #region Fields
        [SerializeField]
        private float time;
        [SerializeField]
        private bool repeat;
        [SerializeField]
        private State state = State.Off;
        [SerializeField]
        private UnityEvent onTimer = new UnityEvent();
        /// <summary>
        /// Seconds counted so far; PlayerSpawn shows Time - countdown as the seconds left.
        /// </summary>
        [ReadOnly]
        public float countdown;
        #endregion

        #region Properties
        public float Time { get { return time; } set { time = value; } }
        public bool Repeat { get { return repeat; } set { repeat = value; } }
        public State _state { get { return state; } set { state = value; } }
        public UnityEvent OnTimer { get { return onTimer; } set { onTimer = value; } }
        #endregion

        #region Methods
        /// <summary>
        /// Starts a full count from 0.
        /// </summary>
        public void StartTimer()
        {
            Reset();
            _state = State.Running;
        }

        /// <summary>
        /// Stops: the countdown is kept until the next StartTimer or Reset, so nothing resumes it.
        /// </summary>
        public void StopTimer()
        {
            _state = State.Off;
        }

        public void Reset()
        {
            countdown = 0f;
        }

        private void Update()
        {
            if (_state == State.On)
                StartTimer();

            if (_state != State.Running || Time <= 0f)
                return;

            countdown += UnityEngine.Time.deltaTime;
            if (countdown < Time)
                return;

            // The state is settled before the event, so a listener may restart or stop the timer.
            if (Repeat)
            {
                countdown -= Time;
            }
            else
            {
                Reset();
                StopTimer();
            }
            OnTimer.Invoke();
        }
        #endregion
    }
}

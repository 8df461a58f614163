using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    /// <summary>
    /// Script auxiliar que executa quando a classe e habilitada.
    /// </summary>
    public class OnEnableEventTrigger : MonoBehaviour
    {
        [SerializeField, Tooltip("...")]
        UnityEvent onEnableEvent;
        public UnityEvent OnEnableEvent { get => onEnableEvent; set => onEnableEvent = value; }

        /// <summary>
        /// This fires on every enable, not only the first.
        /// </summary>
        void OnEnable ()
        {
            OnEnableEvent.Invoke();
        }
    }
}

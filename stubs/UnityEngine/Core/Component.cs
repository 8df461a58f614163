// Stand-in for the Unity engine (UnityEngine.Component, Behaviour): the link to the GameObject and the engine hooks.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;     // Awake has run
        internal bool m_Running;    // OnEnable has run and OnDisable not since
        internal bool m_Started;    // Start has run

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.tag == tag;

        #region Engine hooks
        /// Once per frame after all LateUpdates, while active (and enabled).
        internal virtual void EngineUpdate() { }
        /// Once per physics step, after all FixedUpdate messages.
        internal virtual void EngineFixedUpdate() { }
        /// When it becomes active and enabled.
        internal virtual void EngineEnable() { }
        /// When it stops being active and enabled.
        internal virtual void EngineDisable() { }
        /// Whether it counts as enabled (Behaviour.enabled; always for other components).
        internal virtual bool EnabledSelf => true;
        #endregion

        #region GetComponent family
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        #endregion

        #region Messages
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, parameter, options);
        #endregion
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineHost.Refresh(this);
            }
        }

        public bool isActiveAndEnabled => m_Running;

        internal override bool EnabledSelf => m_Enabled;
    }
}

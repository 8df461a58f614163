// Stand-in for the Unity engine: the things a coroutine may yield; EngineHost.Frame resumes them.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// A running coroutine: its owner, the enumerator stack position and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal object m_Wait;          // the yielded value
        internal int m_WaitFrame;        // frame the value was yielded in
        internal float m_WaitUntil;      // WaitForSeconds end
        internal Coroutine m_Parent;     // a coroutine waiting for this one
        internal bool m_Done;

        internal Coroutine() { }
    }
}

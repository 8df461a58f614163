// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): coroutines and Invoke; messages are called by EngineHost.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) EngineHost.StopCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in EngineHost.s_Coroutines.ToArray())
                if (co.m_Owner == this && co.m_Routine == routine) EngineHost.StopCoroutine(co);
        }

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);
        #endregion

        #region Invoke
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.s_Invokes.RemoveAll(i => i.Owner == this);
        public void CancelInvoke(string methodName) => EngineHost.s_Invokes.RemoveAll(i => i.Owner == this && i.Method == methodName);
        public bool IsInvoking() => EngineHost.s_Invokes.Exists(i => i.Owner == this);
        public bool IsInvoking(string methodName) => EngineHost.s_Invokes.Exists(i => i.Owner == this && i.Method == methodName);
        #endregion
    }
}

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
        #endregion

        #region Invoke
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
        #endregion
    }
}

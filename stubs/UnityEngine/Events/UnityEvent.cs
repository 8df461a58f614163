// Stand-in for the Unity engine (UnityEngine.Events): persistent listeners (a scene's wiring, copied by Instantiate) called by reflection, then runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// One persistent listener: a method named on a target, with an optional fixed argument.
    /// </summary>
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>
        /// Host side: adds a listener the way a scene or prefab holds one.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public int GetPersistentEventCount()
        {
            return persistentCalls.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return persistentCalls[index].target;
        }

        /// <summary>
        /// Calls each persistent listener whose target still lives: with its own argument if it has one,
        /// else with the event's argument if the method takes one, else with none.
        /// </summary>
        protected void InvokePersistent(object eventArgument, bool hasEventArgument)
        {
            for (int i = 0; i < persistentCalls.Count; i++)
            {
                PersistentCall call = persistentCalls[i];
                if (call.target == null)
                    continue;

                object argument = call.argument ?? eventArgument;
                MethodInfo method = null;
                if (call.argument != null || hasEventArgument)
                    method = FindMethod(call.target.GetType(), call.methodName, argument, 1);
                if (method == null)
                    method = FindMethod(call.target.GetType(), call.methodName, null, 0);
                if (method == null)
                    throw new MissingMethodException(call.target.GetType().Name, call.methodName);

                object[] arguments = method.GetParameters().Length == 1 ? new[] { argument } : null;
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        private static MethodInfo FindMethod(Type type, string name, object argument, int parameterCount)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != name)
                        continue;
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length != parameterCount)
                        continue;
                    if (parameterCount == 0)
                        return method;
                    Type parameterType = parameters[0].ParameterType;
                    if (argument == null ? !parameterType.IsValueType : parameterType.IsInstanceOfType(argument))
                        return method;
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void RemoveListener(UnityAction call)
        {
            calls -= call;
        }

        public void Invoke()
        {
            InvokePersistent(null, false);
            calls?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
        }
    }
}

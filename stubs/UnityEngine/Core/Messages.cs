// Stand-in for the Unity engine: finds message methods (Awake, Update, OnCollisionEnter …) by name and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// The most derived method of that name taking argCount parameters, public or not, or null.
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            if (s_Cache.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
                if (found != null) break;
            }
            s_Cache[(type, name, argCount)] = found;
            return found;
        }

        /// Calls a parameterless message if the target has it; true if it had one.
        internal static bool Call(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null) return false;
            Invoke(target, m, null);
            return true;
        }

        /// SendMessage: a one-parameter method taking the value, else a parameterless one.
        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, 1);
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Invoke(target, m, new[] { value });
                return true;
            }
            return Call(target, name);
        }

        static void Invoke(object target, MethodInfo m, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.Report(e.InnerException ?? e);
                return;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        }
    }
}

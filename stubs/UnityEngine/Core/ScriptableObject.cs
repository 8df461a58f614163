// Stand-in for the Unity engine (UnityEngine.ScriptableObject): a data asset; Awake/OnEnable called on creation.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Cloner.FillDefaults(so);
            EngineHost.s_Assets.Add(so);
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            Messages.Call(this, "Awake");
            Messages.Call(this, "OnEnable");
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Object): identity, destroyed == null, Instantiate, Destroy, Find.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;

        int m_InstanceID = ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        /// <summary>
        /// Reading name after Destroy still gives the old name in this stub, unlike Unity, which
        /// throws MissingReferenceException for a destroyed object.
        /// </summary>
        public virtual string name { get => m_Name; set => m_Name = value; }

        public int GetInstanceID() => m_InstanceID;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => m_InstanceID;

        #region Instantiate
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
        #endregion

        #region Destroy
        /// Destroys at the end of the frame (or t scaled seconds later).
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.s_PendingDestroys.Add((obj, Time.time + t));
        }

        /// A field-by-field copy with its own identity (Instantiate of an asset).
        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_InstanceID = ++s_NextId;
            return copy;
        }
        #endregion

        #region Find
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in EngineHost.LiveObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            List<Object> list = EngineHost.LiveObjects(typeof(T));
            return list.Count > 0 ? (T)list[0] : null;
        }
        #endregion
    }
}

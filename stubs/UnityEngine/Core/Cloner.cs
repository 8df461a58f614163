// Stand-in for the Unity engine: Instantiate's copy of a hierarchy, copying fields the way Unity serializes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                GameObject clone = CloneGameObject(source, null, map);
                clone.name = source.name + "(Clone)";
                clone.m_Building = true;
                clone.m_Transform.m_LocalPosition = source.transform.position;
                clone.m_Transform.m_LocalRotation = source.transform.rotation;
                var components = new List<KeyValuePair<object, object>>(map);
                foreach (KeyValuePair<object, object> pair in components)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
                if (parent != null) clone.m_Transform.SetParent(parent, worldPositionStays && !position.HasValue);
                if (position.HasValue) clone.m_Transform.position = position.Value;
                if (rotation.HasValue) clone.m_Transform.rotation = rotation.Value;
                clone.m_Building = false;
                EngineHost.RefreshTree(clone);
                return (Object)map[original];
            }

            // Only an array, list or dictionary held directly in a field gets a new container
            // here, and it holds the same elements; any other object a field holds stays as
            // ShallowCopy left it. Unity's Instantiate of an asset gives the copy its own
            // instances of all serialized class data, nested objects included.
            Object copy = original.ShallowCopy();
            foreach (FieldInfo f in AllFields(copy.GetType()))
            {
                object v = f.GetValue(copy);
                if (v is Array a) f.SetValue(copy, a.Clone());
                else if (v != null && (IsList(v.GetType()) || v is IDictionary)) f.SetValue(copy, Activator.CreateInstance(v.GetType(), v));
            }
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so)
            {
                EngineHost.s_Assets.Add(so);
                so.Wake();
            }
            return copy;
        }

        static GameObject CloneGameObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, false);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.m_Transform] = go.m_Transform;
            Transform t = go.m_Transform;
            t.m_LocalPosition = source.m_Transform.m_LocalPosition;
            t.m_LocalRotation = source.m_Transform.m_LocalRotation;
            t.m_LocalScale = source.m_Transform.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
                CloneGameObject(child.gameObject, t, map);
            return go;
        }

        /// As the engine's serializer does for a new component or asset: serialized lists, arrays, strings and
        /// [Serializable] class fields of the game's types that are null get an empty value (a few levels deep).
        internal static void FillDefaults(object target, int depth = 0)
        {
            Type type = target.GetType();
            if (depth > 7 || type.Assembly == s_Stubs) return;
            foreach (FieldInfo f in FieldsToCopy(type))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType) continue;
                Type t = f.FieldType;
                object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : t == typeof(object) || t.IsAbstract ? null : Activator.CreateInstance(t, true);
                f.SetValue(target, v);
                if (v != null && !IsList(t) && !t.IsArray && v.GetType() != typeof(string)) FillDefaults(v, depth + 1);
            }
        }

        #region Fields
        static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsToCopy(type))
                f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        /// Stand-in types: every instance field but the core bookkeeping. Game types: the fields Unity serializes.
        static FieldInfo[] FieldsToCopy(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsCore(t)) continue;
                bool stub = t.Assembly == s_Stubs;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsLiteral || f.IsNotSerialized || !IsCopyable(f.FieldType)) continue;
                    if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType))) continue;
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool IsCore(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
            t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsBcl(Type t) => t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System");

        /// Not delegates, dictionaries or other runtime-only .NET state (the clone keeps its own initializer value).
        static bool IsCopyable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return IsCopyable(t.GetElementType());
            if (IsList(t)) return IsCopyable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object)) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>)) return true;
            return !IsBcl(t);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            if (t.IsInterface || t.IsAbstract || IsBcl(t)) return false;
            if (t.Assembly == s_Stubs && t.IsValueType) return true;
            return t.IsSerializable;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (t.IsValueType)
            {
                if (t.Assembly == s_Stubs || IsBcl(t)) return v;
                object boxed = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, boxed, t, map);
                return boxed;
            }
            // Unity differs here for fields without [SerializeReference]. It copies a plain
            // [Serializable] object once for each field that holds it, so two fields sharing one
            // object end up with separate copies, and it builds each copy from the field's
            // declared type. This map instead points every field that held the same object at one
            // shared copy, and the copy takes the object's runtime type.
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (!t.IsSerializable || IsBcl(t)) return v;
            object instance;
            try { instance = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { instance = RuntimeHelpers.GetUninitializedObject(t); }
            map[v] = instance;
            CopyFields(v, instance, t, map);
            return instance;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (!f.IsLiteral) yield return f;
        }
        #endregion
    }
}

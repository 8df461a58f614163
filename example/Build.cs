// Example host: helpers that build scenes and prefabs the way the editor's serialized data would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

/// <summary>
/// Scene objects are made inactive, filled in, and switched on together at the end of the build
/// (Activate), so every Awake sees its inspector values as it would after a scene load. Components
/// get Unity's serialized defaults (empty lists and arrays, new nested serializable objects and
/// events) before their values are set.
/// </summary>
public static class Build
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static readonly List<GameObject> roots = new List<GameObject>();

    #region Objects

    /// <summary>
    /// A scene root, held inactive until Activate.
    /// </summary>
    public static GameObject Root(string name, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        roots.Add(go);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Switches the scene roots on in the order they were made: Awake and OnEnable run now, Start
    /// on the next frame.
    /// </summary>
    public static void Activate()
    {
        List<GameObject> list = new List<GameObject>(roots);
        roots.Clear();
        foreach (GameObject go in list)
            if (go != null)
                go.SetActive(true);
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null || typeof(T) == typeof(Component))
            component = go.AddComponent<T>();
        Defaults(component);
        return component;
    }

    public static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        Defaults(asset);
        return asset;
    }

    public static Material Material(string name)
    {
        return new Material(Shader.Find("Standard")) { name = name };
    }

    #endregion

    #region Inspector values

    /// <summary>
    /// Sets a field (private ones too, on the type or a base type) as the inspector would.
    /// </summary>
    public static void Set(object target, string fieldName, object value)
    {
        FieldInfo field = FindField(target.GetType(), fieldName);
        if (field == null)
            throw new MissingFieldException(target.GetType().Name, fieldName);
        field.SetValue(target, value);
    }

    public static T Get<T>(object target, string fieldName)
    {
        FieldInfo field = FindField(target.GetType(), fieldName);
        if (field == null)
            throw new MissingFieldException(target.GetType().Name, fieldName);
        return (T)field.GetValue(target);
    }

    /// <summary>
    /// A persistent listener, as a scene's UnityEvent holds it.
    /// </summary>
    public static void On(UnityEventBase unityEvent, Object target, string methodName, object argument = null)
    {
        unityEvent.AddPersistentListener(target, methodName, argument);
    }

    static FieldInfo FindField(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, Fields);
            if (field != null)
                return field;
        }
        return null;
    }

    #endregion

    #region Serialized defaults

    /// <summary>
    /// Fills what Unity's serializer never leaves null: strings, lists, arrays and nested
    /// serializable objects (UnityEvents among them), recursively.
    /// </summary>
    public static void Defaults(object target)
    {
        Defaults(target, 0);
    }

    static void Defaults(object target, int depth)
    {
        if (target == null || depth > 8)
            return;

        Type stop = typeof(Object).Assembly == target.GetType().Assembly ? null : typeof(MonoBehaviour);
        for (Type t = target.GetType(); t != null && t != typeof(object) && t != stop && t != typeof(ScriptableObject); t = t.BaseType)
        {
            if (t.Assembly == typeof(Object).Assembly && !typeof(UnityEventBase).IsAssignableFrom(t))
                continue;
            foreach (FieldInfo field in t.GetFields(Fields))
            {
                if (field.IsLiteral || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                    continue;
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                    continue;
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (value == null)
                {
                    value = NewDefault(type);
                    if (value != null)
                        field.SetValue(target, value);
                }
                if (value is IList list && !(value is Array array && array.Length == 0))
                {
                    foreach (object item in list)
                        if (IsNested(item?.GetType()))
                            Defaults(item, depth + 1);
                }
                else if (IsNested(type))
                {
                    Defaults(value, depth + 1);
                }
            }
        }
    }

    static object NewDefault(Type type)
    {
        if (type == typeof(string))
            return string.Empty;
        if (type.IsArray && type.GetArrayRank() == 1)
            return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            return Activator.CreateInstance(type);
        if (IsNested(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            return Activator.CreateInstance(type, true);
        return null;
    }

    static bool IsNested(Type type)
    {
        return type != null && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && type != typeof(string)
            && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
            && type.Assembly != typeof(object).Assembly;
    }

    #endregion

    #region Lookup

    /// <summary>
    /// The first live scene object with that name (a "(Clone)" suffix is ignored), or with a path
    /// of names ending in it, like "Player1/RightHand".
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            Transform at = t;
            bool match = true;
            for (int i = names.Length - 1; i >= 0; i--, at = at.parent)
            {
                if (at == null || CleanName(at.name) != names[i] && at.name != names[i])
                {
                    match = false;
                    break;
                }
            }
            if (match)
                return t.gameObject;
        }
        return null;
    }

    public static string CleanName(string name)
    {
        int clone = name.IndexOf("(Clone)", StringComparison.Ordinal);
        return clone < 0 ? name : name.Substring(0, clone);
    }

    #endregion
}

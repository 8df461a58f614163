// Stand-in for the Unity engine: the host-side entry (scenes, the frame loop, prefabs) and the engine's bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// Every frame advances a fixed 0.02 unscaled seconds here, unlike Unity, where
        /// Time.deltaTime is the measured time since the last frame and is clamped by
        /// Time.maximumDeltaTime.
        /// </summary>
        internal const float FrameSeconds = 0.02f;

        internal sealed class SceneEntry
        {
            public string Name;
            public Action Build;
        }

        internal sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> s_Assets = new List<ScriptableObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<(Object Target, float Due)> s_PendingDestroys = new List<(Object, float)>();
        internal static SceneEntry s_PendingScene;
        internal static Scene s_ActiveScene;
        static readonly Dictionary<int, SceneEntry> s_Scenes = new Dictionary<int, SceneEntry>();
        static double s_FixedAccumulator;

        /// Raised after a scene is built, with its name.
        public static event Action<string> SceneLoaded;

        /// Exceptions thrown by scripts during messages, coroutines and invokes (logged and swallowed, as the engine does).
        public static readonly List<Exception> Errors = new List<Exception>();

        #region Host API
        /// Destroys every object (with OnDisable and OnDestroy), clears coroutines, invokes and pending loads, resets Time. Scenes stay registered.
        public static void Reset()
        {
            // As an unload does: OnDisable and OnDestroy, so scripts drop their static subscriptions.
            foreach (GameObject go in s_GameObjects.ToArray())
                if (go.m_Transform.m_Parent == null) DestroyNow(go, true);
            foreach (ScriptableObject so in s_Assets.ToArray()) DestroyNow(so, true);
            s_GameObjects.Clear();
            s_Assets.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroys.Clear();
            s_PendingScene = null;
            s_ActiveScene = default;
            s_FixedAccumulator = 0;
            Errors.Clear();
            ResetInput();
            Time.Reset();
        }

        public static void RegisterScene(int index, string name, Action build) =>
            s_Scenes[index] = new SceneEntry { Name = name, Build = build };

        /// Loads a registered scene now.
        public static void LoadScene(int index) => Load(FindScene(index));
        public static void LoadScene(string name) => Load(FindScene(name));

        /// A prefab asset: it and its children are never in the scene; Instantiate gives live copies.
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        /// One frame of 0.02 unscaled seconds.
        public static void Frame()
        {
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = FrameSeconds;
            Time.s_DeltaTime = FrameSeconds * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            RunStarts();
            if (Time.timeScale > 0f && Time.fixedDeltaTime > 0f)
            {
                s_FixedAccumulator += Time.s_DeltaTime;
                // This catch-up loop has no cap, unlike Unity, which limits the fixed steps in one
                // frame by Time.maximumDeltaTime. For example, a timeScale of 100 gives a
                // deltaTime of 2 seconds, which runs 100 FixedSteps at a fixedDeltaTime of 0.02 in
                // a single frame.
                while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    FixedStep();
                }
            }
            RunStarts();
            CallAll("Update");
            ResumeCoroutines(co => co.m_Wait is WaitForSeconds ? co.m_WaitFrame < Time.frameCount && Time.time >= co.m_WaitUntil - 1e-4f
                : !(co.m_Wait is YieldInstruction) && co.m_WaitFrame < Time.frameCount);
            RunInvokes();
            CallAll("LateUpdate");
            foreach (Component c in RunningComponents()) if (c.m_Running) Guard(c.EngineUpdate);
            ResumeCoroutines(co => co.m_Wait is WaitForEndOfFrame);
            RunDestroys();
            if (s_PendingScene != null) Load(s_PendingScene);
        }
        #endregion

        #region Frame parts
        static void FixedStep()
        {
            Time.s_InFixedStep = true;
            try
            {
                CallAll("FixedUpdate");
                foreach (Component c in RunningComponents()) if (c.m_Running) Guard(c.EngineFixedUpdate);
                ResumeCoroutines(co => co.m_Wait is WaitForFixedUpdate);
            }
            finally { Time.s_InFixedStep = false; }
        }

        /// Components on active objects, in creation order, that are active and enabled.
        static List<Component> RunningComponents()
        {
            var list = new List<Component>();
            foreach (GameObject go in s_GameObjects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c.m_Running) list.Add(c);
            return list;
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var list = RunningComponents().FindAll(c => c is MonoBehaviour && !c.m_Started);
                if (list.Count == 0) return;
                foreach (Component c in list)
                {
                    if (!c.m_Running || c.m_Started) continue;
                    c.m_Started = true;
                    Messages.Call(c, "Start");
                }
            }
        }

        /// <summary>
        /// Components are called in creation order only, unlike Unity, which honours Script
        /// Execution Order settings and DefaultExecutionOrder attributes.
        /// </summary>
        static void CallAll(string message)
        {
            foreach (Component c in RunningComponents())
                if (c is MonoBehaviour && c.m_Started && c.m_Running) Messages.Call(c, message);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(entry) || Time.time < entry.Due - 1e-4f) continue;
                if (entry.Owner == null) { s_Invokes.Remove(entry); continue; }
                if (entry.Repeat >= 0f) entry.Due += Mathf.Max(entry.Repeat, 1e-5f);
                else s_Invokes.Remove(entry);
                if (!Messages.Call(entry.Owner, entry.Method))
                    Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });

        static void RunDestroys()
        {
            foreach (var pending in s_PendingDestroys.ToArray())
            {
                if (Time.time < pending.Due - 1e-4f) continue;
                s_PendingDestroys.Remove(pending);
                DestroyNow(pending.Target, true);
            }
        }
        #endregion

        #region Scenes
        internal static SceneEntry FindScene(int index)
        {
            if (s_Scenes.TryGetValue(index, out SceneEntry entry)) return entry;
            Debug.LogError("Scene with build index " + index + " is not registered.");
            return null;
        }

        internal static SceneEntry FindScene(string name)
        {
            foreach (SceneEntry entry in s_Scenes.Values)
                if (entry.Name == name) return entry;
            Debug.LogError("Scene '" + name + "' is not registered.");
            return null;
        }

        /// Destroys the scene's objects (all but prefab assets), builds the new one.
        static void Load(SceneEntry scene)
        {
            s_PendingScene = null;
            if (scene == null) return;
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent is null && !go.m_IsAsset)
                    DestroyNow(go, true);
            s_PendingDestroys.RemoveAll(p => p.Target == null);
            s_ActiveScene = new Scene { m_Name = scene.Name };
            scene.Build?.Invoke();
            SceneLoaded?.Invoke(scene.Name);
        }
        #endregion

        #region Activation and destruction
        /// Calls Awake the first time the object is active, then OnEnable / OnDisable when active-and-enabled changes.
        internal static void Refresh(Component c)
        {
            if (c.m_Destroyed) return;
            bool mono = c is MonoBehaviour;
            if (!c.m_Awoken && c.m_GameObject.activeInHierarchy)
            {
                c.m_Awoken = true;
                if (mono) Messages.Call(c, "Awake");
                if (c.m_Destroyed) return;
            }
            bool active = c.m_GameObject.activeInHierarchy;
            bool want = active && c.EnabledSelf;
            if (want && !c.m_Running)
            {
                c.m_Running = true;
                Guard(c.EngineEnable);
                if (mono) Messages.Call(c, "OnEnable");
            }
            else if (!want && c.m_Running)
            {
                c.m_Running = false;
                Guard(c.EngineDisable);
                if (mono) Messages.Call(c, "OnDisable");
            }
            if (!active && mono) StopCoroutines((MonoBehaviour)c);
        }

        /// Refresh for every component of the object and its children, parents first.
        internal static void RefreshTree(GameObject root)
        {
            foreach (Component c in TreeComponents(root)) Refresh(c);
        }

        static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].m_Transform.m_Children) list.Add(child.gameObject);
            return list;
        }

        static List<Component> TreeComponents(GameObject root)
        {
            var list = new List<Component>();
            foreach (GameObject go in Tree(root)) list.AddRange(go.m_Components);
            return list;
        }

        /// Destroys now: OnDisable for what is running, then OnDestroy for what was awake.
        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj == null) return;
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }
            if (obj is ScriptableObject so)
            {
                if (messages) { Messages.Call(so, "OnDisable"); Messages.Call(so, "OnDestroy"); }
                so.m_Destroyed = true;
                s_Assets.Remove(so);
                return;
            }
            if (!(obj is GameObject) && !(obj is Component))
            {
                obj.m_Destroyed = true;
                return;
            }

            GameObject go = obj as GameObject;
            List<GameObject> objects = go is not null ? Tree(go) : new List<GameObject>();
            List<Component> components = go is not null ? TreeComponents(go) : new List<Component> { (Component)obj };
            foreach (Component c in components)
            {
                if (!c.m_Running || c.m_Destroyed) continue;
                c.m_Running = false;
                Guard(c.EngineDisable);
                if (messages && c is MonoBehaviour) Messages.Call(c, "OnDisable");
            }
            foreach (Component c in components)
                if (messages && c.m_Awoken && !c.m_Destroyed && c is MonoBehaviour) Messages.Call(c, "OnDestroy");
            foreach (Component c in components)
            {
                c.m_Destroyed = true;
                c.m_Running = false;
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    s_Invokes.RemoveAll(i => i.Owner == mb);
                }
                if (go is null) c.m_GameObject.m_Components.Remove(c);
            }
            foreach (GameObject g in objects)
            {
                g.m_Destroyed = true;
                s_GameObjects.Remove(g);
            }
            if (go is not null && go.m_Transform.m_Parent is not null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
        }

        /// Live scene objects (active GameObjects and their components) of that type.
        internal static List<Object> LiveObjects(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in s_GameObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == owner) StopCoroutine(co);
        }

        static void ResumeCoroutines(Predicate<Coroutine> ready)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co.m_Done && ready(co)) Step(co);
        }

        /// Runs the coroutine to its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            if (co.m_Done) return;
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (co.m_Done) return;
            if (!more)
            {
                StopCoroutine(co);
                if (co.m_Parent is not null) Step(co.m_Parent);
                return;
            }
            object wait = co.m_Routine.Current;
            if (wait is IEnumerator nested) wait = StartCoroutine(co.m_Owner, nested);
            co.m_Wait = wait;
            co.m_WaitFrame = Time.frameCount;
            if (wait is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
            else if (wait is Coroutine child)
            {
                if (child.m_Done) co.m_Wait = null;
                else child.m_Parent = co;
            }
        }
        #endregion

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }
    }
}

// Stand-in for UnityEngine (core): the engine's player loop. EngineLoop is the stand-in's control
// API (not a Unity type) for the player and the tests; Lifecycle is the internal message runner
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause), found by
// reflection, most-derived declaration only, exceptions caught and logged as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    /// <summary>Control API of the engine stand-in: drives frames, scenes, pause, quit and reset.</summary>
    public static class EngineLoop
    {
        /// <summary>True once Application.Quit() has been called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Runs one frame: scene loads, Start, Update, coroutines, Start, LateUpdate, tweens,
        /// next-frame work (video), then the destroys queued during the frame.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            SceneLoader.Process();
            Lifecycle.RunStarts();
            Lifecycle.Broadcast(MessageTable.UpdateIndex);
            Coroutines.Step();
            // Behaviours created during Update start before the frame's LateUpdate.
            Lifecycle.RunStarts();
            Lifecycle.Broadcast(MessageTable.LateUpdateIndex);
            TweenManager.Update(deltaTime);
            Lifecycle.RunLaterActions();
            Lifecycle.ProcessDestroys();
        }

        /// <summary>Registers what SceneManager.LoadSceneAsync(buildIndex) builds.</summary>
        public static void RegisterScene(int buildIndex, Action build)
        {
            SceneLoader.scenes[buildIndex] = build;
        }

        /// <summary>Builds a live scene object carrying componentType: serialized fields get
        /// placeholders, then Awake/OnEnable run (if the object is active in hierarchy).</summary>
        public static GameObject Build(Type componentType, Transform parent = null)
        {
            GameObject go = new GameObject(componentType.Name);
            Component c = go.AddComponentInternal(componentType);
            Prefabs.FillPlaceholders(c, 0);
            if (!ReferenceEquals(parent, null))
                go.rectTransform.SetParentRaw(parent);
            if (ReferenceEquals(parent, null) || parent.gameObject.live)
                Lifecycle.MakeLive(go);
            return go;
        }

        /// <summary>Presses and releases a key: Input.GetKeyUp reports it during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.releasedKey = key;
            Input.releasedFrame = Time.frameIndex + 1;
        }

        /// <summary>Sends OnApplicationPause(paused) to the behaviours of active objects.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Lifecycle.behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy)
                    Lifecycle.Send(mb, MessageTable.OnApplicationPauseIndex, paused);
            }
        }

        /// <summary>Destroys every object (DontDestroyOnLoad ones too, OnDestroy run) and clears
        /// coroutines, tweens, scenes, prefab cache, time and the quit flag.</summary>
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && Lifecycle.LiveObjects().Length > 0; pass++)
            {
                foreach (GameObject go in Lifecycle.LiveObjects())
                {
                    if (ReferenceEquals(go.rectTransform.parentTransform, null))
                        Lifecycle.DestroyNow(go);
                }
                Lifecycle.ProcessDestroys();
            }
            Lifecycle.Clear();
            Coroutines.Clear();
            TweenManager.Clear();
            SceneLoader.Clear();
            Resources.Clear();
            Time.Clear();
            Input.mousePosition = Vector3.zero;
            Input.releasedKey = null;
            Debug.unityLogger.logEnabled = true;
            QuitRequested = false;
        }
    }

    /// <summary>The Unity messages of one MonoBehaviour type: the most-derived declaration of each.</summary>
    internal sealed class MessageTable
    {
        internal const int AwakeIndex = 0, OnEnableIndex = 1, StartIndex = 2, UpdateIndex = 3, LateUpdateIndex = 4,
            OnDisableIndex = 5, OnDestroyIndex = 6, OnApplicationPauseIndex = 7;

        private static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy", "OnApplicationPause" };
        private static readonly Dictionary<Type, MessageTable> cache = new Dictionary<Type, MessageTable>();

        internal readonly MethodInfo[] methods = new MethodInfo[names.Length];

        internal static MessageTable For(Type type)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(type, out MessageTable table))
                {
                    table = new MessageTable();
                    for (int i = 0; i < names.Length; i++)
                        table.methods[i] = Find(type, names[i], i == OnApplicationPauseIndex ? new[] { typeof(bool) } : Type.EmptyTypes);
                    cache[type] = table;
                }
                return table;
            }
        }

        private static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, parameters, null);
                if (m != null)
                    return m;
            }
            return null;
        }
    }

    internal static class Lifecycle
    {
        private static readonly List<GameObject> liveObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly List<(int frame, Action action)> laterActions = new List<(int, Action)>();

        internal static GameObject[] LiveObjects()
        {
            return liveObjects.ToArray();
        }

        internal static void Clear()
        {
            liveObjects.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            pendingDestroys.Clear();
            laterActions.Clear();
        }

        /// <summary>Calls a message if the behaviour's type declares it; exceptions are logged.</summary>
        internal static void Send(MonoBehaviour mb, int message, params object[] args)
        {
            MethodInfo m = MessageTable.For(mb.GetType()).methods[message];
            if (m == null)
                return;
            object result = Guard(() => m.Invoke(mb, args.Length == 0 ? null : args));
            if (result is IEnumerator routine && message == MessageTable.StartIndex)
                Coroutines.Start(mb, routine);
        }

        /// <summary>Runs engine-side calls into project code; an exception is logged with its stack,
        /// as Unity logs exceptions from messages and callbacks, and does not stop the frame.</summary>
        internal static object Guard(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        internal static void Guard(Action call)
        {
            Guard(() => { call(); return null; });
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Debug.Write(LogKind.Exception, e.ToString());
        }

        /// <summary>Makes a built or cloned subtree part of the running world, then runs
        /// Awake/OnEnable where it is active.</summary>
        internal static void MakeLive(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                if (go.live)
                    continue;
                go.live = true;
                liveObjects.Add(go);
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                        behaviours.Add(mb);
                }
            }
            RefreshActivation(root);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                UpdateBehaviour(mb);
            }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(root.rectTransform, list);
            return list;
        }

        private static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
                AddSubtree(child, list);
        }

        /// <summary>Brings every behaviour below go in line with its active state: Awake on first
        /// activation, OnEnable/OnDisable on changes; coroutines stop on deactivation.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            if (!go.live || go.destroyed)
                return;
            foreach (GameObject g in Subtree(go))
            {
                if (g.destroyed || !g.live)
                    continue;
                if (!g.activeInHierarchy)
                    Coroutines.StopAll(g);
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                        UpdateBehaviour(mb);
                }
            }
        }

        internal static void UpdateBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (mb.destroyed || mb.beingDestroyed || go == null || !go.live || go.dying)
                return;
            if (!mb.awoken && go.activeInHierarchy)
            {
                mb.awoken = true;
                Send(mb, MessageTable.AwakeIndex);
            }
            bool shouldBeEnabled = mb.awoken && mb.enabledFlag && !mb.destroyed && !mb.beingDestroyed && !go.dying && go.activeInHierarchy;
            if (shouldBeEnabled && !mb.enabledState)
            {
                mb.enabledState = true;
                if (!mb.started && !mb.startQueued)
                {
                    mb.startQueued = true;
                    pendingStarts.Add(mb);
                }
                Send(mb, MessageTable.OnEnableIndex);
            }
            else if (!shouldBeEnabled && mb.enabledState)
            {
                mb.enabledState = false;
                Send(mb, MessageTable.OnDisableIndex);
            }
        }

        /// <summary>Start for every enabled behaviour that has not started yet, including those
        /// created by another Start.</summary>
        internal static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.started || mb.destroyed)
                        continue;
                    if (!mb.enabledState)
                        continue;
                    mb.started = true;
                    Send(mb, MessageTable.StartIndex);
                }
            }
        }

        /// <summary>Update or LateUpdate for every started, enabled behaviour on an active object.</summary>
        internal static void Broadcast(int message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.enabledState && !mb.destroyed && MessageTable.For(mb.GetType()).methods[message] != null)
                    Send(mb, message);
            }
        }

        /// <summary>Runs action at the end of the next frame.</summary>
        internal static void Later(Action action)
        {
            laterActions.Add((Time.frameIndex, action));
        }

        internal static void RunLaterActions()
        {
            List<(int frame, Action action)> due = laterActions.FindAll(a => a.frame < Time.frameIndex);
            laterActions.RemoveAll(a => a.frame < Time.frameIndex);
            foreach ((int _, Action action) in due)
                Guard(action);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.destroyQueued)
                    return;
                go.destroyQueued = true;
            }
            pendingDestroys.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy for the behaviours that woke, then the
        /// object (and its subtree) leaves the tree and compares equal to null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> subtree = Subtree(go);
                foreach (GameObject g in subtree)
                    g.dying = true;
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb)
                            RunDestroyMessages(mb);
                    }
                }
                if (!ReferenceEquals(go.rectTransform.parentTransform, null))
                    go.rectTransform.SetParentRaw(null);
                foreach (GameObject g in subtree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                }
                liveObjects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(mb => mb.destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    RunDestroyMessages(mb);
                    behaviours.RemoveAll(b => ReferenceEquals(b, mb));
                }
                c.owner?.components.RemoveAll(x => ReferenceEquals(x, c));
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void RunDestroyMessages(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.beingDestroyed)
                return;
            mb.beingDestroyed = true;
            Coroutines.StopAll(mb);
            if (mb.enabledState)
            {
                mb.enabledState = false;
                Send(mb, MessageTable.OnDisableIndex);
            }
            if (mb.awoken)
                Send(mb, MessageTable.OnDestroyIndex);
        }
    }
}

// HOST PART of the engine stand-in (not the real engine): the few entry points a host program or a test uses to run
// the game's code in the stand-in (reset, step frames, press keys and touches, register scenes and resources, read
// the log, deliver messages), plus the object registry, message dispatch, coroutines, Invoke and the destroy queue
// behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> s_methods = new Dictionary<(Type, string, Type), MethodInfo>();
        private static readonly List<KeyValuePair<LogType, string>> s_logs = new List<KeyValuePair<LogType, string>>();
        private static bool s_endOfFramePhase;
        private static int s_compactAt = 4096;
        private static readonly object NullArgument = new NullArgumentMarker();

        private sealed class NullArgumentMarker
        {
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
        }

        #region Entry points

        // Makes every object made so far equal null (without messages) and forgets every object, scene, resource, log line, input state, Invoke and coroutine, and sets the clock back.
        public static void Reset()
        {
            foreach (WeakReference<Object> entry in Object.s_all)
            {
                if (entry.TryGetTarget(out Object obj))
                {
                    obj._destroyed = true;
                }
            }
            Object.s_all.Clear();
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_destroyQueue.Clear();
            foreach (Coroutine co in s_coroutines)
            {
                co._done = true;
            }
            s_coroutines.Clear();
            s_invokes.Clear();
            s_logs.Clear();
            s_endOfFramePhase = false;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            SceneManager.Reset();
            RenderingState.Reset();
            Random.InitState(0);
            Application.s_platform = Application.DefaultPlatform;
        }

        // One frame: clock, pending Start, Update, due Invokes, scene loading, coroutines, LateUpdate,
        // end-of-frame coroutines, the destroy queue, then the per-frame input flags are cleared.
        public static void Frame(float deltaTime = 1f / 60f)
        {
            // No FixedUpdate, physics step, OnGUI or rendering happens in this frame, unlike
            // Unity's player loop; only Start, Update and LateUpdate messages, Invokes, scene
            // loading and coroutines run.
            Time.Advance(deltaTime);
            RunStarts();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (IsRunning(mb) && mb._started)
                {
                    SendMessageNow(mb, "Update");
                }
            }
            RunInvokes();
            SceneManager.StepLoading();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (IsRunning(mb) && mb._started)
                {
                    SendMessageNow(mb, "LateUpdate");
                }
            }
            s_endOfFramePhase = true;
            RunCoroutines(true);
            s_endOfFramePhase = false;
            FlushDestroyQueue();
            s_behaviours.RemoveAll(mb => mb._destroyed);
            s_gameObjects.RemoveAll(go => go._destroyed);
            if (Object.s_all.Count > s_compactAt)
            {
                Object.s_all.RemoveAll(entry => !entry.TryGetTarget(out Object obj) || obj._destroyed);
                s_compactAt = Math.Max(4096, Object.s_all.Count * 2);
            }
            Input.EndFrame();
        }

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(deltaTime);
            }
        }

        // Steps frames until at least 'seconds' of game time have passed.
        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            Frames(Math.Max(frames, 1), deltaTime);
        }

        public static void PressKey(KeyCode key)
        {
            Input.SetKey(key, true);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.SetKey(key, false);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.SetMouseButton(button, down);
        }

        // The touches seen from the next frame on; a Began touch turns Stationary after one frame, Ended/Canceled ones go away.
        public static void SetTouches(params Touch[] touches)
        {
            Input.SetTouches(touches);
        }

        // SceneManager.LoadSceneAsync(buildIndex) runs 'build' (which creates the scene's objects) over a few frames.
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            SceneManager.Register(buildIndex, name, build);
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.Register(path, asset);
        }

        public static List<KeyValuePair<LogType, string>> Logs
        {
            get { return s_logs; }
        }

        // Calls 'method' (with 'arg', or without parameters) on every enabled component of an active target that has it.
        public static void SendMessage(GameObject target, string method, object arg)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            // Components that are switched off are skipped and a missing receiver goes unreported,
            // while Unity's GameObject.SendMessage also calls disabled behaviours and by default
            // logs an error when nothing receives the message.
            foreach (Component c in target._components.ToArray())
            {
                if (!c._destroyed && c.EnabledSelf)
                {
                    SendMessageNow(c, method, arg, true);
                }
            }
        }

        #endregion

        #region Registry

        internal static void Register(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
            }
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go._destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static int CurrentSceneHandle
        {
            get { return SceneManager.ActiveHandle; }
        }

        internal static void AddLog(LogType type, string message)
        {
            s_logs.Add(new KeyValuePair<LogType, string>(type, message));
        }

        private static bool IsRunning(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._enabledSent && mb._gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            bool any = true;
            for (int pass = 0; any && pass < 10; pass++)
            {
                any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    // As in the engine, a behaviour destroyed before its first frame never starts.
                    if (!mb._started && IsRunning(mb) && !s_destroyQueue.Contains(mb) && !s_destroyQueue.Contains(mb._gameObject))
                    {
                        mb._started = true;
                        any = true;
                        SendMessageNow(mb, "Start");
                    }
                }
            }
        }

        #endregion

        #region Messages

        internal static void SendMessageNow(Object target, string method)
        {
            SendMessageNow(target, method, null, false);
        }

        // Calls a private or public instance method by name (as the engine sends its messages); an IEnumerator result
        // on a MonoBehaviour is started as a coroutine. Exceptions are logged, as the engine does, and do not stop the frame.
        private static bool SendMessageNow(Object target, string method, object arg, bool withArg)
        {
            MethodInfo m = withArg ? FindMethod(target.GetType(), method, arg) : null;
            bool passArg = m != null && m.GetParameters().Length == 1;
            if (m == null)
            {
                m = FindMethod(target.GetType(), method, null);
            }
            if (m == null && withArg && arg == null)
            {
                // A null argument fits a method taking one reference-type parameter.
                m = FindMethod(target.GetType(), method, NullArgument);
                passArg = m != null;
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(target, passArg ? new[] { arg } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb && !mb._destroyed && mb._gameObject.activeInHierarchy)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        // Finds a parameterless method (arg == null) or a one-parameter method taking arg; cached per type.
        private static MethodInfo FindMethod(Type type, string name, object arg)
        {
            Type argType = arg == null ? null : arg.GetType();
            var key = (type, name, argType);
            if (s_methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (argType == null ? ps.Length == 0
                        : ps.Length == 1 && (arg == NullArgument ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType)))
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_methods[key] = found;
            return found;
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            if (FindMethod(owner.GetType(), method, null) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.s_time + Math.Max(0f, delay) });
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_invokes.ToArray())
            {
                if (entry.Due > Time.s_time + 1e-6)
                {
                    continue;
                }
                s_invokes.Remove(entry);
                if (!entry.Owner._destroyed)
                {
                    SendMessageNow(entry.Owner, entry.Method);
                }
            }
        }

        #endregion

        #region Coroutines

        internal static void StartCoroutine(Coroutine co)
        {
            s_coroutines.Add(co);
            Advance(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co._owner == owner)
                {
                    co.Stop();
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co._done && co.IsReady(endOfFrame))
                {
                    Advance(co);
                }
            }
            s_coroutines.RemoveAll(co => co._done);
        }

        // Runs the coroutine to its next wait: nested IEnumerators run inside it, a finished one hands back to its caller.
        private static void Advance(Coroutine co)
        {
            co.ClearWait();
            while (!co._done)
            {
                if (co._owner._destroyed)
                {
                    co.Stop();
                    return;
                }
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Stop();
                    return;
                }
                if (co._done)
                {
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0)
                    {
                        co.Stop();
                        ResumeWaiters(co);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co._stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other._done)
                {
                    continue;
                }
                co.SetWait(current, Time.s_frameCount, Time.s_time, s_endOfFramePhase);
                return;
            }
        }

        // A coroutine that yielded another one goes on as soon as that one ends.
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co._done && co._waitCoroutine == finished && co.IsReady(s_endOfFramePhase))
                {
                    Advance(co);
                }
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            s_destroyQueue.Add(obj);
        }

        private static void FlushDestroyQueue()
        {
            for (int guard = 0; s_destroyQueue.Count > 0 && guard < 100; guard++)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        // OnDisable then OnDestroy (for what was awake), then the object and everything under it equals null.
        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var components = new List<Component>();
                CollectComponents(go.transform, components);
                foreach (Component c in components)
                {
                    if (c._enabledSent && !c._destroyed)
                    {
                        c._enabledSent = false;
                        if (c is MonoBehaviour)
                        {
                            SendMessageNow(c, "OnDisable");
                        }
                    }
                }
                foreach (Component c in components)
                {
                    if (c._awoken && c is MonoBehaviour && !c._destroyed)
                    {
                        SendMessageNow(c, "OnDestroy");
                    }
                }
                go.transform.Detach();
                foreach (Component c in components)
                {
                    Forget(c);
                    c._gameObject._destroyed = true;
                }
                go._destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c._enabledSent)
                {
                    c._enabledSent = false;
                    if (c is MonoBehaviour)
                    {
                        SendMessageNow(c, "OnDisable");
                    }
                }
                if (c._awoken && c is MonoBehaviour)
                {
                    SendMessageNow(c, "OnDestroy");
                }
                Forget(c);
                c._gameObject._components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    SendMessageNow(obj, "OnDisable");
                    SendMessageNow(obj, "OnDestroy");
                }
                obj._destroyed = true;
            }
        }

        private static void CollectComponents(Transform t, List<Component> into)
        {
            into.AddRange(t._gameObject._components);
            foreach (Transform child in t._children)
            {
                CollectComponents(child, into);
            }
        }

        private static void Forget(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                s_invokes.RemoveAll(e => e.Owner == mb);
            }
        }

        #endregion
    }
}

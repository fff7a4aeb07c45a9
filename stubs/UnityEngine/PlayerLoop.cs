// Stand-in for Unity's player loop (Unity engine): runs the MonoBehaviour messages, coroutines, Invoke timers,
// deferred destruction and Time, one frame per call.
//
// API (public, static):
//   PlayerLoop.RunFrame()            runs one frame.
//   PlayerLoop.FrameDelta            unscaled seconds per frame (default 1/60). 0 or less: real elapsed time.
//   PlayerLoop.OnUpdate              event raised every frame after the Updates (and Invokes/coroutines);
//                                    DOTween-like libraries advance here (Time.deltaTime/unscaledDeltaTime valid).
//   PlayerLoop.OnLateUpdate          event raised after the LateUpdates.
//   PlayerLoop.OnFixedUpdate         event raised after each fixed step.
//   PlayerLoop.BeforeAwake           Action<GameObject> called by Object.Instantiate with the clone root before
//                                    any Awake/OnEnable of the clone runs (an injection hook); also usable: an
//                                    inactive original gives an inactive clone, whose Awake waits for SetActive(true).
//   PlayerLoop.CreatePrefab(name)    a GameObject that behaves like a prefab asset: not in a scene, never awake,
//                                    not found by Find*; Instantiate makes live copies. Parent children to it
//                                    before adding their components (components under a prefab get no messages).
//   PlayerLoop.Reset()               destroys every object, forgets loaded scenes (not the registered builders
//                                    nor the hooks above) and resets Time (for tests).
//
// Frame order: Time advanced -> scene loads / async operations -> Start (for enabled behaviours not yet started)
// -> FixedUpdate steps (each followed by the Rigidbodies' moves, WaitForFixedUpdate coroutines and OnFixedUpdate)
// -> Update -> Invoke timers -> coroutines (null, WaitForSeconds, nested, Coroutine, AsyncOperation,
// CustomYieldInstruction) -> OnUpdate -> LateUpdate -> OnLateUpdate -> WaitForEndOfFrame coroutines -> deferred Destroy.
//
// Scenes: objects created while a scene builder runs get their Awake/OnEnable after the builder returns, in
// creation order, lower [DefaultExecutionOrder] first (PlayerLoop.DeferAwake() gives the same batching to others).
// Update/LateUpdate/FixedUpdate also follow [DefaultExecutionOrder], then the order of first activation.
//
// Lifecycle: Awake and then OnEnable run for a Behaviour when its GameObject is activeInHierarchy at AddComponent
// or Instantiate time, or later when it becomes active (SetActive, SetParent); while inactive they are deferred.
// OnDisable runs when it is disabled or its GameObject deactivated (which also stops its coroutines); Destroy runs
// OnDisable and OnDestroy at the end of the frame. Messages are found by reflection (private too, base classes
// too, cached per type) on every Behaviour, including engine stand-ins. An exception thrown by a message, an
// Invoke or a coroutine is logged with Debug.LogException and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine,
            AsyncOperation
        }

        private sealed class Messages
        {
            /// <summary>
            /// GetMessages fills only these eight messages, so this stub never looks up or calls
            /// other Unity messages such as OnGUI, OnApplicationPause or OnApplicationQuit.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public MethodInfo Method;
            public double Due;
            public float Repeat;
        }

        private sealed class TimedDestroy
        {
            public Object Target;
            public double Due;
        }

        private const BindingFlags MessageFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, Messages> s_messages = new Dictionary<Type, Messages>();
        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<ScriptableObject> s_scriptableObjects = new List<ScriptableObject>();
        private static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        private static readonly List<Behaviour> s_startQueue = new List<Behaviour>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<TimedDestroy> s_timedDestroy = new List<TimedDestroy>();
        private static readonly List<Behaviour> s_deferred = new List<Behaviour>();
        private static readonly Dictionary<Type, int> s_executionOrder = new Dictionary<Type, int>();
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();
        private static int s_deferDepth;
        private static double s_lastFrameClock;

        public static float FrameDelta { get; set; } = 1f / 60f;

        public static bool InFrame { get; private set; }

        public static event Action OnUpdate;

        public static event Action OnLateUpdate;

        public static event Action OnFixedUpdate;

        public static Action<GameObject> BeforeAwake;

        internal static double RealClock => s_clock.Elapsed.TotalSeconds;

        public static void RunFrame()
        {
            if (InFrame) throw new InvalidOperationException("PlayerLoop.RunFrame called from inside a frame.");
            InFrame = true;
            try
            {
                double now = RealClock;
                float delta = FrameDelta > 0f ? FrameDelta : (float)Math.Max(0.0, now - s_lastFrameClock);
                s_lastFrameClock = now;
                Time.BeginFrame(delta);
                InputSystem.InputSystem.Update();

                SceneManager.Tick();
                RunStarts();
                RunFixedSteps();

                foreach (Behaviour b in s_behaviours.ToArray())
                {
                    if (b._started && b._enableCalled && !b._destroyed) Call(b, GetMessages(b.GetType()).Update);
                }

                RunInvokes();
                RunCoroutines(WaitKind.NextFrame);
                Raise(OnUpdate);

                foreach (Behaviour b in s_behaviours.ToArray())
                {
                    if (b._started && b._enableCalled && !b._destroyed) Call(b, GetMessages(b.GetType()).LateUpdate);
                }
                Raise(OnLateUpdate);

                RunCoroutines(WaitKind.EndOfFrame);
                RunDestroys();
                SceneManager.EndOfFrame();
            }
            finally
            {
                InFrame = false;
            }
        }

        private static void RunStarts()
        {
            foreach (Behaviour b in s_startQueue.ToArray())
            {
                if (b._destroyed)
                {
                    s_startQueue.Remove(b);
                    continue;
                }
                if (!b._enableCalled || b._started) continue;
                s_startQueue.Remove(b);
                b._started = true;
                // Start is called like any other message and its return value is dropped, so a
                // Start that returns IEnumerator does not run as a coroutine in this stub, unlike
                // Unity, which starts it as one.
                Call(b, GetMessages(b.GetType()).Start);
            }
        }

        private static void RunFixedSteps()
        {
            float step = Time.fixedDeltaTime;
            if (step <= 0f) return;
            int guard = 0;
            // Catch-up is capped at 50 fixed steps per frame in this stub; Unity instead limits it
            // through Time.maximumDeltaTime, which this loop does not read.
            while (Time.fixedTimeAsDouble + step <= Time.timeAsDouble + 1e-9 && guard++ < 50)
            {
                Time.BeginFixedStep(step);
                try
                {
                    foreach (Behaviour b in s_behaviours.ToArray())
                    {
                        if (b._started && b._enableCalled && !b._destroyed) Call(b, GetMessages(b.GetType()).FixedUpdate);
                    }
                    Rigidbody.Simulate(step);
                    RunCoroutines(WaitKind.FixedUpdate);
                    Raise(OnFixedUpdate);
                }
                finally
                {
                    Time.EndFixedStep();
                }
            }
        }

        private static void Raise(Action handlers)
        {
            if (handlers == null) return;
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // ---- registries ----

        internal static void RegisterGameObject(GameObject go) => s_gameObjects.Add(go);

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go._destroyed && go._scene != null) yield return go;
            }
        }

        internal static List<GameObject> RootsOf(SceneData scene)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_gameObjects)
            {
                if (!go._destroyed && go._scene == scene && go._transform._parent == null) roots.Add(go);
            }
            return roots;
        }

        internal static void ScriptableObjectCreated(ScriptableObject so)
        {
            s_scriptableObjects.Add(so);
            Messages m = GetMessages(so.GetType());
            CallOnce(so, m.Awake);
            CallOnce(so, m.OnEnable);
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (includeInactive || go.activeInHierarchy) yield return go;
                }
                yield break;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                foreach (ScriptableObject so in s_scriptableObjects.ToArray())
                {
                    if (!so._destroyed && type.IsInstanceOfType(so)) yield return so;
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type)) yield break;
            }
            foreach (GameObject go in AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go._components.ToArray())
                {
                    if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        // ---- messages ----

        private static Messages GetMessages(Type type)
        {
            if (s_messages.TryGetValue(type, out Messages m)) return m;
            m = new Messages
            {
                Awake = FindMessage(type, "Awake"),
                OnEnable = FindMessage(type, "OnEnable"),
                Start = FindMessage(type, "Start"),
                Update = FindMessage(type, "Update"),
                FixedUpdate = FindMessage(type, "FixedUpdate"),
                LateUpdate = FindMessage(type, "LateUpdate"),
                OnDisable = FindMessage(type, "OnDisable"),
                OnDestroy = FindMessage(type, "OnDestroy")
            };
            s_messages[type] = m;
            return m;
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(MessageFlags))
                {
                    if (method.Name == name && method.GetParameters().Length == 0 && !method.IsGenericMethodDefinition) return method;
                }
            }
            return null;
        }

        private static void Call(Object target, MethodInfo method)
        {
            if (method == null) return;
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
        }

        private static void CallOnce(Object target, MethodInfo method) => Call(target, method);

        /// <summary>Calls a method by name with an optional argument (SendMessage); false if none matched.</summary>
        internal static bool CallByName(MonoBehaviour target, string methodName, object value)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(MessageFlags))
                {
                    if (method.Name != methodName) continue;
                    ParameterInfo[] ps = method.GetParameters();
                    object[] args;
                    if (ps.Length == 0) args = null;
                    else if (ps.Length == 1) args = new[] { value };
                    else continue;
                    try
                    {
                        method.Invoke(target, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e, target);
                    }
                    return true;
                }
            }
            return false;
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component component)
        {
            if (component is Behaviour b && component._gameObject.activeInHierarchy) Activate(b);
        }

        /// <summary>Awake (once) then OnEnable, if the behaviour's GameObject is active and it is enabled.</summary>
        internal static void Activate(Behaviour b)
        {
            if (b._destroyed || b._gameObject == null || !b._gameObject.activeInHierarchy) return;
            if (s_deferDepth > 0)
            {
                if (!s_deferred.Contains(b)) s_deferred.Add(b);
                return;
            }
            Messages m = GetMessages(b.GetType());
            if (!b._awakeCalled)
            {
                b._awakeCalled = true;
                InsertByExecutionOrder(b);
                Call(b, m.Awake);
                if (b._destroyed || !b._gameObject.activeInHierarchy) return;
            }
            if (b._enabled && !b._enableCalled)
            {
                b._enableCalled = true;
                if (!b._started && !b._startQueued)
                {
                    b._startQueued = true;
                    s_startQueue.Add(b);
                }
                Call(b, m.OnEnable);
            }
        }

        internal static void Deactivate(Behaviour b, bool gameObjectDeactivated)
        {
            if (gameObjectDeactivated && b is MonoBehaviour mb) StopAllCoroutines(mb);
            if (!b._enableCalled) return;
            b._enableCalled = false;
            Call(b, GetMessages(b.GetType()).OnDisable);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                if (!go.activeInHierarchy) return;
                foreach (Component c in go._components.ToArray())
                {
                    if (c is Behaviour b) Activate(b);
                }
                foreach (Transform child in go._transform._children.ToArray())
                {
                    if (child._gameObject._activeSelf) HierarchyActiveChanged(child._gameObject, true);
                }
            }
            else
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is Behaviour b) Deactivate(b, true);
                }
                foreach (Transform child in go._transform._children.ToArray())
                {
                    if (child._gameObject._activeSelf) HierarchyActiveChanged(child._gameObject, false);
                }
            }
        }

        /// <summary>Runs Awake/OnEnable over a freshly built hierarchy (Instantiate), parents first.</summary>
        internal static void ActivateNew(GameObject root)
        {
            BeforeAwake?.Invoke(root);
            if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
        }

        private static int ExecutionOrder(Type type)
        {
            if (s_executionOrder.TryGetValue(type, out int order)) return order;
            DefaultExecutionOrder attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
            order = attribute?.order ?? 0;
            s_executionOrder[type] = order;
            return order;
        }

        private static void InsertByExecutionOrder(Behaviour b)
        {
            int order = ExecutionOrder(b.GetType());
            int index = s_behaviours.Count;
            while (index > 0 && ExecutionOrder(s_behaviours[index - 1].GetType()) > order) index--;
            s_behaviours.Insert(index, b);
        }

        /// <summary>
        /// Defers Awake/OnEnable of everything that becomes active until the returned scope is disposed; they then
        /// run in creation order, lower [DefaultExecutionOrder] first (as Unity does for a loaded scene). Scene
        /// builders run inside such a scope. Scopes nest.
        /// </summary>
        public static IDisposable DeferAwake()
        {
            s_deferDepth++;
            return new DeferScope();
        }

        private sealed class DeferScope : IDisposable
        {
            private bool _disposed;

            public void Dispose()
            {
                if (_disposed) return;
                _disposed = true;
                if (--s_deferDepth > 0) return;
                while (s_deferred.Count > 0)
                {
                    List<Behaviour> batch = new List<Behaviour>(s_deferred);
                    s_deferred.Clear();
                    List<Behaviour> ordered = new List<Behaviour>(batch.Count);
                    // stable sort by execution order
                    SortedDictionary<int, List<Behaviour>> groups = new SortedDictionary<int, List<Behaviour>>();
                    foreach (Behaviour b in batch)
                    {
                        int order = ExecutionOrder(b.GetType());
                        if (!groups.TryGetValue(order, out List<Behaviour> list)) groups[order] = list = new List<Behaviour>();
                        list.Add(b);
                    }
                    foreach (List<Behaviour> list in groups.Values) ordered.AddRange(list);
                    foreach (Behaviour b in ordered) Activate(b);
                }
            }
        }

        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true, Array.Empty<Type>());
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                s_timedDestroy.Add(new TimedDestroy { Target = obj, Due = Time.timeAsDouble + delay });
                return;
            }
            if (obj._destroyQueued) return;
            obj._destroyQueued = true;
            s_destroyQueue.Add(obj);
        }

        private static void RunDestroys()
        {
            foreach (TimedDestroy timed in s_timedDestroy.ToArray())
            {
                if (timed.Due <= Time.timeAsDouble)
                {
                    s_timedDestroy.Remove(timed);
                    QueueDestroy(timed.Target, 0f);
                }
            }
            while (s_destroyQueue.Count > 0)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                case ScriptableObject so:
                    Messages m = GetMessages(so.GetType());
                    Call(so, m.OnDisable);
                    Call(so, m.OnDestroy);
                    so._destroyed = true;
                    s_scriptableObjects.Remove(so);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) HierarchyActiveChanged(go, false);
            SendOnDestroy(go);
            go._transform._parent?._children.Remove(go._transform);
            go._transform._parent = null;
            MarkDestroyed(go);
        }

        private static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is Behaviour b && b._awakeCalled && !b._destroyed)
                {
                    if (b is MonoBehaviour mb)
                    {
                        StopAllCoroutines(mb);
                        CancelInvoke(mb, null);
                    }
                    Call(b, GetMessages(b.GetType()).OnDestroy);
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                SendOnDestroy(child._gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            s_gameObjects.Remove(go);
            foreach (Component c in go._components)
            {
                c._destroyed = true;
                if (c is Behaviour b)
                {
                    s_behaviours.Remove(b);
                    s_startQueue.Remove(b);
                }
            }
            foreach (Transform child in go._transform._children)
            {
                MarkDestroyed(child._gameObject);
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Behaviour b)
            {
                Deactivate(b, true);
                if (b is MonoBehaviour mb) CancelInvoke(mb, null);
                if (b._awakeCalled) Call(b, GetMessages(b.GetType()).OnDestroy);
                s_behaviours.Remove(b);
                s_startQueue.Remove(b);
            }
            component._destroyed = true;
            component._gameObject?._components.Remove(component);
        }

        /// <summary>Destroys every object and clears the loop's state (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go._destroyed && go._transform._parent == null) DestroyNow(go);
            }
            s_gameObjects.Clear();
            s_scriptableObjects.Clear();
            s_behaviours.Clear();
            s_startQueue.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_timedDestroy.Clear();
            s_deferred.Clear();
            s_deferDepth = 0;
            Time.Reset();
            SceneManager.Reset();
            InputSystem.InputSystem.Reset();
            Resources.ClearCache();
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MethodInfo method = null;
            for (Type t = owner.GetType(); t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(MessageFlags))
                {
                    if (m.Name == methodName && m.GetParameters().Length == 0)
                    {
                        method = m;
                        break;
                    }
                }
            }
            if (method == null)
            {
                Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            s_invokes.Add(new InvokeEntry
            {
                Owner = owner,
                Name = methodName,
                Method = method,
                Due = Time.timeAsDouble + Math.Max(0f, time),
                Repeat = repeatRate
            });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            s_invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (methodName == null || e.Name == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return s_invokes.Exists(e => ReferenceEquals(e.Owner, owner) && (methodName == null || e.Name == methodName));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(entry)) continue;
                if (entry.Owner._destroyed)
                {
                    s_invokes.Remove(entry);
                    continue;
                }
                if (entry.Due > Time.timeAsDouble) continue;
                if (entry.Repeat > 0f) entry.Due += entry.Repeat;
                else s_invokes.Remove(entry);
                Call(entry.Owner, entry.Method);
            }
        }

        // ---- coroutines ----

        internal static IEnumerator CreateRoutineByName(MonoBehaviour owner, string methodName, object value)
        {
            for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(MessageFlags))
                {
                    if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
                    int count = m.GetParameters().Length;
                    if (count > 1) continue;
                    return (IEnumerator)m.Invoke(owner, count == 0 ? null : new[] { value });
                }
            }
            Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner._destroyed || owner._gameObject == null || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (ReferenceEquals(co._owner, owner) && ReferenceEquals(co._routine, routine)) Finish(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine._owner, owner)) Finish(routine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (ReferenceEquals(co._owner, owner)) Finish(co);
            }
        }

        private static void Finish(Coroutine co)
        {
            co._done = true;
            co._stack.Clear();
            s_coroutines.Remove(co);
        }

        private static void RunCoroutines(WaitKind phase)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed)
                {
                    Finish(co);
                    continue;
                }
                if (IsReady(co, phase)) Step(co);
            }
        }

        private static bool IsReady(Coroutine co, WaitKind phase)
        {
            switch (co._waitKind)
            {
                case WaitKind.NextFrame:
                    return phase == WaitKind.NextFrame && Time.frameCount >= co._waitFrame;
                case WaitKind.Seconds:
                    return phase == WaitKind.NextFrame && Time.frameCount >= co._waitFrame && Time.timeAsDouble >= co._waitUntil;
                case WaitKind.EndOfFrame:
                    return phase == WaitKind.EndOfFrame;
                case WaitKind.FixedUpdate:
                    return phase == WaitKind.FixedUpdate;
                case WaitKind.Coroutine:
                    return phase == WaitKind.NextFrame && (co._waitFor == null || ((Coroutine)co._waitFor)._done);
                case WaitKind.AsyncOperation:
                    return phase == WaitKind.NextFrame && ((AsyncOperation)co._waitFor).isDone;
                default:
                    return true;
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co._done && co._stack.Count > 0)
            {
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co._owner);
                    Finish(co);
                    return;
                }
                if (co._done) return;
                if (!moved)
                {
                    co._stack.Pop();
                    continue;
                }
                object current = top.Current;
                co._waitFor = null;
                co._waitFrame = Time.frameCount + 1;
                switch (current)
                {
                    case IEnumerator nested:
                        co._stack.Push(nested);
                        continue;
                    case WaitForSeconds wait:
                        co._waitKind = WaitKind.Seconds;
                        co._waitUntil = Time.timeAsDouble + wait._seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co._waitKind = WaitKind.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        co._waitKind = WaitKind.FixedUpdate;
                        return;
                    case Coroutine other:
                        co._waitKind = WaitKind.Coroutine;
                        co._waitFor = other;
                        return;
                    case AsyncOperation op:
                        co._waitKind = WaitKind.AsyncOperation;
                        co._waitFor = op;
                        return;
                    default:
                        co._waitKind = WaitKind.NextFrame;
                        return;
                }
            }
            if (!co._done) Finish(co);
        }
    }
}

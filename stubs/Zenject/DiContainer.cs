// Replacement for Zenject.DiContainer (Zenject): bindings, resolution falling back to the parent container,
// reflection injection of [Inject] fields, methods and constructors, and prefab instantiation with injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Keeps bindings in declaration order and per contract type. A contract is resolved by walking
    /// up from this container to the nearest one that binds it, which throws if that container
    /// binds it more than once; requests for DiContainer and SignalBus are answered directly.
    /// Members marked [Inject] are found by reflection and cached per type, base classes first, and
    /// fields are filled before methods are called. Queued objects wait until ResolveRoots has run,
    /// then are injected when the outermost operation ends. Prefab cloning sets a one-shot
    /// BeforeAwake hook that injects the clone and installs its GameObjectContexts before any
    /// Awake, then initializes those contexts.
    /// </summary>
    public class DiContainer
    {
        private static readonly ConditionalWeakTable<object, object> s_injected = new ConditionalWeakTable<object, object>();

        private readonly DiContainer _parent;
        private readonly List<ZenjectBinder> _bindings = new List<ZenjectBinder>();
        private readonly Dictionary<Type, List<ZenjectBinder>> _bindingsByType = new Dictionary<Type, List<ZenjectBinder>>();
        private readonly List<object> _injectQueue = new List<object>();
        private readonly HashSet<object> _queued = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private bool _signalBusInstalled;
        private SignalBus _signalBus;
        private bool _rootsResolved;
        private int _operationDepth;

        public DiContainer(DiContainer parentContainer)
        {
            _parent = parentContainer;
        }

        /// <summary>Where new GameObjects made by this container go when no parent is given (a context's transform, or the scene root).</summary>
        public Transform DefaultParent { get; set; }

        /// <summary>The context that owns this container; FromComponentInHierarchy searches its objects.</summary>
        public Context Context { get; internal set; }

        // ---- bindings ----

        public ZenjectBinder Bind<TContract>()
        {
            return AddBinding(new List<Type> { typeof(TContract) }, typeof(TContract));
        }

        public ZenjectBinder BindInterfacesAndSelfTo<T>()
        {
            List<Type> contracts = typeof(T).GetInterfaces().ToList();
            contracts.Add(typeof(T));
            return AddBinding(contracts, typeof(T));
        }

        public void DeclareSignal<TSignal>()
        {
            SignalBus bus = GetSignalBus();
            if (bus == null)
            {
                throw new ZenjectException($"DeclareSignal<{typeof(TSignal).Name}>: the SignalBus is not installed (call SignalBusInstaller.Install first)");
            }
            bus.DeclareSignal(typeof(TSignal));
        }

        internal void InstallSignalBus()
        {
            _signalBusInstalled = true;
        }

        /// <summary>This container's own bus, whose parent is the parent container's bus; null while no SignalBusInstaller ran here or above.</summary>
        internal SignalBus GetSignalBus()
        {
            if (_signalBus == null && IsSignalBusInstalled())
            {
                _signalBus = new SignalBus(_parent?.GetSignalBus());
            }
            return _signalBus;
        }

        private bool IsSignalBusInstalled()
        {
            return _signalBusInstalled || (_parent != null && _parent.IsSignalBusInstalled());
        }

        private ZenjectBinder AddBinding(List<Type> contracts, Type concreteType)
        {
            ZenjectBinder binding = new ZenjectBinder(this, concreteType);
            _bindings.Add(binding);
            foreach (Type contract in contracts)
            {
                if (!_bindingsByType.TryGetValue(contract, out List<ZenjectBinder> list))
                {
                    list = new List<ZenjectBinder>();
                    _bindingsByType.Add(contract, list);
                }
                list.Add(binding);
            }
            return binding;
        }

        private ZenjectBinder FindBinding(Type contract, bool throwIfAmbiguous)
        {
            for (DiContainer container = this; container != null; container = container._parent)
            {
                if (container._bindingsByType.TryGetValue(contract, out List<ZenjectBinder> list) && list.Count > 0)
                {
                    if (list.Count > 1 && throwIfAmbiguous)
                    {
                        throw new ZenjectException($"Found multiple matches when only one was expected for type '{contract.Name}'");
                    }
                    return list[0];
                }
            }
            return null;
        }

        // ---- resolving ----

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contractType)
        {
            return RunOperation(() => ResolveType(contractType, false, null));
        }

        internal object ResolveType(Type type, bool optional, Type requester)
        {
            if (type == typeof(DiContainer))
            {
                return this;
            }
            if (type == typeof(SignalBus))
            {
                SignalBus bus = GetSignalBus();
                if (bus != null || optional)
                {
                    return bus;
                }
            }
            ZenjectBinder binding = FindBinding(type, true);
            if (binding != null)
            {
                return binding.GetInstance();
            }
            if (optional)
            {
                return null;
            }
            string target = requester != null ? $" while building object with type '{requester.Name}'" : "";
            throw new ZenjectException($"Unable to resolve '{type.Name}'{target}");
        }

        /// <summary>
        /// Builds the NonLazy bindings (in binding order), then injects everything still queued.
        /// Later QueueForInject calls are injected at the end of the operation that made them.
        /// </summary>
        public void ResolveRoots()
        {
            RunOperation(() =>
            {
                foreach (ZenjectBinder binding in _bindings.ToArray())
                {
                    if (binding.IsNonLazy)
                    {
                        binding.GetInstance();
                    }
                }
                FlushInjectQueue();
                return null;
            });
            _rootsResolved = true;
        }

        /// <summary>Resolves every local binding offered as TContract, in binding order.</summary>
        internal List<TContract> ResolveAllLocal<TContract>()
        {
            List<TContract> result = new List<TContract>();
            if (_bindingsByType.TryGetValue(typeof(TContract), out List<ZenjectBinder> list))
            {
                foreach (ZenjectBinder binding in list)
                {
                    if (binding.GetInstance() is TContract instance)
                    {
                        result.Add(instance);
                    }
                }
            }
            return result;
        }

        // ---- injecting ----

        public void Inject(object injectable)
        {
            RunOperation(() =>
            {
                InjectMembers(injectable);
                return null;
            });
        }

        public void QueueForInject(object instance)
        {
            if (instance == null)
            {
                return;
            }
            if (_queued.Add(instance))
            {
                _injectQueue.Add(instance);
            }
            if (_rootsResolved && _operationDepth == 0)
            {
                FlushInjectQueue();
            }
        }

        /// <summary>Injects an object now if it is still waiting in the queue (an instance is injected before it is handed out).</summary>
        internal void LazyInject(object instance)
        {
            if (instance != null && _queued.Remove(instance))
            {
                InjectMembers(instance);
            }
        }

        internal static bool WasInjected(object instance)
        {
            return s_injected.TryGetValue(instance, out _);
        }

        private void FlushInjectQueue()
        {
            // Injecting may queue more objects: they are appended and handled in the same pass.
            for (int i = 0; i < _injectQueue.Count; i++)
            {
                LazyInject(_injectQueue[i]);
            }
            _injectQueue.Clear();
        }

        private object RunOperation(Func<object> operation)
        {
            _operationDepth++;
            try
            {
                return operation();
            }
            finally
            {
                _operationDepth--;
                if (_operationDepth == 0 && _rootsResolved)
                {
                    FlushInjectQueue();
                }
            }
        }

        internal void InjectMembers(object injectable)
        {
            if (injectable == null)
            {
                return;
            }
            s_injected.AddOrUpdate(injectable, this);
            Type type = injectable.GetType();
            InjectInfo info = InjectInfo.Get(type);
            foreach (FieldInfo field in info.Fields)
            {
                bool optional = field.GetCustomAttribute<InjectAttribute>(true).Optional;
                object value = ResolveType(field.FieldType, optional, type);
                if (value != null || !optional)
                {
                    field.SetValue(injectable, value);
                }
            }
            foreach (MethodInfo method in info.Methods)
            {
                method.Invoke(injectable, BindingFlags.DoNotWrapExceptions, null, ResolveParameters(method.GetParameters(), type), null);
            }
        }

        private object[] ResolveParameters(ParameterInfo[] parameters, Type requester)
        {
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                bool optional = parameters[i].HasDefaultValue || (parameters[i].GetCustomAttribute<InjectAttribute>()?.Optional ?? false);
                args[i] = ResolveType(parameters[i].ParameterType, optional, requester);
                if (args[i] == null && parameters[i].HasDefaultValue)
                {
                    args[i] = parameters[i].DefaultValue;
                }
            }
            return args;
        }

        // ---- instantiating plain objects ----

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T));
        }

        public object Instantiate(Type concreteType)
        {
            return RunOperation(() => Construct(concreteType, null));
        }

        /// <summary>Creates the object (constructor injection), hands it to onCreated, then injects its members.</summary>
        internal object Construct(Type type, Action<object> onCreated)
        {
            object instance;
            if (typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException($"'{type.Name}' is a component: bind it with a GameObject source (FromNewComponentOnNewGameObject, FromInstance...)");
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                instance = ScriptableObject.CreateInstance(type);
            }
            else
            {
                ConstructorInfo constructor = InjectInfo.Get(type).Constructor;
                if (constructor == null)
                {
                    throw new ZenjectException($"No constructor found for '{type.Name}'");
                }
                instance = constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, ResolveParameters(constructor.GetParameters(), type), null);
            }
            onCreated?.Invoke(instance);
            InjectMembers(instance);
            return instance;
        }

        /// <summary>Adds the component to a new GameObject kept inactive until it is injected.</summary>
        internal Component CreateComponentOnNewGameObject(Type componentType, string gameObjectName, Action<object> onCreated)
        {
            GameObject gameObject = new GameObject(gameObjectName ?? componentType.Name);
            gameObject.SetActive(false);
            if (DefaultParent != null)
            {
                gameObject.transform.SetParent(DefaultParent, false);
            }
            Component component = gameObject.AddComponent(componentType);
            onCreated?.Invoke(component);
            InjectMembers(component);
            gameObject.SetActive(true);
            return component;
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parentTransform)
        {
            return (GameObject)RunOperation(() => InstantiatePrefabInternal(prefab, false, default, default, parentTransform, null));
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform)
        {
            return (GameObject)RunOperation(() => InstantiatePrefabInternal(prefab, true, position, rotation, parentTransform, null));
        }

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parentTransform)
        {
            return FindComponent<T>(InstantiatePrefab(prefab, parentTransform));
        }

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Vector3 position, Quaternion rotation, Transform parentTransform)
        {
            return FindComponent<T>(InstantiatePrefab(prefab, position, rotation, parentTransform));
        }

        private static T FindComponent<T>(GameObject gameObject)
        {
            foreach (Component component in gameObject.GetComponentsInChildren<Component>(true))
            {
                if (component is T found)
                {
                    return found;
                }
            }
            throw new ZenjectException($"Could not find component '{typeof(T).Name}' on the instantiated prefab '{gameObject.name}'");
        }

        /// <summary>
        /// Clones the prefab and, before any Awake/OnEnable of the clone (the PlayerLoop's BeforeAwake hook), injects
        /// the whole clone; a GameObjectContext in it runs its installers in a sub-container. The sub-contexts are
        /// initialized once the clone is awake.
        /// </summary>
        internal GameObject InstantiatePrefabInternal(UnityEngine.Object prefab, bool placed, Vector3 position, Quaternion rotation,
            Transform parentTransform, Action<GameObject> onCreated)
        {
            GameObject prefabObject = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (prefabObject == null)
            {
                throw new ZenjectException("InstantiatePrefab needs a GameObject or a component of one, got " + (prefab is null ? "null" : prefab.GetType().Name));
            }
            Transform parent = parentTransform != null ? parentTransform : DefaultParent;
            List<GameObjectContext> contexts = new List<GameObjectContext>();
            Action<GameObject> previousHook = PlayerLoop.BeforeAwake;
            PlayerLoop.BeforeAwake = clone =>
            {
                // Only this Instantiate's clone is injected: objects cloned with Object.Instantiate meanwhile are not.
                PlayerLoop.BeforeAwake = previousHook;
                onCreated?.Invoke(clone);
                InjectHierarchy(clone.transform, contexts);
                foreach (GameObjectContext context in contexts)
                {
                    context.Install(this);
                }
                FlushInjectQueue();
            };
            GameObject instance;
            try
            {
                if (placed)
                {
                    instance = UnityEngine.Object.Instantiate(prefabObject, position, rotation, parent);
                }
                else if (parent != null)
                {
                    instance = UnityEngine.Object.Instantiate(prefabObject, parent);
                }
                else
                {
                    instance = UnityEngine.Object.Instantiate(prefabObject);
                }
            }
            finally
            {
                PlayerLoop.BeforeAwake = previousHook;
            }
            foreach (GameObjectContext context in contexts)
            {
                context.InitializeContext();
            }
            return instance;
        }

        /// <summary>
        /// Injects (or queues, for a context that is still installing) every MonoBehaviour under root, stopping
        /// at GameObjectContexts, which are collected to run in their own sub-containers.
        /// </summary>
        internal void InjectHierarchy(Transform root, List<GameObjectContext> contexts, bool queue = false)
        {
            GameObjectContext context = root.GetComponent<GameObjectContext>();
            if (context != null)
            {
                contexts.Add(context);
                return;
            }
            foreach (MonoBehaviour behaviour in root.GetComponents<MonoBehaviour>())
            {
                if (behaviour == null || behaviour is Context)
                {
                    continue;
                }
                if (queue)
                {
                    if (!WasInjected(behaviour))
                    {
                        QueueForInject(behaviour);
                    }
                }
                else
                {
                    InjectMembers(behaviour);
                }
            }
            for (int i = 0; i < root.childCount; i++)
            {
                InjectHierarchy(root.GetChild(i), contexts, queue);
            }
        }

        /// <summary>The fields, methods and constructor the container fills for a type, cached.</summary>
        private sealed class InjectInfo
        {
            private static readonly Dictionary<Type, InjectInfo> s_cache = new Dictionary<Type, InjectInfo>();

            public readonly List<FieldInfo> Fields = new List<FieldInfo>();
            public readonly List<MethodInfo> Methods = new List<MethodInfo>();
            public ConstructorInfo Constructor;

            public static InjectInfo Get(Type type)
            {
                lock (s_cache)
                {
                    if (!s_cache.TryGetValue(type, out InjectInfo info))
                    {
                        info = new InjectInfo(type);
                        s_cache.Add(type, info);
                    }
                    return info;
                }
            }

            private InjectInfo(Type type)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                // Base classes first, so a base's [Inject] method runs before the derived one's.
                List<Type> hierarchy = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    hierarchy.Insert(0, t);
                }
                foreach (Type t in hierarchy)
                {
                    Fields.AddRange(t.GetFields(flags).Where(f => f.IsDefined(typeof(InjectAttribute), true)));
                    Methods.AddRange(t.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute), true)
                        && m.GetBaseDefinition().DeclaringType == t));
                }
                ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true))
                    ?? constructors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault()
                    ?? constructors.FirstOrDefault(c => c.GetParameters().Length == 0);
            }
        }
    }
}

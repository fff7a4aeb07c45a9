// Replacement for Zenject.Context (Zenject): the base of the project, scene and game-object contexts. Holds the
// installers and the container, installs, initializes (IInitializable) and disposes (IDisposable) on destroy.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        [SerializeField] private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();
        [SerializeField] private List<ScriptableObjectInstaller> _scriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        private List<IDisposable> _disposables = new List<IDisposable>();
        private bool _tornDown;

        /// <summary>The MonoInstallers to run (components, usually on the context's GameObject), in order.</summary>
        public List<MonoInstaller> MonoInstallers => _monoInstallers;

        /// <summary>The ScriptableObjectInstaller assets to run; they run before the MonoInstallers.</summary>
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers => _scriptableObjectInstallers;

        public DiContainer Container { get; private set; }

        public bool IsInitialized { get; private set; }

        /// <summary>Adds an installer component to the context's GameObject and to MonoInstallers; fill its fields, then run.</summary>
        public T AddInstaller<T>() where T : MonoInstaller
        {
            T installer = gameObject.AddComponent<T>();
            _monoInstallers.Add(installer);
            return installer;
        }

        /// <summary>The GameObjects this context injects and FromComponentInHierarchy searches.</summary>
        public abstract IEnumerable<GameObject> GetRootObjects();

        protected void CreateContainer(DiContainer parentContainer, Transform defaultParent)
        {
            Container = new DiContainer(parentContainer);
            Container.Context = this;
            Container.DefaultParent = defaultParent;
        }

        /// <summary>Injects each installer (so [Inject] fields of an installer come from the parent containers) and runs it.</summary>
        protected void InstallInstallers()
        {
            foreach (ScriptableObjectInstaller installer in _scriptableObjectInstallers)
            {
                if (installer == null)
                {
                    throw new ZenjectException($"{name}: a ScriptableObjectInstaller in the list is null");
                }
                Container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (MonoInstaller installer in _monoInstallers)
            {
                if (installer == null)
                {
                    throw new ZenjectException($"{name}: a MonoInstaller in the list is null");
                }
                Container.Inject(installer);
                installer.InstallBindings();
            }
        }

        /// <summary>Calls Initialize on the IInitializable bindings of this container, in binding order.</summary>
        internal virtual void InitializeContext()
        {
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;
            foreach (IInitializable initializable in Container.ResolveAllLocal<IInitializable>())
            {
                initializable.Initialize();
            }
            _disposables = Container.ResolveAllLocal<IDisposable>();
        }

        /// <summary>Disposes the IDisposable bindings and drops the subscriptions made through this context's SignalBus.</summary>
        public void TearDown()
        {
            if (_tornDown || Container == null)
            {
                return;
            }
            _tornDown = true;
            for (int i = _disposables.Count - 1; i >= 0; i--)
            {
                try
                {
                    _disposables[i].Dispose();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            Container.GetSignalBus()?.UnsubscribeAll();
        }

        protected virtual void OnDestroy()
        {
            TearDown();
        }

        /// <summary>Queues every MonoBehaviour under the roots not yet injected, and collects the GameObjectContexts there.</summary>
        protected List<GameObjectContext> QueueHierarchy(IEnumerable<GameObject> roots)
        {
            List<GameObjectContext> contexts = new List<GameObjectContext>();
            foreach (GameObject root in roots)
            {
                Container.InjectHierarchy(root.transform, contexts, true);
            }
            return contexts;
        }
    }
}

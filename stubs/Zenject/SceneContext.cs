// Replacement for Zenject.SceneContext (Zenject): the context of one scene. Run() installs its installers in a
// sub-container of the project context's, injects every object of its scene, builds the NonLazy bindings and runs the
// scene's GameObjectContexts; Initialize follows at its Start.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        private List<GameObjectContext> _gameObjectContexts = new List<GameObjectContext>();
        private bool _started;

        /// <summary>When set, the context runs itself in its Awake, which comes before the other objects' of its scene.</summary>
        public bool AutoRun;

        public bool HasRun => Container != null;

        /// <summary>Creates a SceneContext on a new GameObject in the scene being built; fill its installer lists, then Run().</summary>
        public static SceneContext Create()
        {
            return new GameObject("SceneContext").AddComponent<SceneContext>();
        }

        private void Awake()
        {
            if (AutoRun && !HasRun)
            {
                Run();
            }
        }

        /// <summary>As in Zenject, Initialize comes at the context's Start: after every Awake/OnEnable of the scene.</summary>
        private void Start()
        {
            _started = true;
            if (HasRun)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Installs, injects every object of the scene, builds the NonLazy bindings and installs the scene's
        /// GameObjectContexts. Call it while the scene's objects are active but not awake yet (at the end of the scene's
        /// builder, or AutoRun): installers look objects up with FindObjectOfType, and Awake/OnEnable must see injected
        /// fields. IInitializable.Initialize follows at this context's Start (at once if Start has already run).
        /// </summary>
        public void Run()
        {
            if (HasRun)
            {
                throw new ZenjectException("The SceneContext has already run");
            }
            CreateContainer(ProjectContext.Instance.Container, null);
            InstallInstallers();
            _gameObjectContexts = QueueHierarchy(GetRootObjects());
            Container.ResolveRoots();
            foreach (GameObjectContext context in _gameObjectContexts)
            {
                context.Install(Container);
            }
            if (_started)
            {
                Initialize();
            }
        }

        /// <summary>Calls Initialize on the scene's IInitializable bindings, then on its GameObjectContexts' (once).</summary>
        public void Initialize()
        {
            if (!HasRun || IsInitialized)
            {
                return;
            }
            InitializeContext();
            foreach (GameObjectContext context in _gameObjectContexts)
            {
                context.InitializeContext();
            }
        }

        public override IEnumerable<GameObject> GetRootObjects()
        {
            return gameObject.scene.GetRootGameObjects();
        }
    }
}

// Replacement for Zenject.ProjectContext (Zenject): the one context for the whole run, kept across scene loads;
// its container is the parent of every scene context's container.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public class ProjectContext : Context
    {
        private static ProjectContext s_instance;

        /// <summary>The project context; an empty one (with a SignalBus) is created and run if none was made.</summary>
        public static ProjectContext Instance
        {
            get
            {
                if (s_instance == null)
                {
                    ProjectContext context = Create();
                    context.Run();
                    context.Container.InstallSignalBus();
                }
                else if (s_instance.Container == null)
                {
                    s_instance.Run();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Creates the project context on a new "ProjectContext" GameObject kept across scene loads. Add installers
        /// (AddInstaller, ScriptableObjectInstallers), then Run().
        /// </summary>
        public static ProjectContext Create()
        {
            if (s_instance != null)
            {
                throw new ZenjectException("The ProjectContext already exists");
            }
            GameObject gameObject = new GameObject("ProjectContext");
            DontDestroyOnLoad(gameObject);
            s_instance = gameObject.AddComponent<ProjectContext>();
            return s_instance;
        }

        /// <summary>Installs, injects the context's own objects, builds the NonLazy bindings and initializes.</summary>
        public void Run()
        {
            if (Container != null)
            {
                throw new ZenjectException("The ProjectContext has already run");
            }
            CreateContainer(null, transform);
            InstallInstallers();
            List<GameObjectContext> contexts = QueueHierarchy(GetRootObjects());
            Container.ResolveRoots();
            foreach (GameObjectContext context in contexts)
            {
                context.Install(Container);
            }
            InitializeContext();
            foreach (GameObjectContext context in contexts)
            {
                context.InitializeContext();
            }
        }

        /// <summary>Tears the project context down and destroys it at once (for tests that boot again).</summary>
        public static void DestroyInstance()
        {
            if (s_instance is null)
            {
                return;
            }
            ProjectContext instance = s_instance;
            s_instance = null;
            instance.TearDown();
            if (instance != null)
            {
                DestroyImmediate(instance.gameObject);
            }
        }

        public override IEnumerable<GameObject> GetRootObjects()
        {
            return new[] { gameObject };
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (ReferenceEquals(s_instance, this))
            {
                s_instance = null;
            }
        }
    }
}

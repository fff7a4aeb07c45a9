// Replacement for Zenject.GameObjectContext (Zenject): a context on a prefab (an animal, a cage...). When the prefab
// is instantiated through a DiContainer, its installers run in a sub-container of that container and it injects
// its own hierarchy before the clone's Awake.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public class GameObjectContext : Context
    {
        private List<GameObjectContext> _nested = new List<GameObjectContext>();

        /// <summary>
        /// Runs the installers in a sub-container of parentContainer (new GameObjects it makes go under this transform),
        /// injects this GameObject's hierarchy and builds the NonLazy bindings; nested contexts follow. Called by the
        /// parent's InstantiatePrefab or scene injection; Initialize comes after the clone is activated.
        /// </summary>
        public void Install(DiContainer parentContainer)
        {
            if (Container != null)
            {
                throw new ZenjectException($"The GameObjectContext on '{name}' has already been installed");
            }
            CreateContainer(parentContainer, transform);
            if (MonoInstallers.Count == 0 && ScriptableObjectInstallers.Count == 0)
            {
                // A prefab composed in code may leave the list empty: its installers are then the ones on its GameObject.
                MonoInstallers.AddRange(GetComponents<MonoInstaller>());
            }
            InstallInstallers();
            List<GameObjectContext> nested = new List<GameObjectContext>();
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                if (!(behaviour is Context) && !DiContainer.WasInjected(behaviour))
                {
                    Container.QueueForInject(behaviour);
                }
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                Container.InjectHierarchy(transform.GetChild(i), nested, true);
            }
            Container.ResolveRoots();
            foreach (GameObjectContext context in nested)
            {
                context.Install(Container);
            }
            _nested = nested;
        }

        /// <summary>Calls Initialize on this context's IInitializable bindings, then on the nested contexts'.</summary>
        internal override void InitializeContext()
        {
            base.InitializeContext();
            foreach (GameObjectContext context in _nested)
            {
                context.InitializeContext();
            }
        }

        public override IEnumerable<GameObject> GetRootObjects()
        {
            return new[] { gameObject };
        }
    }
}

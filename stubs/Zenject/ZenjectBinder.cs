// Replacement for Zenject's binder chain (ConcreteIdBinderGeneric, FromBinder, ScopeConcreteIdArgConditionCopyNonLazyBinder...):
// one binding whose chain methods all return it. Every binding keeps one instance (AsSingle).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Records where one bound type's instance comes from. On the first GetInstance it builds that
    /// instance through the container from a constructor, a new GameObject, a scene search or a
    /// prefab clone, passing Keep as the callback that stores it. Once stored, later calls return
    /// the same object. A re-entrant request throws.
    /// </summary>
    public class ZenjectBinder
    {
        private enum Source
        {
            Construct,
            Instance,
            NewComponentOnNewGameObject,
            ComponentInHierarchy,
            ComponentInNewPrefab
        }

        private readonly DiContainer _container;
        private readonly Type _concreteType;
        private Source _source = Source.Construct;
        private UnityEngine.Object _prefab;
        private string _gameObjectName;
        private object _instance;
        private bool _hasInstance;
        private bool _resolving;

        internal ZenjectBinder(DiContainer container, Type concreteType)
        {
            _container = container;
            _concreteType = concreteType;
        }

        internal bool IsNonLazy { get; private set; }

        public ZenjectBinder FromInstance(object instance)
        {
            _source = Source.Instance;
            _instance = instance;
            _hasInstance = true;
            return this;
        }

        public ZenjectBinder FromNewComponentOnNewGameObject()
        {
            _source = Source.NewComponentOnNewGameObject;
            return this;
        }

        public ZenjectBinder WithGameObjectName(string gameObjectName)
        {
            _gameObjectName = gameObjectName;
            return this;
        }

        public ZenjectBinder FromComponentInHierarchy()
        {
            _source = Source.ComponentInHierarchy;
            return this;
        }

        public ZenjectBinder FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            _source = Source.ComponentInNewPrefab;
            _prefab = prefab;
            return this;
        }

        public ZenjectBinder FromComponentsInNewPrefab(UnityEngine.Object prefab)
        {
            // Zenject binds every matching component of the prefab clone; this stub binds only the
            // first one found.
            return FromComponentInNewPrefab(prefab);
        }

        public ZenjectBinder AsSingle()
        {
            // Zenject uses the scope to decide whether instances are reused, but here AsSingle
            // changes nothing: every binding keeps its first instance whatever scope is chosen.
            return this;
        }

        public ZenjectBinder NonLazy()
        {
            IsNonLazy = true;
            return this;
        }

        internal object GetInstance()
        {
            if (_hasInstance)
            {
                // An instance handed over with FromInstance is injected only when it was queued (QueueForInject,
                // or a scene object): then it is injected before anyone gets it.
                _container.LazyInject(_instance);
                return _instance;
            }
            if (_resolving)
            {
                throw new ZenjectException($"Circular dependency while creating '{_concreteType.Name}'");
            }
            _resolving = true;
            try
            {
                switch (_source)
                {
                    case Source.Construct:
                        _container.Construct(_concreteType, Keep);
                        break;
                    case Source.NewComponentOnNewGameObject:
                        _container.CreateComponentOnNewGameObject(_concreteType, _gameObjectName, Keep);
                        break;
                    case Source.ComponentInHierarchy:
                        Keep(FindInHierarchy());
                        _container.LazyInject(_instance);
                        break;
                    case Source.ComponentInNewPrefab:
                        if (_prefab == null)
                        {
                            throw new ZenjectException($"FromComponentInNewPrefab for '{_concreteType.Name}' was given no prefab");
                        }
                        _container.InstantiatePrefabInternal(_prefab, false, default, default, null,
                            clone => Keep(FindComponent(clone.transform)
                                ?? throw new ZenjectException($"The prefab '{_prefab.name}' has no '{_concreteType.Name}' component")));
                        break;
                }
            }
            finally
            {
                _resolving = false;
            }
            return _instance;
        }

        private void Keep(object instance)
        {
            _instance = instance;
            _hasInstance = true;
        }

        private object FindInHierarchy()
        {
            Context context = _container.Context;
            IEnumerable<GameObject> roots = context != null ? context.GetRootObjects() : Array.Empty<GameObject>();
            foreach (GameObject root in roots)
            {
                object found = FindComponent(root.transform);
                if (found != null)
                {
                    return found;
                }
            }
            throw new ZenjectException($"FromComponentInHierarchy found no '{_concreteType.Name}' in the hierarchy of " + (context != null ? context.name : "the container"));
        }

        private object FindComponent(Transform root)
        {
            foreach (Component component in root.GetComponentsInChildren<Component>(true))
            {
                if (_concreteType.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }
    }
}

// Stand-in for UnityEngine.Component (Unity engine): the owner GameObject, its Transform and component lookup.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        /// <summary>The GameObject a component is being created for, picked up by the constructor.</summary>
        [ThreadStatic]
        internal static GameObject s_pendingOwner;

        internal GameObject _gameObject;

        public Component()
        {
            _gameObject = s_pendingOwner;
        }

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?._transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        internal override string GetObjectName() => _gameObject != null ? _gameObject.name : base.GetObjectName();

        internal override void SetObjectName(string value)
        {
            if (_gameObject != null) _gameObject.name = value;
            else base.SetObjectName(value);
        }

        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive) => _gameObject.GetComponentInChildren(type, includeInactive);

        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>(false);

        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
    }
}

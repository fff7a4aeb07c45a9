// Stand-in for UnityEngine.GameObject (Unity engine): components, activation (driving Awake/OnEnable/OnDisable
// through the PlayerLoop), tags, layers, scene membership and lookup.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static readonly HashSet<(GameObject, Type)> s_addingRequired = new HashSet<(GameObject, Type)>();

        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isPrefabAsset;
        internal SceneData _scene;
        private string _name;
        private string _tag = "Untagged";
        private int _layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, Array.Empty<Type>())
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false, components)
        {
        }

        internal GameObject(string name, bool asPrefabAsset, Type[] components)
        {
            _name = name ?? "";
            _isPrefabAsset = asPrefabAsset;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            _transform = (Transform)CreateComponent(rect ? typeof(RectTransform) : typeof(Transform));
            _components.Add(_transform);
            _scene = asPrefabAsset ? null : SceneManager.SceneForNewObjects;
            PlayerLoop.RegisterGameObject(this);
            if (components != null)
            {
                foreach (Type type in components)
                {
                    if (type == typeof(RectTransform) || type == typeof(Transform)) continue;
                    AddComponent(type);
                }
            }
        }

        internal override string GetObjectName() => _name;

        internal override void SetObjectName(string value) => _name = value ?? "";

        public GameObject gameObject => this;

        public Transform transform => _transform;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || _destroyed) return false;
                Transform parent = _transform._parent;
                if (parent == null) return !_isPrefabAsset;
                return parent._gameObject.activeInHierarchy;
            }
        }

        /// <summary>Active along the parent chain, ignoring whether the root is a prefab asset (used by component searches).</summary>
        internal bool ActiveInOwnHierarchy
        {
            get
            {
                if (!_activeSelf) return false;
                Transform parent = _transform._parent;
                return parent == null || parent._gameObject.ActiveInOwnHierarchy;
            }
        }

        public bool isStatic { get; set; }

        public string tag
        {
            get => _tag;
            // Any non-empty string is stored here, whether or not it is a defined tag; Unity's tag
            // setter throws a UnityException for a tag that is not defined in the project's tag
            // list.
            set => _tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public int layer
        {
            get => _layer;
            set
            {
                if (value < 0 || value > 31) throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                _layer = value;
            }
        }

        public Scene scene => _scene == null ? default : new Scene(_scene.Handle);

        public bool CompareTag(string tag) => _tag == tag;

        public void SetActive(bool value)
        {
            if (_destroyed || _activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) PlayerLoop.HierarchyActiveChanged(this, now);
        }

        internal void SetSceneRecursive(SceneData scene)
        {
            _scene = scene;
            foreach (Transform child in _transform._children)
            {
                child._gameObject.SetSceneRecursive(scene);
            }
        }

        // ---- components ----

        internal Component CreateComponent(Type type)
        {
            GameObject previous = Component.s_pendingOwner;
            Component.s_pendingOwner = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c._gameObject = this;
                return c;
            }
            finally
            {
                Component.s_pendingOwner = previous;
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null) throw new ArgumentNullException(nameof(componentType));
            if (_destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (componentType.IsAbstract || componentType.IsInterface || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError($"AddComponent asking for invalid type '{componentType.Name}'");
                return null;
            }
            if (componentType == typeof(Transform)) return _transform;
            if (componentType == typeof(RectTransform)) return ReplaceTransformWithRect();
            if (Attribute.IsDefined(componentType, typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogWarning($"Can't add component '{componentType.Name}' to {name} because such a component is already added to the game object!");
                return null;
            }
            // Types whose required components are being added: two components may require each other.
            s_addingRequired.Add((this, componentType));
            // Only m_Type0 and m_Type1 of each RequireComponent are read here, while Unity's
            // RequireComponent can also name a third type, m_Type2, which it adds as well.
            foreach (RequireComponent require in (RequireComponent[])Attribute.GetCustomAttributes(componentType, typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (required == null || required.IsAbstract || required.IsInterface) continue;
                    if (GetComponent(required) == null && !IsBeingAdded(required)) AddComponent(required);
                }
            }
            s_addingRequired.Remove((this, componentType));
            Component component = CreateComponent(componentType);
            _components.Add(component);
            PlayerLoop.ComponentAdded(component);
            return component;
        }

        private bool IsBeingAdded(Type required)
        {
            foreach ((GameObject gameObject, Type type) in s_addingRequired)
            {
                if (gameObject == this && required.IsAssignableFrom(type)) return true;
            }
            return false;
        }

        private RectTransform ReplaceTransformWithRect()
        {
            if (_transform is RectTransform existing) return existing;
            Transform old = _transform;
            RectTransform rect = (RectTransform)CreateComponent(typeof(RectTransform));
            rect._localPosition = old._localPosition;
            rect._localRotation = old._localRotation;
            rect._localScale = old._localScale;
            rect._parent = old._parent;
            rect._children.AddRange(old._children);
            foreach (Transform child in rect._children) child._parent = rect;
            if (old._parent != null)
            {
                int index = old._parent._children.IndexOf(old);
                old._parent._children[index] = rect;
            }
            _components[_components.IndexOf(old)] = rect;
            _transform = rect;
            old._children.Clear();
            old._destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed) results.Add(t);
            }
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !ActiveInOwnHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in _transform._children.ToArray())
            {
                if (!includeInactive && !child._gameObject._activeSelf) continue;
                T found = child._gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in GetComponentsInChildren(type, includeInactive))
            {
                return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            if (!includeInactive && !ActiveInOwnHierarchy) return;
            CollectInChildren(includeInactive, results);
        }

        private void CollectInChildren<T>(bool includeInactive, List<T> results)
        {
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed) results.Add(t);
            }
            foreach (Transform child in _transform._children)
            {
                if (!includeInactive && !child._gameObject._activeSelf) continue;
                child._gameObject.CollectInChildren(includeInactive, results);
            }
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> all = new List<Component>();
            GetComponentsInChildren(includeInactive, all);
            return all.FindAll(type.IsInstanceOfType).ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t._gameObject.ActiveInOwnHierarchy) continue;
                T found = t._gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && PlayerLoop.CallByName(mb, methodName, value)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        // ---- lookup ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy || go._name != path[path.Length - 1]) continue;
                Transform t = go._transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0; i--)
                {
                    t = t._parent;
                    if (t == null || t._gameObject._name != path[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match && (!name.StartsWith("/") || t._parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// An undefined tag just finds nothing here and gives null; Unity throws a UnityException
        /// saying the tag is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (go.activeInHierarchy && go._tag == tag) return go;
            }
            return null;
        }

        /// <summary>
        /// Only a named object with a Transform is made here; Unity's CreatePrimitive also adds a
        /// MeshFilter, a MeshRenderer and a collider that fits the shape.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            return new GameObject(type.ToString());
        }
    }

    /// <summary>
    /// Only RequireReceiver exists here, so every SendMessage that reaches no method logs the
    /// error; Unity's enum also has DontRequireReceiver, which suppresses it.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}

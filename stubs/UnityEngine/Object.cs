// Stand-in for UnityEngine.Object (Unity engine): identity, names, Instantiate (deep clone of a hierarchy with
// references remapped), Destroy at the end of the frame, Find*, DontDestroyOnLoad and Unity's null rule
// (a destroyed object == null and converts to false).
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int s_lastInstanceId;

        private readonly int _instanceId;
        private string _name;
        internal bool _destroyed;
        internal bool _destroyQueued;

        public Object()
        {
            _instanceId = Interlocked.Increment(ref s_lastInstanceId);
        }

        public string name
        {
            get => GetObjectName();
            set => SetObjectName(value);
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string GetObjectName() => _name ?? "";

        internal virtual void SetObjectName(string value) => _name = value;

        public int GetInstanceID() => _instanceId;

        public override int GetHashCode() => _instanceId;

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && _destroyed;
        }

        public override string ToString() => _destroyed ? "null" : $"{name} ({GetType().FullName})";

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x._destroyed;
            bool yNull = y is null || y._destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists is null) && !exists._destroyed;

        /// <summary>Shallow copy used by Instantiate for engine assets (textures, materials...).</summary>
        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            typeof(Object).GetField(nameof(_instanceId), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(copy, Interlocked.Increment(ref s_lastInstanceId));
            copy._destroyed = false;
            copy._destroyQueued = false;
            return copy;
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) => ObjectCloner.Instantiate(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => ObjectCloner.Instantiate(original, parent, false, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return ObjectCloner.Instantiate(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return ObjectCloner.Instantiate(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj._destroyed) return;
            PlayerLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored. Unity refuses to destroy an asset unless it is true,
        /// while this stub destroys any object it is given.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj is null || obj._destroyed) return;
            PlayerLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetSceneRecursive(SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);

        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in PlayerLoop.FindObjects(type, includeInactive))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in PlayerLoop.FindObjects(typeof(T), includeInactive))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            // An array of the asked type, so that `as X[]` works as in Unity.
            List<Object> found = new List<Object>(PlayerLoop.FindObjects(type, includeInactive));
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }
    }

    /// <summary>
    /// Unity's HideFlags names members such as HideInHierarchy and DontSave; this stub declares
    /// none, so only values cast from numbers exist.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
    }
}

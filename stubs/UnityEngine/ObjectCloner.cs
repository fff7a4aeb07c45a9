// Part of the UnityEngine.Object stand-in (Unity engine): the copy behind Object.Instantiate. A GameObject is
// cloned with its children and components; the fields of each component are copied by reflection (serialized
// fields of game types, all fields of engine stand-ins): values, arrays and lists are copied, references to
// objects inside the original hierarchy point to their clones, other engine objects are kept, [Serializable]
// classes and the stand-ins' plain classes (UnityEvent...) are copied deeply, delegates are not copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // Unity's [Serializable]/[NonSerialized] rules are read through these flags

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;

        private static readonly Dictionary<Type, FieldInfo[]> s_fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_stubAssembly = typeof(Object).Assembly;

        public static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            switch (original)
            {
                case GameObject go:
                    return CloneGameObject(go, parent, worldSpace, position, rotation);
                case Component component:
                    GameObject clone = CloneGameObject(component.gameObject, parent, worldSpace, position, rotation);
                    int index = component.gameObject._components.IndexOf(component);
                    return clone._components[index];
                case ScriptableObject so:
                    ScriptableObject copy = ScriptableObject.CreateUninitialized(so.GetType());
                    CopyFields(so, copy, new Dictionary<Object, Object>());
                    copy.name = so.name + "(Clone)";
                    PlayerLoop.ScriptableObjectCreated(copy);
                    return copy;
                default:
                    Object asset = original.CloneAsset();
                    asset.name = original.name + "(Clone)";
                    return asset;
            }
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneStructure(original, null, map);
            root.name = original.name + "(Clone)";

            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform)) CopyFields(source, pair.Value, map);
            }

            Transform t = root._transform;
            if (position.HasValue)
            {
                if (parent != null) t.SetParentInternal(parent, false, false);
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent != null)
            {
                if (worldSpace)
                {
                    t._localPosition = original._transform.position;
                    t._localRotation = original._transform.rotation;
                    t.SetParentInternal(parent, true, false);
                }
                else
                {
                    t.SetParentInternal(parent, false, false);
                }
            }
            else
            {
                t._localPosition = original._transform.position;
                t._localRotation = original._transform.rotation;
                t._localScale = original._transform.lossyScale;
            }

            root._isPrefabAsset = false;
            PlayerLoop.ActivateNew(root);
            return root;
        }

        /// <summary>Builds the clone hierarchy (inactive to the loop until ActivateNew) and fills the map.</summary>
        private static GameObject CloneStructure(GameObject source, Transform cloneParent, Dictionary<Object, Object> map)
        {
            Type transformType = source._transform is RectTransform ? typeof(RectTransform) : typeof(Transform);
            GameObject clone = new GameObject(source.name, true, new[] { transformType });
            clone._activeSelf = source._activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.isStatic = source.isStatic;
            clone.hideFlags = source.hideFlags;
            map[source] = clone;

            Transform st = source._transform;
            Transform ct = clone._transform;
            ct._localPosition = st._localPosition;
            ct._localRotation = st._localRotation;
            ct._localScale = st._localScale;
            map[st] = ct;
            if (st is RectTransform sr) CopyFields(sr, ct, map, typeof(RectTransform));

            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component cc = clone.CreateComponent(c.GetType());
                if (c is Behaviour sb) ((Behaviour)cc)._enabled = sb._enabled;
                clone._components.Add(cc);
                map[c] = cc;
            }

            if (cloneParent != null)
            {
                ct._parent = cloneParent;
                cloneParent._children.Add(ct);
            }
            foreach (Transform child in st._children)
            {
                CloneStructure(child._gameObject, ct, map);
            }

            // Children leave the prefab state at once; the root stays out of the loop until ActivateNew.
            clone._isPrefabAsset = cloneParent == null;
            clone._scene = SceneManagement.SceneManager.SceneForNewObjects;
            return clone;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            CopyFields(source, target, map, source.GetType());
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, Type type)
        {
            foreach (FieldInfo field in GetCopiedFields(type))
            {
                object value = field.GetValue(source);
                field.SetValue(target, CopyValue(value, field.FieldType, map, 0));
            }
        }

        private static FieldInfo[] GetCopiedFields(Type type)
        {
            if (s_fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                    || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(GameObject))
                {
                    break;
                }
                bool engine = t.Assembly == s_stubAssembly;
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsLiteral || f.IsInitOnly && !engine) continue;
                    if (IsDelegateLike(f.FieldType)) continue;
                    if (!engine)
                    {
                        if (f.IsNotSerialized) continue;
                        bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                        if (!serialized || !IsSerializableType(f.FieldType)) continue;
                    }
                    fields.Add(f);
                }
            }
            FieldInfo[] result = fields.ToArray();
            s_fieldCache[type] = result;
            return result;
        }

        private static bool IsDelegateLike(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type)) return true;
            if (type.IsArray) return IsDelegateLike(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsDelegateLike(type.GetGenericArguments()[0]);
            return false;
        }

        private static bool IsSerializableType(Type type)
        {
            // Any struct counts as serializable here. Unity serializes only structs marked
            // [Serializable] and its own engine value types, so a clone here can receive struct
            // fields that Unity would leave at their defaults.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            // A jagged array or a list of lists passes, because only the outer collection is
            // tested before recursing on its element type; Unity does not serialize such nested
            // collections.
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
            // Unity serializes no other generic collection of the base library (a Queue, a Dictionary): a clone keeps its own.
            if (type.IsGenericType && type.Assembly == typeof(object).Assembly) return false;
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition) return false;
            return type.IsSerializable || type.Assembly == s_stubAssembly;
        }

        private static object CopyValue(object value, Type declaredType, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out Object mapped) ? mapped : uo;
            Type type = value.GetType();
            // Structs come back as they are, copied by value, so an Object reference inside a
            // struct field still points into the original hierarchy; Unity remaps such references
            // to the clones.
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            // Past ten levels the original reference is shared with the clone, whereas Unity
            // copies no data past its depth limit.
            if (depth >= MaxDepth) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), type.GetElementType(), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type, list.Count);
                Type elementType = type.GetGenericArguments()[0];
                foreach (object item in list) copy.Add(CopyValue(item, elementType, map, depth + 1));
                return copy;
            }
            if (value is IDictionary dictionary && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                Type valueType = type.GetGenericArguments()[1];
                foreach (DictionaryEntry entry in dictionary) copy[entry.Key] = CopyValue(entry.Value, valueType, map, depth + 1);
                return copy;
            }
            bool copyDeep = type.IsSerializable || type.Assembly == s_stubAssembly;
            if (copyDeep && !(value is Delegate) && !(value is IDictionary) && type.Assembly != typeof(object).Assembly)
            {
                object copy;
                try
                {
                    copy = Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    copy = RuntimeHelpers.GetUninitializedObject(type);
                }
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(FieldFlags))
                    {
                        // Nested objects get every field except [NonSerialized] ones, including
                        // private fields without [SerializeField] and dictionaries; Unity's
                        // serializer leaves those at the values the new object is constructed
                        // with.
                        if (f.IsLiteral || f.IsNotSerialized || IsDelegateLike(f.FieldType)) continue;
                        f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// Fills the serialized references that no scene or prefab of the start holds, as Unity's serializer would
    /// leave them after loading an asset: null arrays and lists become empty, null strings empty, null serializable
    /// classes new instances, and null UnityEngine.Object references get blank placeholders (a component of the
    /// field's type on a new child GameObject, a GameObject, a ScriptableObject from its data file under
    /// Resources/Data/ or CreateInstance, an empty engine asset). A reference to one of the game's own components
    /// reuses the scene's only instance of that type when there is one. Placeholders are filled in turn down to
    /// MaxDepth levels; fields named like prefabs get prefab placeholders (not live in a scene).
    /// </summary>
    public static class Placeholders
    {
        public const int MaxDepth = 3;

        private static readonly Assembly s_gameAssembly = typeof(Logger).Assembly;
        private static readonly Assembly s_stubsAssembly = typeof(GameObject).Assembly;
        private static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();
        private static readonly HashSet<object> s_filled = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private static readonly HashSet<Component> s_placeholders = new HashSet<Component>();

        /// <summary>Set PLAYER_TRACE_PLACEHOLDERS=1 to list each placeholder made on stderr.</summary>
        private static readonly bool Trace = Environment.GetEnvironmentVariable("PLAYER_TRACE_PLACEHOLDERS") == "1";

        /// <summary>How many placeholders were made (for the log).</summary>
        public static int Created { get; private set; }

        /// <summary>Fills every component under the roots (inactive ones too).</summary>
        public static void FillHierarchy(IEnumerable<GameObject> roots)
        {
            List<Component> components = new List<Component>();
            foreach (GameObject root in roots)
            {
                components.AddRange(root.GetComponentsInChildren<Component>(true));
            }
            foreach (Component component in components)
            {
                Fill(component, component.transform, 0);
            }
        }

        public static void FillHierarchy(GameObject root) => FillHierarchy(new[] { root });

        /// <summary>Fills the serialized fields of one object (a component, a ScriptableObject or a plain class).</summary>
        public static void Fill(object target, Transform owner, int depth)
        {
            if (target == null || depth > MaxDepth || !IsGameType(target.GetType()) || !s_filled.Add(target))
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                object value = field.GetValue(target);
                object filled = FillValue(field, field.FieldType, value, owner, depth);
                if (Trace && !ReferenceEquals(filled, value) && filled is Object)
                {
                    System.Console.Error.WriteLine($"placeholder {target.GetType().Name}.{field.Name} = {filled.GetType().Name} (depth {depth})");
                }
                if (!ReferenceEquals(filled, value))
                {
                    field.SetValue(target, filled);
                }
            }
        }

        private static object FillValue(FieldInfo field, Type type, object value, Transform owner, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value is Object o && o != null)
                {
                    FillPrefab(o, depth);
                    return value;
                }
                if (typeof(Component).IsAssignableFrom(type) && type.Assembly == s_gameAssembly && !field.IsDefined(typeof(SerializeField)))
                {
                    // A public field of one of the game's components is mostly run-time state (the animal being
                    // patted...): a scene leaves it empty.
                    return value;
                }
                return Create(type, field.Name, owner, depth);
            }
            if (type == typeof(string))
            {
                return value ?? "";
            }
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                if (value == null)
                {
                    return type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type);
                }
                if (element.IsClass && IsSerializableClass(element))
                {
                    // Unity keeps no null entry of a serializable class; the entries' own fields are filled.
                    IList entries = (IList)value;
                    for (int i = 0; i < entries.Count; i++)
                    {
                        entries[i] = FillValue(field, element, entries[i], owner, depth);
                    }
                }
                return value;
            }
            if (type.IsClass && !typeof(Delegate).IsAssignableFrom(type) && IsSerializableClass(type))
            {
                if (value == null)
                {
                    // Unity's serializer makes a class without a parameterless constructor without running one.
                    value = HasDefaultConstructor(type) ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                }
                Fill(value, owner, depth + 1);
            }
            return value;
        }

        /// <summary>A referenced prefab (a GameObject not in a scene) gets its own references filled once.</summary>
        private static void FillPrefab(Object o, int depth)
        {
            GameObject go = o is GameObject g ? g : (o as Component)?.gameObject;
            if (go != null && depth < MaxDepth && IsPrefab(go.transform) && s_filled.Add(go))
            {
                foreach (Component component in go.GetComponentsInChildren<Component>(true))
                {
                    Fill(component, component.transform, depth + 1);
                }
            }
        }

        /// <summary>A blank object of the type; for components, on a new child of the owner (or a new prefab).</summary>
        public static Object Create(Type type, string name, Transform owner, int depth)
        {
            // A component that only its prefab's own context can inject (an animal's, a cage's, the computer's parts) is
            // given as a prefab too, so nothing live asks for bindings the scene does not have.
            bool prefab = name.IndexOf("pref", StringComparison.OrdinalIgnoreCase) >= 0 || owner == null || IsPrefab(owner) || NeedsLocalContext(type);
            string objectName = name.TrimStart('_', '<').Split('>')[0];
            if (type == typeof(GameObject))
            {
                Created++;
                return NewObject(objectName, owner, prefab);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                Type concrete = Concrete(type);
                if (concrete == null)
                {
                    return null;
                }
                // A location checker tells where its own object stands, so it is looked for only under that object.
                Transform scope = typeof(LocationChecker).IsAssignableFrom(concrete) ? owner : owner?.root;
                if (concrete.Assembly == s_gameAssembly && owner != null && scope.GetComponentInChildren(concrete, true) is Component own && !s_placeholders.Contains(own))
                {
                    // A prefab's or object's parts refer to one another (an animal's AnimalInfo...).
                    return own;
                }
                if (!prefab && concrete.Assembly == s_gameAssembly)
                {
                    Object[] existing = Object.FindObjectsOfType(concrete, true);
                    if (existing.Length == 1)
                    {
                        return existing[0];
                    }
                }
                Created++;
                // One that only its own prefab's context can inject is not made a live part of another prefab.
                GameObject go = NewObject(objectName, NeedsLocalContext(concrete) ? null : owner, prefab);
                Component component = go.AddComponent(concrete);
                if (component != null)
                {
                    s_placeholders.Add(component);
                    Fill(component, go.transform, depth + 1);
                }
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Type concrete = Concrete(type);
                if (concrete == null)
                {
                    return null;
                }
                Created++;
                ScriptableObject asset = Resources.Load("Data/" + concrete.Name, concrete) as ScriptableObject ?? ScriptableObject.CreateInstance(concrete);
                Fill(asset, null, depth + 1);
                return asset;
            }
            if (type.IsAbstract || type == typeof(Object))
            {
                return null;
            }
            try
            {
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = objectName;
                Created++;
                return asset;
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }

        private static GameObject NewObject(string name, Transform owner, bool prefab)
        {
            if (prefab && (owner == null || !IsPrefab(owner)))
            {
                return PlayerLoop.CreatePrefab(name);
            }
            GameObject go = new GameObject(name);
            go.transform.SetParent(owner, false);
            return go;
        }

        private static bool IsPrefab(Transform transform) => !transform.gameObject.scene.IsValid();

        /// <summary>The type itself, or for an abstract one a plain concrete kind of it.</summary>
        private static Type Concrete(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface)
            {
                return type;
            }
            Type best = null;
            foreach (Assembly assembly in new[] { s_stubsAssembly, s_gameAssembly })
            {
                foreach (Type candidate in assembly.GetTypes())
                {
                    if (!candidate.IsAbstract && !candidate.IsGenericTypeDefinition && type.IsAssignableFrom(candidate)
                        && HasDefaultConstructor(candidate)
                        && (best == null || string.CompareOrdinal(candidate.FullName, best.FullName) < 0))
                    {
                        best = candidate;
                    }
                }
                if (best != null)
                {
                    return best;
                }
            }
            return null;
        }

        private static bool NeedsLocalContext(Type type)
        {
            if (Array.IndexOf(Prefabs.LocalContextTypes, type) >= 0)
            {
                return true;
            }
            for (Type t = type; t != null && t.Assembly == s_gameAssembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(Zenject.InjectAttribute)) && !field.IsDefined(typeof(Zenject.InjectOptionalAttribute))
                        && Array.IndexOf(Prefabs.LocalContextTypes, field.FieldType) >= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool HasDefaultConstructor(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        private static bool IsGameType(Type type) => type.Assembly == s_gameAssembly;

        private static bool IsSerializableClass(Type type)
        {
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition)
            {
                return false;
            }
            if (type.Assembly == s_gameAssembly || type.Assembly == s_stubsAssembly)
            {
                return type.IsSerializable || type.Assembly == s_stubsAssembly && HasDefaultConstructor(type);
            }
            return false;
        }

        /// <summary>The fields Unity would serialize: public or [SerializeField], not static, not [NonSerialized], base classes too.</summary>
        private static List<FieldInfo> SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out List<FieldInfo> cached))
            {
                return cached;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t.Assembly == s_gameAssembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly && !field.IsDefined(typeof(SerializeField)) || field.IsNotSerialized || field.IsDefined(typeof(Zenject.InjectAttribute))
                        || field.IsDefined(typeof(Zenject.InjectOptionalAttribute)) || field.FieldType.IsInterface || field.FieldType.IsPointer)
                    {
                        continue;
                    }
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        fields.Add(field);
                    }
                }
            }
            s_fields[type] = fields;
            return fields;
        }

        /// <summary>Forgets which objects were filled (for tests that boot again).</summary>
        public static void Reset()
        {
            s_filled.Clear();
            s_placeholders.Clear();
            Created = 0;
        }
    }
}

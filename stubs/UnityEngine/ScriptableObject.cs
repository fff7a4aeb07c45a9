// Stand-in for UnityEngine.ScriptableObject (Unity engine): data objects created with CreateInstance (Awake and
// OnEnable called), found by FindObjectsOfType, filled from JSON by Resources.Load.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = CreateUninitialized(type);
            if (instance == null) return null;
            instance.name = "";
            PlayerLoop.ScriptableObjectCreated(instance);
            return instance;
        }

        /// <summary>Constructs without sending Awake/OnEnable, so a loader can fill the fields first.</summary>
        internal static ScriptableObject CreateUninitialized(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError($"Instance of {type?.Name} couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}

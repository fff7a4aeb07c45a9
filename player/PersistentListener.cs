using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Plays the part of a Button's (or a Slider's) persistent listener set in a prefab (its target component, the public
    /// method and the int argument it is called with), or of an EventTrigger's entry (its pointer event and method): kept in
    /// the prefab's serialized data, it points into each clone, and it joins the clone's Button (or Slider, or EventTrigger)
    /// when the clone wakes.
    /// </summary>
    public sealed class PersistentListener : MonoBehaviour
    {
        [SerializeField] private Component _target;
        [SerializeField] private string _method;
        [SerializeField] private int[] _arguments = new int[0];
        [SerializeField] private EventTriggerType _eventID;

        /// <summary>Wires the button (or slider) to target.method(arguments).</summary>
        public static void Add(Selectable control, Component target, string method, params int[] arguments)
        {
            PersistentListener listener = control.gameObject.AddComponent<PersistentListener>();
            listener._target = target;
            listener._method = method;
            listener._arguments = arguments;
        }

        /// <summary>Wires the EventTrigger's entry of the pointer event to target.method().</summary>
        public static void Add(EventTrigger trigger, EventTriggerType eventID, Component target, string method)
        {
            PersistentListener listener = trigger.gameObject.AddComponent<PersistentListener>();
            listener._target = target;
            listener._method = method;
            listener._eventID = eventID;
        }

        /// <summary>A new child Button of parent, wired to target.method(arguments) as in the inspector.</summary>
        public static void Button(GameObject parent, string name, Component target, string method, params int[] arguments)
        {
            Add(Prefabs.Child<Button>(parent, name), target, method, arguments);
        }

        private void Awake()
        {
            if (TryGetComponent(out Button button))
            {
                button.onClick.AddListener(Call);
            }
            if (TryGetComponent(out Slider slider))
            {
                slider.onValueChanged.AddListener(_ => Call());
            }
            if (TryGetComponent(out EventTrigger trigger))
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = _eventID };
                entry.callback.AddListener(_ => Call());
                trigger.triggers.Add(entry);
            }
        }

        private void Call()
        {
            _target.GetType().GetMethod(_method, _arguments.Select(a => typeof(int)).ToArray()).Invoke(_target, _arguments.Cast<object>().ToArray());
        }
    }
}

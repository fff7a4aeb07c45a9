// Replacement for UnityEngine.Events.UnityEventBase (Unity engine): the listener list shared by the UnityEvents.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _listeners = new List<Delegate>();

        private List<Delegate> Listeners
        {
            get
            {
                // A deserialized or cloned event may come without the list.
                if (_listeners == null)
                {
                    _listeners = new List<Delegate>();
                }
                return _listeners;
            }
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        protected void AddDelegate(Delegate listener)
        {
            if (listener == null)
            {
                return;
            }
            Listeners.Add(listener);
        }

        protected void RemoveDelegate(Delegate listener)
        {
            if (listener == null)
            {
                return;
            }
            // Unity removes every registration of the same target and method.
            Listeners.RemoveAll(l => l.Equals(listener));
        }

        /// <summary>
        /// A copy, so listeners may add or remove listeners while the event is invoked.
        /// </summary>
        protected Delegate[] GetListenersSnapshot()
        {
            return Listeners.ToArray();
        }
    }
}

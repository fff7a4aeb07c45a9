// Replacement for UnityEngine.Events.UnityEvent and UnityEvent<T..> (Unity engine): runtime listeners, invoked in order.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        /// <summary>
        /// Only runtime listeners run; Unity also calls persistent ones.
        /// </summary>
        public void Invoke()
        {
            foreach (Delegate listener in GetListenersSnapshot())
            {
                ((UnityAction)listener)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in GetListenersSnapshot())
            {
                ((UnityAction<T0>)listener)(arg0);
            }
        }
    }
}

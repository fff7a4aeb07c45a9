// Stand-in for UnityEngine.AsyncOperation (Unity engine): progress, isDone, allowSceneActivation and the completed
// event; scene loads drive it from the PlayerLoop, other callers complete it at once.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;
        private bool _isDone;

        public AsyncOperation()
        {
        }

        public bool isDone => _isDone;

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (_isDone) value?.Invoke(this);
                else _completed += value;
            }
            remove => _completed -= value;
        }

        internal void Complete()
        {
            if (_isDone) return;
            progress = 1f;
            _isDone = true;
            Action<AsyncOperation> handlers = _completed;
            _completed = null;
            try
            {
                handlers?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>An operation that is already finished (for stand-ins whose work is instant).</summary>
        public static AsyncOperation Done()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}

// Stand-in for UnityEngine.Behaviour (Unity engine): the enabled flag, driving OnEnable/OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awakeCalled;
        internal bool _enableCalled;
        internal bool _started;
        internal bool _startQueued;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_destroyed || _gameObject == null || !_gameObject.activeInHierarchy) return;
                if (value) PlayerLoop.Activate(this);
                else PlayerLoop.Deactivate(this, false);
            }
        }

        public bool isActiveAndEnabled => _enabled && _enableCalled && !_destroyed;
    }
}

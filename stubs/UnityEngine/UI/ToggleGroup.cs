// Replacement for UnityEngine.UI.ToggleGroup (Unity UI): at most one registered Toggle is on, and one stays on (switching off is not allowed).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        /// <summary>
        /// Turns every other toggle of the group off.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle other in _toggles.ToArray())
            {
                if (other == toggle)
                {
                    continue;
                }
                if (sendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        public bool AnyTogglesOn()
        {
            return _toggles.Any(t => t != null && t.isOn);
        }

        /// <summary>
        /// One toggle must be on: the first is turned on when none is. When several are on, the
        /// first of them stays on.
        /// </summary>
        private void EnsureValidState()
        {
            if (!AnyTogglesOn() && _toggles.Count != 0)
            {
                _toggles[0].isOn = true;
                NotifyToggleOn(_toggles[0]);
            }

            Toggle[] on = _toggles.Where(t => t != null && t.isOn).ToArray();
            if (on.Length > 1)
            {
                NotifyToggleOn(on[0]);
            }
        }

        private void Start()
        {
            EnsureValidState();
        }

        private void OnEnable()
        {
            EnsureValidState();
        }
    }
}

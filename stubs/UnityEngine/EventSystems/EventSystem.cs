// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): keeps the current selection; there is no UI raycasting, so the pointer is over no UI.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        private GameObject _currentSelected;

        /// <summary>
        /// The last enabled EventSystem, as in Unity; null when none is enabled.
        /// </summary>
        public static EventSystem current
        {
            get { return _systems.Count > 0 ? _systems[_systems.Count - 1] : null; }
            set
            {
                int index = _systems.IndexOf(value);
                if (index >= 0)
                {
                    _systems.RemoveAt(index);
                    _systems.Add(value);
                }
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return _currentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            _currentSelected = selected;
        }

        /// <summary>
        /// No UI graphic is hit-tested here, so the pointer is never over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        /// <summary>
        /// Clears the list, as Unity does; no raycaster adds hits.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }

        private void OnEnable()
        {
            _systems.Remove(this);
            _systems.Add(this);
        }

        private void OnDisable()
        {
            _systems.Remove(this);
        }
    }
}

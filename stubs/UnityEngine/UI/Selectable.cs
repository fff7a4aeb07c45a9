// Stand-in for UnityEngine.UI.Selectable (Unity UI): interactable state, selection through the EventSystem and navigation by position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private ColorBlock m_Colors;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        /// <summary>
        /// Interactable, and no CanvasGroup above it (up to one that ignores its parents) turns
        /// interaction off.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null)
            {
                return;
            }
            // Unity returns without selecting while the EventSystem is already in the middle of a
            // selection change; this stub sets the selection unconditionally.
            eventSystem.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// The active, interactable Selectable that lies most in the direction (world space) and
        /// nearest, scored as Unity does: dot(dir, offset) / offset.sqrMagnitude.
        /// </summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // Measures from this transform's position to each candidate's position. Unity starts
            // from the point on this rect's edge in that direction and aims at each candidate's
            // rect centre, so the chosen neighbour can differ.
            Vector3 origin = transform.position;
            float bestScore = float.NegativeInfinity;
            Selectable best = null;

            foreach (Selectable candidate in FindObjectsOfType<Selectable>())
            {
                if (candidate == this || !candidate.IsActive() || !candidate.IsInteractable()
                    || candidate.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }

                Vector3 offset = candidate.transform.position - origin;
                float dot = Vector3.Dot(dir, offset);
                if (dot <= 0f)
                {
                    continue;
                }

                float score = dot / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = candidate;
                }
            }
            return best;
        }
    }
}

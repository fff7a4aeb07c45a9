using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Player
{
    /// <summary>
    /// Plays the part of an EventTrigger's pointer-click entry set in the scene beside a Button: the click reaches it
    /// whether or not the Button is interactable (a locked save button still tells why it is locked).
    /// </summary>
    public sealed class ClickTrigger : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private UnityEvent _onClick = new UnityEvent();

        public static void Add(Component control, UnityAction action)
        {
            control.gameObject.AddComponent<ClickTrigger>()._onClick.AddListener(action);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _onClick.Invoke();
        }
    }
}

/*
 * Clicking this object closes the nearest PopupSystem on itself or a parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PopupCloser : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        gameObject.GetComponentInParent<PopupSystem>().Close();
    }
}

/*
 * Each frame, watches for the UI interaction press and raises the close-cart event when the press
 * lands on some UI element other than the cart's own RectTransform. Presses that hit no UI at all
 * do nothing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Zenject;


public class CloseCartViewOnClick : MonoBehaviour
{
    [Inject] private readonly InputData _input;
    [SerializeField] private RectTransform _cartParent;

    [SerializeField] private UnityEvent _closeCartEvent;

    private void Start()
    {
    }

    private void Update()
    {
        DetectMouseClick();
    }

    public void DetectMouseClick()
    {
        if (!_input.InteractionUIPressed)
        {
            return;
        }

        ProcessMouseClick();
    }

    private void ProcessMouseClick()
    {
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (IsMouseOverCart())
        {
            return;
        }

        CloseCart();
    }

    private void CloseCart()
    {
        _closeCartEvent?.Invoke();
    }

    /// <summary>
    /// Raycasts all UI at the mouse position and matches only the _cartParent object itself. The
    /// press counts as on the cart only when the cart object itself is hit, not just its children.
    /// </summary>
    private bool IsMouseOverCart()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);

        foreach (RaycastResult result in results)
        {
            if (result.gameObject == _cartParent.gameObject)
            {
                return true;
            }
        }

        return false;
    }
}

/*
 * Moves a scroll view by the scroll axis of injected input data, using a ScrollRect on the same
 * object if none is assigned and disabling itself if none exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ScrollByGamepad : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler
{
    [Inject] private InputData _inputData;
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private float _speed = 0.04f;


    private void Start()
    {
        if(_scrollRect == null)
        {
            _scrollRect = GetComponent<ScrollRect>();
        }

        if(_scrollRect == null)
        {
            Debug.LogError("Missing scrollrect");
            this.enabled = false;
        }
    }


    void Update()
    {
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }

    void ScrollWithSelection(ScrollRect scrollRect)
    {
        // Adds scroll y times speed in normalized units: with y = 1 and the default 0.04, each
        // call shifts the view by 4% of its scrollable range.
        scrollRect.verticalNormalizedPosition += _inputData.Scroll.y * _speed;
    }
}

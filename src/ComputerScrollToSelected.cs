/*
 * Keeps the selected UI element inside the scroll view's visible area while the player navigates
 * with directional input. Each frame it caches the selected object's RectTransform and decides
 * whether auto-scrolling is allowed. If so, it nudges verticalNormalizedPosition toward the
 * selection when the selection is a direct child of the list.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComputerScrollToSelected : MonoBehaviour
{
    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    private RectTransform LayoutListGroup;

    private GameObject _lastSelectedPanel;
    private RectTransform _scrollRectTransform;
    private RectTransform _panelRectTransform;

    [Inject]
    private InputData _input;

    private protected GameObject _currentSelectedPanel
    {
        get { return UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject; }
    }

    private void Start()
    {
        // Without a ScrollRect the component disables itself, so Update never runs.
        if (_scrollRect)
            _scrollRectTransform = _scrollRect.GetComponent<RectTransform>();
        else
            enabled = false;
    }

    private float _scrollSpeed = 10.0f;

    private bool _canScroll = true;

    private void Update()
    {
        UpdateReferences();
        CheckIfCanScroll();
        if(_canScroll)
            ScrollRectToLevelSelection();
    }

    private void CheckIfCanScroll()
    {
        // The mouse wheel or a held interaction stops auto-scrolling, and any directional press
        // turns it back on. The directional check runs second, so it wins when both happen in the
        // same frame.
        if (_input.MouseScrollWheelUIUp || _input.MouseScrollWheelUIDown || _input.InteractionIsHeld)
            _canScroll = false;

        if (_input.UpUIPressed || _input.DownUIPressed || _input.LeftUIPressed || _input.RightUIPressed)
            _canScroll = true;
    }

    private void UpdateReferences()
    {
        if (_currentSelectedPanel != _lastSelectedPanel)
            _panelRectTransform = _currentSelectedPanel != null ? _currentSelectedPanel.GetComponent<RectTransform>() : null;

        _lastSelectedPanel = _currentSelectedPanel;
    }

    private void ScrollRectToLevelSelection()
    {
        var rectTransform = _panelRectTransform;

        if (rectTransform == null || rectTransform.transform.parent != LayoutListGroup.transform) return;

        UpdateVerticalScrollPosition(rectTransform);
    }

    private void UpdateVerticalScrollPosition(RectTransform selection)
    {
        // The offset is divided by the content height and scaled by unscaled frame time and
        // _scrollSpeed, so the view eases over several frames, even while time scale is zero.
        var itemPosition = -selection.anchoredPosition.y - selection.rect.height * (1f - selection.pivot.y);
        var itemLength = selection.rect.height;
        var maskLength = _scrollRectTransform.rect.height;
        var listAnchorPosition = LayoutListGroup.anchoredPosition.y;
        var scrollOffset = GetScrollOffset(itemPosition, listAnchorPosition, itemLength, maskLength);
        _scrollRect.verticalNormalizedPosition += scrollOffset / LayoutListGroup.rect.height * Time.unscaledDeltaTime * _scrollSpeed;
    }

    private float GetScrollOffset(float position, float listAnchorPosition, float targetLength, float maskLength)
    {
        // Example with list anchor 100 and mask height 300: an item at 380 with height 40 ends at
        // 420, past 400, which gives -20. An item that lies fully inside 100 to 400 gives 0.
        if (position < listAnchorPosition)
        {
            return listAnchorPosition + maskLength - (position - targetLength);
        }
        else if (position + targetLength > listAnchorPosition + maskLength)
        {
            return listAnchorPosition + maskLength - (position + targetLength);
        }

        return 0;
    }
}

/*
 * Fits a scroll view's height to its layout content, capped at _maxHeight, either when Resize is
 * called or every frame when _refreshInUpdate is set. An empty layout hides the viewport instead.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class DynamicScrollRectLayout : MonoBehaviour
{
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private RectTransform _layout;
    [SerializeField] private float _maxHeight = 400f;

    [SerializeField] private bool _refreshInUpdate;
    
    private void Update()
    {
        if (_refreshInUpdate == false) return;
        
        Resize();
    }

    public void Resize()
    {
        if (_layout.childCount <= 0)
        {
            _scrollRect.viewport.gameObject.SetActive(false);
            return;
        }
        _scrollRect.viewport.gameObject.SetActive(true);
        // Uses the bottom edge of the last child, measured in the layout's local space from its top, as the content height.
        var lastChild = (RectTransform)_layout.GetChild(_layout.childCount - 1);
        var corners = new Vector3[4];
        lastChild.GetWorldCorners(corners);
        // Example: layout yMax 0 and the last child's bottom-left at local y -520 gives 520; the
        // scroll view becomes min(520, 400) = 400 tall while layout and content stay 520, leaving
        // the rest to scroll.
        var y = _layout.rect.yMax - _layout.InverseTransformPoint(corners[0]).y;
        y = Mathf.Abs(y);
        print(y);
        
        _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, Mathf.Min(y,_maxHeight));
        _layout.sizeDelta = new Vector2(_layout.sizeDelta.x, y);
        _scrollRect.content.sizeDelta = new Vector2(_scrollRect.content.sizeDelta.x, y);
    }
}

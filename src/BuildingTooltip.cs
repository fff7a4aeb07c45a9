/*
 * A tooltip that follows the cursor in every LateUpdate. It flips to whichever side of the cursor
 * faces the screen centre. The name and description are translated from the item's ID, and the
 * description and sell-cost labels are optional and skipped when unassigned. SetParentTransform
 * must be called before the first LateUpdate, because positioning reads the parent's scale.
 */
using TMPro;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(RectTransform))]
public class BuildingTooltip : MonoBehaviour
{
    /// <summary>
    /// Cursor size in pixels, used to push the tooltip clear of the cursor image.
    /// </summary>
    private int _cursorSize = 32;

    [Inject]
    private readonly InputData _input = null;

    [SerializeField]
    private TextMeshProUGUI _nameLabel = null;

    [SerializeField]
    private TextMeshProUGUI _optionalDescription = null;

    [SerializeField]
    private TextMeshProUGUI _optionalSellCostLabel = null;

    private RectTransform _parentCanvasTransform;
    private Vector2Int _anchor;
    private RectTransform _transform;

    /// <summary>
    /// The anchors are sign multipliers for the offsets. X +1 shifts the box right of the cursor
    /// and Y -1 shifts it down.
    /// </summary>
    private const int _leftAnchor = 1;
    private const int _rightAnchor = -1;
    private const int _topAnchor = 1;
    private const int _bottomAnchor = -1;

    private void Start()
    {
    }

    private void Awake()
    {
        _transform = GetComponent<RectTransform>();
    }

    private void LateUpdate()
    {
        SetMousePosition();
    }

    public void SetParentTransform(RectTransform parentTransform)
    {
        _parentCanvasTransform = parentTransform;
    }

    public void DisplaySellCostInformation(int sellCost)
    {
        if (_optionalSellCostLabel == null)
        {
            return;
        }
        _optionalSellCostLabel.text = sellCost.ToString();
    }

    public void DisplayInfo(ItemInfo info)
    {
        DisplayName(info);
        DisplayDescription(info);
    }

    private void DisplayName(ItemInfo info)
    {
        if (_nameLabel == null)
        {
            return;
        }
        string name = TranslationKeys.Translate(TranslationKeys.GetItemNameKeyFromID(info.ID));
        _nameLabel.text = name;
    }

    private void DisplayDescription(ItemInfo info)
    {
        if (_optionalDescription == null)
        {
            return;
        }
        string description = TranslationKeys.Translate(TranslationKeys.GetDescriptionKeyItemFromID(info.ID));
        _optionalDescription.text = description;
    }

    private void SetMousePosition()
    {
        SetAnchorPointRelativeToMousePosition();
        float scale = _parentCanvasTransform.lossyScale.x;
        // Dividing by the parent's lossy scale turns screen units into canvas units. For example,
        // at scale 2 a cursor at (800,600) becomes (400,300) before the offsets are added.
        _transform.anchoredPosition = (_input.CursorPositionUI / scale) + GetAnchorOffset() + GetCursorOffset();
    }

    private Vector2 GetCursorOffset()
    {
        float x = 0;
        float y = 0;
        if (_anchor.y == _bottomAnchor)
        {
            y = -_cursorSize;
        }
        // Integer division gives 32/2 = 16. The offset is then divided by the parent's localScale,
        // not its lossyScale.
        if (_anchor.x == _leftAnchor)
        {
            x = _cursorSize / 2;
        }
        float scale = _parentCanvasTransform.localScale.x;
        return new Vector2(x, y) / scale;
    }

    private void SetAnchorPointRelativeToMousePosition()
    {
        int horizontalMid = Screen.width / 2;
        int verticalMid = Screen.height / 2;
        // Compares the cursor with the screen midpoint. For example, on a 1920x1080 screen a
        // cursor at (500,700) gets x +1 (960 >= 500) and y -1 (540 <= 700), so the box sits right
        // of and below the cursor.
        int xAnchor = horizontalMid >= _input.CursorPositionUI.x ? _leftAnchor : _rightAnchor;
        int yAnchor = verticalMid <= _input.CursorPositionUI.y ? _bottomAnchor : _topAnchor;
        _anchor = new Vector2Int(xAnchor, yAnchor);
    }

    private Vector2 GetAnchorOffset()
    {
        // Shifts the position by half the rect's width and height in the anchor's directions.
        float x = (_transform.rect.width / 2f) * _anchor.x;
        float y = (_transform.rect.height / 2f) * _anchor.y;
        return new Vector2(x, y);
    }
}

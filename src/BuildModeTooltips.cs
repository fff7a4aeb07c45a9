/*
 * Shows one of four tooltips (building or furniture, build or demolish mode) when a placeable is
 * highlighted, fills it in and sets the cursor type. When the highlight loses focus, it hides all
 * four tooltips and restores the normal cursor. Awake gives each tooltip this RectTransform as the
 * parent canvas whose scale it uses for positioning.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(RectTransform))]
public class BuildModeTooltips : MonoBehaviour
{
    [SerializeField]
    private BuildingTooltip _buildingTooltipDemolishMode = null;

    [SerializeField]
    private BuildingTooltip _buildingTooltipBuildMode = null;

    [SerializeField]
    private BuildingTooltip _furnitureTooltipBuildMode = null;

    [SerializeField]
    private BuildingTooltip _furnitureTooltipDemolishMode = null;

    [Inject]
    private readonly BuildMode _buildMode = null;

    [Inject]
    private readonly SignalBus _signalBus = null;

    private RectTransform _canvasTransform;

    private void Start()
    {
    }

    private void Awake()
    {
        _canvasTransform = GetComponent<RectTransform>();
        _buildingTooltipBuildMode.SetParentTransform(_canvasTransform);
        _buildingTooltipDemolishMode.SetParentTransform(_canvasTransform);
        _furnitureTooltipBuildMode.SetParentTransform(_canvasTransform);
        _furnitureTooltipDemolishMode.SetParentTransform(_canvasTransform);
    }

    private void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so highlights while disabled
        // show nothing.
        _signalBus.Subscribe<PlaceableHighlightedEvent>(DisplayPlaceableTooltip);
        _signalBus.Subscribe<HighlightLostFocusEvent>(DisableAllTooltips);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PlaceableHighlightedEvent>(DisplayPlaceableTooltip);
        _signalBus.Unsubscribe<HighlightLostFocusEvent>(DisableAllTooltips);
    }

    private void DisplayPlaceableTooltip(PlaceableHighlightedEvent highlightedFurnitureEvent)
    {
        DisplayTooltip(highlightedFurnitureEvent.HighlightedPlaceable);
    }

    /// <summary>
    /// A Placeable counts as a building only if it casts to Building. Everything else gets a
    /// furniture tooltip. The demolish mode is read at display time.
    /// </summary>
    private BuildingTooltip GetCorrectBuildingTooltip(Placeable placeable)
    {
        Building building =
            placeable as
            Building;

        if (_buildMode.Demolishing)
        {
            if (building != null)
            {
                return _buildingTooltipDemolishMode;
            }
            return _furnitureTooltipDemolishMode;
        }
        if (building != null)
        {
            return _buildingTooltipBuildMode;
        }

        return _furnitureTooltipBuildMode;

    }

    private void DisplayTooltip(Placeable placeable)
    {
        BuildingTooltip tooltip = GetCorrectBuildingTooltip(placeable);

        // Only the chosen tooltip is activated here. The others are hidden only by
        // DisableAllTooltips.
        tooltip.gameObject.SetActive(true);

        tooltip.DisplayInfo(placeable.Info);

        // In demolish mode the tooltip shows the item's sell cost and the cursor becomes Sell.
        // Otherwise the cursor becomes Click.
        if (_buildMode.Demolishing)
        {
            int itemSellCost = placeable.GetItemSellCost();
            tooltip.DisplaySellCostInformation(itemSellCost);
            _signalBus.Fire(new ChangeCursorUIEvent() {Cursor = CursorUIType.Sell});
        }
        else
        {
            _signalBus.Fire(new ChangeCursorUIEvent() {Cursor = CursorUIType.Click});
        }
    }

    private void DisableAllTooltips()
    {
        _signalBus.Fire(new ChangeCursorUIEvent() {Cursor = CursorUIType.Normal});
        _buildingTooltipBuildMode.gameObject.SetActive(false);
        _buildingTooltipDemolishMode.gameObject.SetActive(false);
        _furnitureTooltipBuildMode.gameObject.SetActive(false);
        _furnitureTooltipDemolishMode.gameObject.SetActive(false);
    }
}

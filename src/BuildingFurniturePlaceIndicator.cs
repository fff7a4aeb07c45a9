/*
 * Shows whether a dragged placeable may go into the building identified by _info: the valid or
 * invalid indicator while dragging, both hidden otherwise. Drag events arrive through the signal
 * bus only while this component is enabled.
 */
using UnityEngine;
using Zenject;

public class BuildingFurniturePlaceIndicator : MonoBehaviour
{
    [SerializeField]
    private ItemInfo _info;

    [SerializeField]
    private GameObject _validIndicator;

    [SerializeField]
    private GameObject _invalidIndicator;

    [Inject]
    private readonly SignalBus _signalBus;

    private void Start()
    {
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<PlaceableDragEvent>(OnModuleDragEvent);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PlaceableDragEvent>(OnModuleDragEvent);
    }

    private void OnModuleDragEvent(PlaceableDragEvent dragEvent)
    {
        // Both stay hidden when nothing is dragged, the event lists no compatible buildings, or
        // the list holds UNASSIGNED.
        if (!dragEvent.IsBeingDragged || dragEvent.CompatibleBuildings == null ||
            Utils.Contains(dragEvent.CompatibleBuildings, ItemID.UNASSIGNED))
        {
            _validIndicator.SetActive(false);
            _invalidIndicator.SetActive(false);
            return;
        }

        _validIndicator.SetActive(IsCorrectBuilding(dragEvent));
        _invalidIndicator.SetActive(!IsCorrectBuilding(dragEvent));
    }

    /// <summary>
    /// ANY matches every building; otherwise this building's ID must be listed.
    /// </summary>
    private bool IsCorrectBuilding(PlaceableDragEvent dragEvent)
    {
        if (Utils.Contains(dragEvent.CompatibleBuildings, ItemID.ANY))
        {
            return true;
        }

        if (Utils.Contains(dragEvent.CompatibleBuildings, _info.ID))
        {
            return true;
        }

        return false;
    }
}

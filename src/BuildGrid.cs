/*
 * Shows a valid or invalid placement indicator on this grid while a placeable is dragged, and
 * hides both when dragging stops. Drag events arrive through the signal bus only while the
 * component is enabled, and each one re-evaluates the check.
 */
using UnityEngine;
using Zenject;

public class BuildGrid : MonoBehaviour
{
    [SerializeField]
    private ItemID _compatibilityType = ItemID.Outside;

    [SerializeField]
    private GameObject _validIndicator;

    [SerializeField]
    private GameObject _invalidIndicator;

    [Inject]
    private readonly SignalBus _signalBus;

    private void Start()
    {
        _validIndicator.SetActive(false);
        _invalidIndicator.SetActive(false);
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
        if (!dragEvent.IsBeingDragged)
        {
            _validIndicator.SetActive(false);
            _invalidIndicator.SetActive(false);
            return;
        }

        _validIndicator.SetActive(IsCorrect(dragEvent));
        _invalidIndicator.SetActive(!IsCorrect(dragEvent));
    }

    /// <summary>
    /// Anything that is not furniture is valid here; furniture is valid only if its compatible
    /// buildings include _compatibilityType, which defaults to Outside.
    /// </summary>
    private bool IsCorrect(PlaceableDragEvent dragEvent)
    {
        if (dragEvent.Placable.Info.Type != ItemType.Furniture)
        {
            return true;
        }

        if (Utils.Contains(dragEvent.CompatibleBuildings, _compatibilityType))
        {
            return true;
        }

        return false;
    }
}

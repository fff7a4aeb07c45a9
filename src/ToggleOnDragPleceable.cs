/*
 * Raises UnityEvents assigned in the inspector when a placeable whose Info.ID is in _idsToCompare
 * starts or stops being dragged. Drags of other items, and every drag when the list is empty, are
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

public class ToggleOnDragPleceable : MonoBehaviour
{
    [SerializeField] private List<ItemID> _idsToCompare;
    [SerializeField] private UnityEvent _onStartDrag;
    [SerializeField] private UnityEvent _onEndDrag;

    [Inject] private readonly SignalBus _signalBus = null;

    private void OnEnable()
    {
        _signalBus.Subscribe<PlaceableDragEvent>(Toggle);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<PlaceableDragEvent>(Toggle);
    }

    private void Toggle(PlaceableDragEvent onDragEvent)
    {
        var success = false;

        foreach (var id in _idsToCompare)
        {
            if (id == onDragEvent.Placable.Info.ID)
            {
                success = true;
                break;
            }
        }

        if (!success)
            return;
        
        // IsBeingDragged true invokes _onStartDrag and false invokes _onEndDrag, so exactly one of
        // them fires for each matching event.
        if(onDragEvent.IsBeingDragged)
            _onStartDrag.Invoke();

        if (!onDragEvent.IsBeingDragged)
            _onEndDrag.Invoke();
    }
}

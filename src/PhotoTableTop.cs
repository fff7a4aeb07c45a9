/*
 * Makes objects resting on the table top move with it by parenting whatever collides with it and
 * detaching it on exit. A placeable drag turns this off until the drag is cancelled.
 */
using System;
using UnityEngine;
using Zenject;

public class PhotoTableTop : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus = null;

    private bool _bindingEnabled = true;
    
    private void OnEnable()
    {
        _signalBus.Subscribe<PlaceableDragEvent>(DisableBindingItemToTableTop);
        _signalBus.Subscribe<CancelDragEvent>(EnableBindingItemToTableTop);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PlaceableDragEvent>(DisableBindingItemToTableTop);
        _signalBus.Unsubscribe<CancelDragEvent>(EnableBindingItemToTableTop);
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        // Skipping objects already parented here avoids reparenting on repeated contacts.
        if (collision.gameObject.transform.parent == gameObject.transform || !_bindingEnabled)
        {
            return;
        }
        
        collision.gameObject.transform.SetParent(gameObject.transform);
    }

    private void OnCollisionExit(Collision collision)
    {
        // On exit, any parented object is detached to the scene root, including one whose parent
        // is not this table top.
        if (collision.gameObject.transform.parent == null || !_bindingEnabled)
        {
            return;
        }
        
        collision.gameObject.transform.SetParent(null);
    }

    private void EnableBindingItemToTableTop()
    {
        _bindingEnabled = true;
    }
    
    private void DisableBindingItemToTableTop()
    {
        _bindingEnabled = false;
    }
}

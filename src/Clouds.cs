/*
 * Keeps this object at the main camera's position every frame while enabled. A ToggleCloudsEvent
 * switches following and the listed objects on or off together.
 */
using Managers;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class Clouds : MonoBehaviour
{
    [SerializeField] private List<GameObject> _objects = new List<GameObject>();

    [Inject] readonly SignalBus _signalBus;

    private Camera _mainCamera;
    private bool _enabled = true;

    private void OnEnable()
    {
        _signalBus.Subscribe<ToggleCloudsEvent>(Toggle);
        // The camera is looked up again on each enable, since Update reads it every frame.
        _mainCamera = Camera.main;
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<ToggleCloudsEvent>(Toggle);
    }

    private void Update()
    {
        if (_enabled == false) return;
        transform.position = _mainCamera.transform.position;
    }

    private void Toggle(ToggleCloudsEvent myEvent)
    {
        // Repeated events with the same state are ignored.
        if (_enabled == myEvent.Enable) return;
        _enabled = myEvent.Enable;
        foreach (GameObject obj in _objects)
        {
            obj.SetActive(myEvent.Enable);
        }
    }
}

/*
 * Keeps one UI element selected while this screen is active. Selection is cleared on enable, the
 * assigned button is selected whenever nothing is selected, and Start fires a device adoption-list
 * refresh once.
 */
using Code;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComputerSelectUIElement : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    [Inject]
    private readonly SignalBus _signalBus;

    private void OnEnable()
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    private void Start()
    {
        _signalBus.Fire<UpdateListsOfAnimalsToAdoptInDevicesEvent>(new UpdateListsOfAnimalsToAdoptInDevicesEvent(true));
    }

    private void Update()
    {
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
            _button.Select();
    }
}

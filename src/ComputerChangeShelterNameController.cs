/*
 * Shows the shelter name and lets the player edit it in a panel. The label is read from
 * ShelterNameController on enable and then kept current by ShelterNameUpdatedEvent. Applying fires
 * UpdateShelterNameEvent rather than changing the name here, so the label changes only when the
 * update signal comes back.
 */
using TMPro;
using UnityEngine;
using Zenject;

public class ComputerChangeShelterNameController : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ShelterNameController _shelterNameControll;
    
    [SerializeField] private TextMeshProUGUI _shelterName;
    [SerializeField] private TMP_InputField _shelterNameInput; 
    [SerializeField] private GameObject _changeNamePanel;

    private void OnEnable()
    {
        _signalBus.Subscribe<ShelterNameUpdatedEvent>(NameChanged);
        _shelterName.text = _shelterNameControll.AnimalShelterName;
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<ShelterNameUpdatedEvent>(NameChanged);
    }

    private void NameChanged(ShelterNameUpdatedEvent myEvent)
    {
        _shelterName.text = myEvent.Name;
    }
    
    public void ChangeNameButton()
    {
        _shelterNameInput.text = _shelterNameControll.AnimalShelterName;
        _changeNamePanel.SetActive(true);
    }
    
    public void ApplyNameButton()
    {
        // Empty input is ignored, but the panel closes either way.
        if (!string.IsNullOrEmpty(_shelterNameInput.text))
        {
            _signalBus.Fire<UpdateShelterNameEvent>(new UpdateShelterNameEvent(_shelterNameInput.text));
        }
        _changeNamePanel.SetActive(false);
    }
}

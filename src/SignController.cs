/*
 * Shows the shelter name on a TextMeshPro text. It reads the name once at Start and again on each
 * ShelterNameUpdatedEvent while enabled.
 */
using Zenject;
using TMPro;
using UnityEngine;

/// <summary>
/// Wyświetla nazwę schroniska na tablicy
/// </summary>
public class SignController : MonoBehaviour
{

    [Inject]
    private readonly ShelterNameController shelterNameController;

    [Inject]
    private readonly SignalBus signalBus;

    [SerializeField]
    private TextMeshProUGUI text;


    private void OnEnable()
    {
         signalBus.Subscribe<ShelterNameUpdatedEvent>(UpdateName);
    }

    private void OnDisable()
    {
         signalBus.Unsubscribe<ShelterNameUpdatedEvent>(UpdateName);
    }

    void Start()
    {
        // Reading at Start picks up a name that was set before this component subscribed.
        UpdateName();
    }

    private void UpdateName()
    {
        text.text = shelterNameController.AnimalShelterName;
    }
}

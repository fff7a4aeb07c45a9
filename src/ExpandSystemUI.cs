/*
 * Shows the current shelter's expand-ticket count in localized text, filling it from the
 * controller on enable and from each RefreshExpandInformationsEvent. The subscription lasts from
 * Awake to OnDestroy, so updates arrive even while the object is disabled.
 */
using I2.Loc;
using Zenject;
using UnityEngine;

public class ExpandSystemUI : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ExpandSystemController _expandSystemController;
    [Inject] private readonly BuildMode _buildMode;

    [SerializeField] private Localize _expandTicketTxt;
    [SerializeField] private LocalizationParamsManager _expandTicketParams;

    private void Awake()
    {
        _signalBus.Subscribe<RefreshExpandInformationsEvent>(Refresh);
    }

    private void OnEnable()
    {
        // With no shelter selected the text keeps its previous value.
        if(_buildMode.CurrentShelter == ShelterName.None) 
        {
            return;
        }
        Refresh(_expandSystemController.GetExpandArea(_buildMode.CurrentShelter).TotalTickets());
    }

    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<RefreshExpandInformationsEvent>(Refresh);
    }

    private void Refresh(RefreshExpandInformationsEvent myEvent)
    {
        Refresh(myEvent.ExpandTickets);
    }

    private void Refresh(int value)
    {
        // The amount goes in as a parameter, then the ExpandTicket term is reapplied to the text.
        _expandTicketParams.SetParameterValue(TranslationKeys.AmountKey, value.ToString(), true);
        _expandTicketTxt.SetTerm(TranslationKeys.ExpandTicket);
    }
}

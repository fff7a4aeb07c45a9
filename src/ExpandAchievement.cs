/*
 * On each refresh of expansion information, reads the main shelter's expand area and sets a Steam
 * stat to the number of parcels the player has expanded. Nothing is written when the main shelter
 * has no area.
 */
using UnityEngine;
using Zenject;

public class ExpandAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _expandSteamStatName = "EXPANDED AREAS";

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly ExpandSystemController _expandSystem;
    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private void OnEnable()
    {
        _signalBus.Subscribe<RefreshExpandInformationsEvent>(OnExpandArea);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<RefreshExpandInformationsEvent>(OnExpandArea);
    }

    private void OnExpandArea()
    {
        NewExpandArea area = _expandSystem.GetExpandArea(ShelterName.Main);
        if(area == null)
        {
            return;
        }

        // The stat is set to the current parcel count, so repeated refreshes do not add to it.
        _steamCommunicator.SetStat(_expandSteamStatName, area.ExpandedParcellsByPlayerAmount());
    }
}

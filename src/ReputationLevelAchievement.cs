/*
 * Copies the shelter reputation level into a Steam stat each time the reputation is refreshed.
 */
using UnityEngine;
using Zenject;

public class ReputationLevelAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _reputationLevelSteamStatName = "REPUTATION_LEVEL";

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private void OnEnable()
    {
        _signalBus.Subscribe<RefreshShelterReputationEvent>(OnReputationRefresh);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<RefreshShelterReputationEvent>(OnReputationRefresh);
    }

    private void OnReputationRefresh(RefreshShelterReputationEvent myEvent)
    {
        // The level from the event replaces the stat value; it is not added to it.
        _steamCommunicator.SetStat(_reputationLevelSteamStatName, myEvent.Level);
    }
}

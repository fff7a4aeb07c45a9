/*
 * Unlocks the maximum-reputation achievement whenever a reputation refresh reports a level at or
 * above the maximum.
 */
using UnityEngine;
using Zenject;

public class ReputationMaxAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _achievementName = "Reputation_Max";


    /// <summary>
    /// Levels of 5 or more unlock it, so a level above 5 still qualifies.
    /// </summary>
    private int maxLevel = 5;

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
        if(myEvent.Level >= maxLevel)
        {
            _steamCommunicator.SetAchievement(_achievementName);
        }
    }



}

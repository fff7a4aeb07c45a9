/*
 * On every account-state update, writes the available funds to the earnings stat. It also unlocks
 * the bankrupt achievement when funds are exactly zero.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Zarządza osiągnięciem earnings
/// </summary>
public class EarningAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _earningSteamStatName = "EARNED"; 
    
    [UnityEngine.SerializeField]
    private string _bankruptAchievementName = "BANKRUPT";

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private void OnEnable()
    {
        _signalBus.Subscribe<UpdateAccountStateEvent>(OnStatisticsChanged);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<UpdateAccountStateEvent>(OnStatisticsChanged);
    }

    private void OnStatisticsChanged(UpdateAccountStateEvent myEvent)
    {
        _steamCommunicator.SetStat(_earningSteamStatName, myEvent.AvailableFunds);

        // Only an exact zero balance counts; a negative balance does not unlock it.
        if(myEvent.AvailableFunds == 0)
        {
            _steamCommunicator.SetAchievement(_bankruptAchievementName);
        }
    }
}

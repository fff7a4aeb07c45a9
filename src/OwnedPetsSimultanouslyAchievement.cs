/*
 * Sets a Steam stat to the current number of animals in the database. It does this only when a
 * PassActionEvent carries the configured refreshing action, which defaults to Adopted.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Aktualizuje statystykę liczby zwierząt posiadanych jednocześnie w schronisku
/// </summary>
public class OwnedPetsSimultanouslyAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _steamOwnedPetsStatName = "OWNED_PETS";

    /// <summary>
    /// Changing this in the inspector changes which action triggers the refresh; other actions
    /// never update the stat.
    /// </summary>
    [UnityEngine.SerializeField]
    private PlayerAction _refreshingAction = PlayerAction.Adopted;

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly MyAnimalsDataBase _animalsDataBase;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(CheckAnimalsAmount);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(CheckAnimalsAmount);
    }

    private void CheckAnimalsAmount(PassActionEvent playerAction)
    {
        if(playerAction.Action != _refreshingAction)
        {
            return;
        }

        // Writes the current count, not a maximum, so the value sent reflects the animals held at
        // that moment.
        _steamCommunicator.SetStat(_steamOwnedPetsStatName, _animalsDataBase.GetAnimalsCount());
    }
}

/*
 * Each time a building is built, sets a Steam stat to the number of decorations the shelter
 * database currently reports. The stat holds a total read from the database, not a count of
 * purchase events.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Zarządza osiągnięciem dekoratora. Aktualizuje statystykę liczby zakupionych dekoracji
/// </summary>
public class DecorationAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _achievementName = "Decorations";

    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    [Inject]
    private readonly ShelterDatabase _shelter;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(OnDecorationBuy);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(OnDecorationBuy);
    }

    private void OnDecorationBuy(PassActionEvent myEvent)
    {
        if(myEvent.Action != PlayerAction.BuildingBuilt)
        {
            return;
        }

        // Any BuildingBuilt action refreshes the stat, whether or not the new building is a
        // decoration.
        _steamCommunicator.SetStat(_achievementName, _shelter.GetAmountOfDecorations());
    }
}

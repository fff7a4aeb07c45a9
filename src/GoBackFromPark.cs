/*
 * Acts as the detection action for leaving the park: it raises a confirmation notification whose
 * OK button asks ParkManager to return to the main scene, so nothing changes until the player
 * confirms.
 */
using UnityEngine;
using Zenject;

public class GoBackFromPark : MonoBehaviour, IPerformable
{
    [Inject] private readonly ParkManager _parkManager = null;
    [Inject] private readonly SignalBus _signalBus = null;

    public void Perform()
    {
        AskForTeleport();
    }

    private void AskForTeleport()
    {
        _signalBus.Fire(new CreateNotificationEvent()
        {
            TitleKey = TranslationKeys.Warning,
            NotificationKey = TranslationKeys.GetBackFromHorseYard, 
            PositiveButtonKey = TranslationKeys.OK2, 
            PositiveAction = GetBackFromPark
        });
    }

    private void GetBackFromPark()
    {
        _parkManager.ReturnToMainScene();
    }
}

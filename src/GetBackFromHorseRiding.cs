/*
 * Performing it shows a warning notification; only its positive button runs the callback that
 * makes the horse-riding scene manager return to the main scene.
 */
using UnityEngine;
using Zenject;

public class GetBackFromHorseRiding : MonoBehaviour, IPerformable
{
    [Inject] private readonly HorseRidingSceneManager _horseRidingSceneManager = default;
    [Inject] private readonly SignalBus _signalBus = default;

    public void Perform()
    {
        AskForTeleport();
    }

    private void AskForTeleport()
    {
        // Nothing changes scene until the player confirms; the return runs as PositiveAction.
        _signalBus.Fire(new CreateNotificationEvent()
        {
            TitleKey = TranslationKeys.Warning,
            NotificationKey = TranslationKeys.GetBackFromHorseYard,
            PositiveButtonKey = TranslationKeys.OK2,
            PositiveAction = GetBackFromHorseRidingScene,
        });
    }

    private void GetBackFromHorseRidingScene()
    {
        _horseRidingSceneManager.ReturnToMainScene();
    }
}

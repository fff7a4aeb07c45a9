/*
 * Acts as the detection action for entering the park: it asks for confirmation, then on OK either
 * shows an info-only notice when saving is locked, or snapshots the photo data and hands control
 * to ParkManager to save and load the park scene.
 */
using UnityEngine;
using Zenject;

public class GoToPark : MonoBehaviour, IPerformable
{
    [Inject] private readonly ParkManager _parkManager = null;
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly GameplaySettings _gameplaySettings = null;
    [Inject] private readonly PhotosDatabase _photosDatabase = null;
    [Inject] private readonly SaveLoadPhotosManager _saveLoadPhotos = null;

    public void Perform()
    {
        AskForTeleport();
    }

    private void AskForTeleport()
    {
        _signalBus.Fire(new CreateNotificationEvent()
        {
            TitleKey = TranslationKeys.Warning,
            NotificationKey = TranslationKeys.MoveToPark, 
            PositiveButtonKey = TranslationKeys.OK, 
            PositiveAction = MoveToPark
        });
    }

    private void MoveToPark()
    {
        // While saves are locked the move is refused, and the notice has a positive button only,
        // so it offers no way to retry.
        if (_gameplaySettings.BlockedSave.Locked)
        {
            _signalBus.Fire(new CreateNotificationEvent()
            {
                TitleKey = TranslationKeys.Warning,
                NotificationKey = TranslationKeys.CantSaveBeforeExitingYourShelter,
                PositiveButtonKey = TranslationKeys.OK2,
                PositiveAnswerOnly = true
            }); 
            
            return;
        }

        // Photo data is captured before the scene change, so ParkManager still has it when saving
        // inside the park.
        _parkManager.PhotoSaveDatas = _saveLoadPhotos.GetPhotoSaveDatas(_photosDatabase.GetPhotos());
        _parkManager.MoveToParkScene();
    }
}

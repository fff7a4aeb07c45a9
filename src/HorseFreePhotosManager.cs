/*
 * Runs once injection is done. If the horse riding scene manager has no photo data yet, it loads
 * the save's photos, naming them by the start-up load file without its extension.
 */
using System.IO;
using UnityEngine;
using Zenject;

public class HorseFreePhotosManager : MonoBehaviour
{
    [Inject] private readonly HorseRidingSceneManager _sceneManager;
    [Inject] private readonly SaveLoadPhotosManager _photosManager;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;

    [Inject]
    private void Initialize()
    {
        if (_sceneManager.PhotoSaveDatas == null)
        {
            var photoInfos = _photosManager.LoadPhotos(_saveLoadGameManager.SaveData.PhotoInfoSave,
                Path.GetFileNameWithoutExtension(_saveLoadGameManager.FilePathToloadOnStart));

            // When no photos load, the scene manager's photo data stays unset.
            if (photoInfos == null)
            {
                return;
            }
        
            _sceneManager.SetPhotoDatas(_photosManager.GetPhotoSaveDatas(photoInfos));   
        }
    }

}

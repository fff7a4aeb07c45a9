/*
 * Carries the game state across a trip to the horse-riding scene and back. MoveToHorseRidingScene
 * saves the game, keeps the returned SaveData and loads the riding scene. While in that scene,
 * SetCurrentMountedHorse records the ridden animal, and SaveHorseScene or ReturnToMainScene write
 * that horse's current info back into the held SaveData. ReturnToMainScene hands SaveData to the
 * save manager, loads the main scene and then clears SaveData and the mounted animal. Both of
 * those methods dereference SaveData, so they rely on MoveToHorseRidingScene having succeeded
 * first.
 */
using System.Collections.Generic;
using Zenject;

public class HorseRidingSceneManager
{
    [Inject] private readonly SaveLoadGameManager _saveLoadManager;
    [Inject] private readonly CustomSceneManager _sceneManager;
    [Inject] private readonly SaveLoadPhotosManager _photosManager;
    [Inject] private readonly Logger _logger;
    
    public SaveData SaveData { get; set; } = null;
    public List<PhotoSaveData> PhotoSaveDatas { get; set; } = null;
    public AnimalInfo _mountedAnimal = null;

    public void MoveToHorseRidingScene()
    {
        SaveData = _saveLoadManager.SaveGame("");
        // When saving fails, no scene is loaded and SaveData stays null.
        if (SaveData == null)
        {
            _logger.Log(UnityEngine.LogType.Warning, "Save Load Game Manager", this,
                "Couldn't save the game trying to move to Horse Free Run", "", "MoveToHorseRidingScene");
            return;
        }

        _logger.Log(UnityEngine.LogType.Log, "Horse Free Run", this,
            "Started moving to Horse Free Run", "", "MoveToHorseRidingScene");
        _sceneManager.LoadSceneAsync(SceneName.HorseRiding);
    }

    public void ReturnToMainScene()
    {
        // The mounted horse's AnimalSave entry is refreshed before the free-run info is built, so
        // the data loaded in the main scene carries the horse's latest state.
        RefreshInfoAboutHorse();
        SaveData.HorseFreeRunSaveInfo = new HorseFreeRunSaveInfo(_mountedAnimal, false);
        
        _saveLoadManager.SetupSaveDataToLoad(SaveData);
        _sceneManager.LoadSceneAsync(SceneName.Main);

        // SaveData is cleared only after it has been handed to SetupSaveDataToLoad, so a later
        // trip needs a new MoveToHorseRidingScene.
        SaveData = null;
        _mountedAnimal = null;
        _logger.Log(UnityEngine.LogType.Log, "Horse Free Run", this,
            "Moved back to shelter", "", "ReturnToMainScene");
    }

    public void SetCurrentMountedHorse(AnimalInfo animal)
    {
        if (animal == null)
        {
            _logger.Log(UnityEngine.LogType.Warning, "Horse Free Run", this,
                "Tried assigning mounted horse, but the animal is null", "", "SetCurrentMountedHorse");
            return;
        }
   
        _logger.Log(UnityEngine.LogType.Log, "Horse Free Run", this,
            "Assigned mounted horse", "", "SetCurrentMountedHorse");
        _mountedAnimal = animal;
    }

    public void SetPhotoDatas(List<PhotoSaveData> photos)
    {
        PhotoSaveDatas = photos;
    }

    public void ClearPhotos()
    {
        PhotoSaveDatas = null;
    }

    public SaveData GetSaveData()
    {
        return SaveData;
    }

    /// <summary>
    /// Rebuilds every AnimalSave entry whose Key matches the mounted horse but keeps that entry's
    /// saved Pos and Rot. For example, an entry at position p with rotation r is replaced by new
    /// AnimalSaveInfo(_mountedAnimal, 0) and then gets p and r back. With no mounted horse, nothing
    /// changes.
    /// </summary>
    public void RefreshInfoAboutHorse()
    {
        if (_mountedAnimal == null) return;
        
        var saves = SaveData.AnimalSave;
        for (int i = 0; i < saves.Length; i++)
        {
            var animal = saves[i];
            var newPos = animal.Pos;
            var newRot = animal.Rot;
            if (animal.Key == _mountedAnimal.Key)
            {
                SaveData.AnimalSave[i] = new AnimalSaveInfo(_mountedAnimal, 0);
                SaveData.AnimalSave[i].Pos = newPos;
                SaveData.AnimalSave[i].Rot = newRot;
            }
        }
    }

    public void SaveHorseScene(string fileName)
    {
        _logger.Log(UnityEngine.LogType.Log, "Save Load Game Manager", this,
            "Saving at Horse Scene", "", "SaveHorseScene");
        // The current scene is saved before the horse data and photos are written.
        _sceneManager.SaveCurrentScene();
        
        RefreshInfoAboutHorse();
        SaveData.HorseFreeRunSaveInfo = new HorseFreeRunSaveInfo(_mountedAnimal, true);
        _photosManager.SavePhotos(PhotoSaveDatas, fileName);
    }
}

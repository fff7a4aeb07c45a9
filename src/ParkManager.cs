/*
 * Carries state between the main scene and the park. MoveToParkScene saves the game, records the
 * taken animal and the player in the save and loads the park. SaveParkScene and ReturnToMainScene
 * refresh the taken animal's save entry from the live animal and rewrite the park section.
 * SaveData is set by MoveToParkScene and cleared by ReturnToMainScene, so both later methods need
 * a move to have happened first.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ParkManager
{
    [Inject] private readonly SaveLoadGameManager _saveLoadManager = null;
    [Inject] private readonly CustomSceneManager _sceneManager = null;
    [Inject] private readonly SaveLoadPhotosManager _photosManager = null;
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly Logger _logger = null;
    
    /// <summary>
    /// Filled by GoToPark before the move and written out by SaveParkScene.
    /// </summary>
    public List<PhotoSaveData> PhotoSaveDatas { get; set; } = null;
    
    public SaveData SaveData { get; set; } = null;
    private AnimalInfo _takenAnimal = null;
    private PlayerInfo _playerInfo = null;

    public void MoveToParkScene()
    {
        SaveData = _saveLoadManager.SaveGame("");

        // When the save fails, no park info is written and the scene is not loaded.
        if (SaveData == null)
        {
            _logger.Log(LogType.Exception, "Save Load Game Manager", this, "Couldn't save the game trying to move to Park");
            return;
        }

        // The third argument is false here and on return, and true only in SaveParkScene.
        SaveData.ParkSaveInfo = new ParkSaveInfo(_takenAnimal, _playerInfo, false);

        _logger.Log(LogType.Log, "Park", this, "Started moving to Park");

        _sceneManager.LoadSceneAsync(SceneName.Park);
    }

    public void SetAnimalTakenToPark(AnimalInfo animal)
    {
        if (animal == null)
        {
            return;
        }
        
        _takenAnimal = animal;
    }

    public void AssignPlayer(PlayerInfo player)
    {
        _playerInfo = player;
    }

    public void ReturnToMainScene()
    {
        RefreshInfoAbouTakenAnimal(_takenAnimal);
        
        SaveData.ParkSaveInfo = new ParkSaveInfo(_takenAnimal, _playerInfo, false);
        _saveLoadManager.SetupSaveDataToLoad(SaveData);
        _sceneManager.LoadSceneAsync(SceneName.Main);
        
        SaveData = null;
    }

    public void RefreshInfoAbouTakenAnimal(AnimalInfo takenAnimal)
    {
        if (takenAnimal == null)
        {
            return;
        }
        
        AnimalSaveInfo[] animalSaveInfos = SaveData.AnimalSave;

        // Every entry with the animal's key is replaced by a fresh record of the live animal that
        // keeps the old Id, Pos and Rot, so the main-scene position survives while the rest of the
        // state comes from the park.
        for (int i = 0; i < animalSaveInfos.Length; i++)
        {
            AnimalSaveInfo animal  = animalSaveInfos[i];
            ExtraSaveType.SaveVector3 position = animal.Pos;
            ExtraSaveType.SaveQuaternion rotation = animal.Rot;

            if (animal.Key == takenAnimal.Key)
            {
                SaveData.AnimalSave[i] = new AnimalSaveInfo(takenAnimal, animalSaveInfos[i].Id);
                SaveData.AnimalSave[i].Pos = position;
                SaveData.AnimalSave[i].Rot = rotation;
            }
        }
    }

    public SaveData GetSaveData()
    {
        return SaveData;
    }

    public void SaveParkScene(string fileName)
    {
        _logger.Log(LogType.Log, "Save Load Game Manager", this, "Saving at Park");
        
        _sceneManager.SaveCurrentScene();
        
        RefreshInfoAbouTakenAnimal(_takenAnimal);
        SaveData.ParkSaveInfo = new ParkSaveInfo(_takenAnimal, _playerInfo, true);
        _photosManager.SavePhotos(PhotoSaveDatas, fileName);
    }
}

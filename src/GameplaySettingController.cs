/*
 * Keeps the injected gameplay and animal settings in step with SignalBus signals and with the save
 * data held by SaveLoadGameManager. While the component is enabled, each toggle signal writes one
 * flag into GameplaySettings or AnimalSetting, and the save-block signal adds or removes a reason
 * in GameplaySettings.BlockedSave. SaveGameEvent copies the current flags, the start animal and
 * the difficulty into SaveData, and LoadGameplaySettings copies them back the other way. Both
 * directions read and write the same SaveData object, so SaveData must already hold loaded values
 * before LoadGame runs.
 */
using UnityEngine;
using Zenject;

public class GameplaySettingController : MonoBehaviour
{
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly AnimalSetting _animalSetting;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoadManager;
    [Inject] private readonly GameDifficulty _gameDifficulty;

    /// <summary>
    /// Handlers are attached only while the component is enabled. Each one is removed by the
    /// matching line in OnDisable with the same method group, so a new signal must be added to both
    /// lists.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<ToggleInfinityFoodAndWaterEvent>(SetInfinityFoodAndWater);
        _signalBus.Subscribe<ToggleThrowingOutEvent>(SetThrowingUp);
        _signalBus.Subscribe<ToggleBlockEnterBuildModeEvent>(BlockBuildMode);
        _signalBus.Subscribe<ToggleBlockExpandTerrainEvent>(BlockExpandTerrain);
        _signalBus.Subscribe<ToggleBlockAnimalDiseaseEvent>(BlockAnimalDisease);
        _signalBus.Subscribe<ToggleAnimalAlwaysHungryThirstyEvent>(SetAlwaysHungryThirsty);
        _signalBus.Subscribe<ToggleAnimalAlwaysCleanEvent>(SetAlwaysAnimalClean);
        _signalBus.Subscribe<ToggleBlockDemolishingEvent>(ToggleBlockDemolishing);
        _signalBus.Subscribe<ToggleBlockSaveGameEvent>(BlockSavingGame);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
        _signalBus.Subscribe<LoadGameplaySettings>(LoadGame);
        _signalBus.Subscribe<ToggleBlockCancelAdEvent>(BlockCancelAd);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<ToggleInfinityFoodAndWaterEvent>(SetInfinityFoodAndWater);
        _signalBus.Unsubscribe<ToggleThrowingOutEvent>(SetThrowingUp);
        _signalBus.Unsubscribe<ToggleBlockEnterBuildModeEvent>(BlockBuildMode);
        _signalBus.Unsubscribe<ToggleBlockExpandTerrainEvent>(BlockExpandTerrain);
        _signalBus.Unsubscribe<ToggleBlockAnimalDiseaseEvent>(BlockAnimalDisease);
        _signalBus.Unsubscribe<ToggleAnimalAlwaysHungryThirstyEvent>(SetAlwaysHungryThirsty);
        _signalBus.Unsubscribe<ToggleAnimalAlwaysCleanEvent>(SetAlwaysAnimalClean);
        _signalBus.Unsubscribe<ToggleBlockDemolishingEvent>(ToggleBlockDemolishing);
        _signalBus.Unsubscribe<ToggleBlockSaveGameEvent>(BlockSavingGame);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
        _signalBus.Unsubscribe<LoadGameplaySettings>(LoadGame);
        _signalBus.Unsubscribe<ToggleBlockCancelAdEvent>(BlockCancelAd);
    }

    /// <summary>
    /// Only fills the in-memory SaveData and writes nothing out. Some save fields have other names
    /// than the settings they hold: RunMission stores ShowIntroductionMissions and InfinteMoney
    /// stores InfinityMoney. LoadGame reads the same pairs back, so a rename must change both
    /// methods.
    /// </summary>
    private void SaveGame()
    {
        _saveLoadManager.SaveData.GameplaySetting.InfinityFillingAndSprinkling = _gameplaySettings.InfinityFillingAndSprinkling;
        _saveLoadManager.SaveData.GameplaySetting.ThrowingOutItems = _gameplaySettings.ThrowingOutItems;
        _saveLoadManager.SaveData.GameplaySetting.BlockedEnterBuildMode = _gameplaySettings.BlockedEnterBuildMode;
        _saveLoadManager.SaveData.GameplaySetting.BlockExpandTerrain = _gameplaySettings.BlockExpandTerrain;
        _saveLoadManager.SaveData.GameplaySetting.BlockDemolishing = _gameplaySettings.BlockDemolishing;
        _saveLoadManager.SaveData.GameplaySetting.AnimalAlwaysHungryThirsty = _animalSetting.AnimalAlwaysHungryThirsty;
        _saveLoadManager.SaveData.GameplaySetting.AnimalAlwaysClean = _animalSetting.AnimalAlwaysClean;
        _saveLoadManager.SaveData.GameplaySetting.BlockAnimalDisease = _gameplaySettings.BlockAnimalDisease;
        _saveLoadManager.SaveData.GameplaySetting.BlockCancelAd = _gameplaySettings.BlockCancelAd;
        _saveLoadManager.SaveData.GameplaySetting.AchievementsAllowed = _gameplaySettings.AchievementsAllowed;

        // The enum is stored by its name, so AnimalType.None becomes the string "None", which
        // LoadGame turns back with Enum.Parse.
        _saveLoadManager.SaveData.GameplaySetting.AnimalOnStart = _gameplaySettings.AnimalOnStart.ToString();
        _saveLoadManager.SaveData.GameplaySetting.RunMission = _gameplaySettings.ShowIntroductionMissions;
        _saveLoadManager.SaveData.GameplaySetting.ShowPopups = _gameplaySettings.ShowPopups;
        _saveLoadManager.SaveData.GameplaySetting.FreePlay = _gameplaySettings.FreePlay;
        _saveLoadManager.SaveData.GameplaySetting.InfinteMoney = _gameplaySettings.InfinityMoney;
        _saveLoadManager.SaveData.GameplaySetting.MaxReputation = _gameplaySettings.MaxReputation;

        _saveLoadManager.SaveData.GameDifficulty = _gameDifficulty.CurrentDifficulty;
    }

    /// <summary>
    /// Public and also subscribed to LoadGameplaySettings, so it can be called directly once
    /// SaveData holds the loaded values.
    /// </summary>
    public void LoadGame()
    {
        // Clears every save-lock reason first, so a lock held before loading does not carry over
        // into the loaded game.
        _gameplaySettings.BlockedSave.RemoveAllReason();

        _gameplaySettings.InfinityFillingAndSprinkling = _saveLoadManager.SaveData.GameplaySetting.InfinityFillingAndSprinkling;
        _gameplaySettings.ThrowingOutItems = _saveLoadManager.SaveData.GameplaySetting.ThrowingOutItems;
        // Entering build mode is always unlocked after a load. SaveGame writes
        // BlockedEnterBuildMode, but this method does not read it back.
        _gameplaySettings.BlockedEnterBuildMode = false;
        _gameplaySettings.BlockExpandTerrain = _saveLoadManager.SaveData.GameplaySetting.BlockExpandTerrain;
        _gameplaySettings.BlockDemolishing = _saveLoadManager.SaveData.GameplaySetting.BlockDemolishing;
        _animalSetting.AnimalAlwaysHungryThirsty = _saveLoadManager.SaveData.GameplaySetting.AnimalAlwaysHungryThirsty;
        _animalSetting.AnimalAlwaysClean = _saveLoadManager.SaveData.GameplaySetting.AnimalAlwaysClean;
        _gameplaySettings.BlockAnimalDisease = _saveLoadManager.SaveData.GameplaySetting.BlockAnimalDisease;
        _gameplaySettings.BlockCancelAd = _saveLoadManager.SaveData.GameplaySetting.BlockCancelAd;
        _gameplaySettings.AchievementsAllowed = _saveLoadManager.SaveData.GameplaySetting.AchievementsAllowed;

        _gameplaySettings.ShowIntroductionMissions = _saveLoadManager.SaveData.GameplaySetting.RunMission;
        _gameplaySettings.ShowPopups = _saveLoadManager.SaveData.GameplaySetting.ShowPopups;
        // Enum.Parse throws when the stored string is null or is not an AnimalType name, which
        // stops the rest of the load, including the difficulty below.
        _gameplaySettings.AnimalOnStart = (AnimalType)System.Enum.Parse(typeof(AnimalType), _saveLoadManager.SaveData.GameplaySetting.AnimalOnStart);
        _gameplaySettings.FreePlay = _saveLoadManager.SaveData.GameplaySetting.FreePlay;
        _gameplaySettings.InfinityMoney = _saveLoadManager.SaveData.GameplaySetting.InfinteMoney;
        _gameplaySettings.MaxReputation = _saveLoadManager.SaveData.GameplaySetting.MaxReputation;

        // A save whose GameDifficulty is null leaves the current difficulty unchanged instead of
        // passing null to SetDifficulty.
        if (_saveLoadManager.SaveData.GameDifficulty != null)
            _gameDifficulty.SetDifficulty(_saveLoadManager.SaveData.GameDifficulty);
    }

    private void SetInfinityFoodAndWater(ToggleInfinityFoodAndWaterEvent myEvent)
    {
        _gameplaySettings.InfinityFillingAndSprinkling = myEvent.Enable;
    }

    private void SetThrowingUp(ToggleThrowingOutEvent myEvent)
    {
        _gameplaySettings.ThrowingOutItems = myEvent.Enable;
    }

    private void BlockBuildMode(ToggleBlockEnterBuildModeEvent myEvent)
    {
        // This signal carries its flag in Lock, while the terrain, demolishing and disease signals
        // use Block and the others use Enable.
        _gameplaySettings.BlockedEnterBuildMode = myEvent.Lock;
    }

    private void BlockExpandTerrain(ToggleBlockExpandTerrainEvent myEvent)
    {
        _gameplaySettings.BlockExpandTerrain = myEvent.Block;
    }

    private void ToggleBlockDemolishing(ToggleBlockDemolishingEvent myEvent)
    {
        _gameplaySettings.BlockDemolishing = myEvent.Block;
    }

    private void SetAlwaysHungryThirsty(ToggleAnimalAlwaysHungryThirstyEvent myEvent)
    {
        _animalSetting.AnimalAlwaysHungryThirsty = myEvent.Enable;
    }

    private void SetAlwaysAnimalClean(ToggleAnimalAlwaysCleanEvent myEvent)
    {
        _animalSetting.AnimalAlwaysClean = myEvent.Enable;
    }

    private void BlockAnimalDisease(ToggleBlockAnimalDiseaseEvent myEvent)
    {
        _gameplaySettings.BlockAnimalDisease = myEvent.Block;
    }

    /// <summary>
    /// Reason None is ignored, so it is never added to or removed from the lock list. Lock true
    /// adds one entry and Lock false removes one entry. BlockSave keeps duplicates, so a reason
    /// locked twice needs two unlock signals before saving is free again.
    /// </summary>
    private void BlockSavingGame(ToggleBlockSaveGameEvent myEvent)
    {
        if (myEvent.Reason == BlockSavingReason.None)
            return;

        if (!myEvent.Lock)
        {
            _gameplaySettings.BlockedSave.RemoveReason(myEvent.Reason);
        }

        if (myEvent.Lock)
        {
            _gameplaySettings.BlockedSave.AddReason(myEvent.Reason);
        }
    }

    private void BlockCancelAd(ToggleBlockCancelAdEvent myEvent)
    {
        // The event's Enable field drives the block flag: Enable true sets BlockCancelAd to true,
        // which SaveGame then stores.
        _gameplaySettings.BlockCancelAd = myEvent.Enable;
    }
}

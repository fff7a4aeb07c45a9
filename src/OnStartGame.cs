/*
 * Prepares a scene at game start. For a new game only, Awake keeps the enclosure of the chosen
 * starting animal and destroys the other one. Zenject calls Initialize, which resets gameplay and
 * animal flags to free-play values in any scene. In the Main scene it then either destroys the
 * starting buildings and loads the save, or fires the new-game events. A PrepareDLCBuildings
 * signal removes the horse starting building when the save is a horse save.
 */
using Sirenix.OdinInspector;

using UnityEngine;

using Zenject;

public class OnStartGame : MonoBehaviour, IInitializable
{
	/// <summary>
	/// Exactly one of the two enclosures survives a new game; for a saved game, Initialize destroys
	/// both.
	/// </summary>
	[SerializeField, Required, FoldoutGroup("Helpers")] private Building _catEnclosure;
	[SerializeField, Required, FoldoutGroup("Helpers")] private Building _dogEnclosure;
	[SerializeField, Required, FoldoutGroup("Helpers")] private GameObject _buildingOnStartMain;
	/// <summary>
	/// Destroyed only by DestroyHorseBuildings, never in Awake or Initialize.
	/// </summary>
	[SerializeField, Required, FoldoutGroup("Helpers")] private GameObject _buildingOnStartHorses;
	[SerializeField, Required, FoldoutGroup("Helpers")] private GameObject _decorationOnStart;

	[Inject] private readonly GameplaySettings _gameplaySettings;
	[Inject] private readonly GameDifficulty _gameDifficulty;
	[Inject] private readonly SignalBus _signalBus;
	[Inject] private readonly AnimalSetting _animalSetting;
	[Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
	[Inject] private readonly Logger _logger;
	[Inject] private readonly DLCManager _dlcManager;

	private void OnEnable()
	{
		_signalBus.Subscribe<PrepareDLCBuildings>(DestroyHorseBuildings);
	}

	private void OnDisable()
	{
		_signalBus.Unsubscribe<PrepareDLCBuildings>(DestroyHorseBuildings);
	}

	private void Awake()
	{
		// Unity calls Awake even when this component is disabled, so this check keeps a disabled
		// instance from touching the enclosures.
		if (enabled == false)
		{
			return;
		}
		if (_saveLoadGameManager.IsGameSaved())
		{
			return;
		}
		// Any starting animal other than Cat, Dog included, takes the dog branch.
		if (_gameplaySettings.AnimalOnStart == AnimalType.Cat)
		{
			_catEnclosure.gameObject.SetActive(true);
			_dogEnclosure.gameObject.SetActive(false);
			// DestroyImmediate removes the object at once rather than at the end of the frame, so
			// the null checks in Initialize already see it gone.
			DestroyImmediate(_dogEnclosure.gameObject);
			_catEnclosure.PrepareToUse();
		}
		else
		{
			_catEnclosure.gameObject.SetActive(false);
			_dogEnclosure.gameObject.SetActive(true);
			DestroyImmediate(_catEnclosure.gameObject);
			_dogEnclosure.PrepareToUse();
		}
	}

	public void Initialize()
	{
		if (enabled == false)
		{
			return;
		}

		_logger.Log(LogType.Log, "On Start Game", this, "Start Game");

		// These resets run in every scene, for saved and new games alike, before the scene check
		// below.
		_animalSetting.AnimalAlwaysClean = false;
		_animalSetting.AnimalAlwaysHungryThirsty = false;
		_gameplaySettings.BlockedEnterBuildMode = false;
		_gameplaySettings.BlockAnimalDisease = false;
		_gameplaySettings.DuringTutorial = false;
		_gameplaySettings.FreePlay = true;
		_gameplaySettings.BlockedSave.RemoveAllReason();
		_gameplaySettings.ThrowingOutItems = true;
		_signalBus.Fire(new ToggleHumansEvent { Lock = false });
		_signalBus.Fire(new ToggleBlockAnimalDiseaseEvent { Block = false });


		if (Constants.CompareToCurrentScene(SceneName.Main) == false)
		{
			return;
		}

		if (_saveLoadGameManager.IsGameSaved())
		{
			// Unity treats a destroyed object as false here, so the enclosure removed in Awake is
			// skipped. When a save exists, Awake returned early, so both enclosures are still
			// present and both are destroyed.
			if (_dogEnclosure)
			{
				DestroyImmediate(_dogEnclosure.gameObject);
			}
			if (_catEnclosure)
			{
				DestroyImmediate(_catEnclosure.gameObject);
			}
			DestroyImmediate(_buildingOnStartMain);
			DestroyImmediate(_decorationOnStart);

			_logger.Log(LogType.Log, "On Start Game", this, "Start Loading");
			// CleanSavePath runs only after LoadGameOnStart returns.
			_saveLoadGameManager.LoadGameOnStart();
			_saveLoadGameManager.CleanSavePath(true);
			_logger.Log(LogType.Log, "On Start Game", this, "Loading Finished");
		}
		else
		{
			_signalBus.Fire<NewGameStartedEvent>();
			_logger.Log(LogType.Log, "On Start Game", this, "Finished preparing new game");
			_signalBus.Fire(new PassActionEvent { Action = PlayerAction.StartedNewGame });
			// Horse-DLC games get StartedNewGameWithHorses in addition to StartedNewGame, and in
			// that order.
			if (_dlcManager.IsDLCAvailable(DLCName.Horses))
			{
				_signalBus.Fire(new PassActionEvent { Action = PlayerAction.StartedNewGameWithHorses });
			}
			_logger.Log(LogType.Log, "On Start Game", this, "New game started.", GetGameplaySettingsForLog());
		}
	}

	private string GetGameplaySettingsForLog()
	{
		// Returns "Enabled" or "Disabled"; together with the icon helper, InfinityMoney true gives
		// "[X] Infinite Money: Enabled".
		string GetGameplaySettingStateForLog(bool state)
		{
			if (state == false) { return "Disabled"; }
			else { return "Enabled"; }
		}
		string GetGameDifficultyStateForLog(float state)
		{
			// A PriceMultiplier of 1.5 is written as "[ 1.5 ]", formatted with the current
			// culture.
			return $"[ {state} ]";
		}
		string GetGameplaySettingStateIconForLog(bool state)
		{
			if (state == false) { return "[ ]"; }
			else { return "[X]"; }
		}
		// If either dependency is missing, the fixed text is returned instead of a partial
		// summary.
		if (_gameplaySettings == null || _gameDifficulty == null) { return "Settings NULL"; }
		string log =
		"Gameplay Settings:" +
		"\n" + GetGameplaySettingStateIconForLog(_gameplaySettings.InfinityMoney) + " Infinite Money: " + GetGameplaySettingStateForLog(_gameplaySettings.InfinityMoney) +
		"\n" + GetGameplaySettingStateIconForLog(_gameplaySettings.MaxReputation) + " Max Reputation: " + GetGameplaySettingStateForLog(_gameplaySettings.MaxReputation) +
		"\n" + GetGameplaySettingStateIconForLog(_gameplaySettings.ShowIntroductionMissions) + " Introduction Missions: " + GetGameplaySettingStateForLog(_gameplaySettings.ShowIntroductionMissions) +
		"\n" + GetGameplaySettingStateIconForLog(_gameplaySettings.ShowPopups) + " PopUps: " + GetGameplaySettingStateForLog(_gameplaySettings.ShowPopups) +
		"\n" + GetGameplaySettingStateIconForLog(_gameplaySettings.AchievementsAllowed) + " Achievements: " + GetGameplaySettingStateForLog(_gameplaySettings.AchievementsAllowed) +
		"\nSpeed of animal stats decay: " + GetGameDifficultyStateForLog(_gameDifficulty.NeedChangeMultiplier) +
		"\nFunds multiplier: " + GetGameDifficultyStateForLog(_gameDifficulty.BaseGrantsMultiplier) +
		"\nDonation multiplier: " + GetGameDifficultyStateForLog(_gameDifficulty.BonusGrantsMultiplier) +
		"\nMultiplier of prices: " + GetGameDifficultyStateForLog(_gameDifficulty.PriceMultiplier);
		return log;
	}

	private void DestroyHorseBuildings()
	{
		// Non-horse saves keep the horse starting building; SaveData must not be null when the
		// signal arrives.
		if (_saveLoadGameManager.SaveData.IsHorseSave == false)
		{
			return;
		}
		DestroyImmediate(_buildingOnStartHorses);
	}

}

using UnityEngine;
using Zenject;

/// <summary>
/// Class responsible for moving to horse riding scene.
/// </summary>
public class MoveToHorseRiding : MonoBehaviour, IPerformable
{
	#region Fields And Properties

	// Injections
	[Inject]
	private readonly HorseRidingSceneManager _horseRidingSceneManager = null;
	
	[Inject]
	private readonly SignalBus _signalBus = null;

	[Inject]
	private readonly GameplaySettings _gameplaySettings = null;

	#endregion

	#region Methods

	/// <summary>
	/// Method performing action attached to this trigger.
	/// </summary>
	public void Perform()
	{
		AskForTeleport();
	}

	/// <summary>
	/// Method creaing notification asking player for teleport to horse riding scene.
	/// </summary>
	private void AskForTeleport()
	{
		// The scene change waits for the player to confirm the notification.
		CreateNotificationEvent notifyData = new CreateNotificationEvent
		{
			TitleKey = TranslationKeys.Warning,
			NotificationKey = TranslationKeys.MoveToHorseYard,
			PositiveButtonKey = TranslationKeys.OK,
			PositiveAction = MoveToHorseRidingScene
		};

		_signalBus.Fire(notifyData);
	}

	/// <summary>
	/// Method changing scene to horse riding scene.
	/// </summary>
	private void MoveToHorseRidingScene()
	{
		// The move is blocked while saving is locked, because changing scenes would need a save;
		// the player gets a notice that has only one button.
		if (_gameplaySettings.BlockedSave.Locked)
		{
			CreateNotificationEvent notifyData = new CreateNotificationEvent
			{
				TitleKey = TranslationKeys.Warning,
				NotificationKey = TranslationKeys.CantSaveBeforeExitingYourShelter,
				PositiveButtonKey = TranslationKeys.OK2,
				PositiveAnswerOnly = true
			};

			_signalBus.Fire(notifyData);
		}
		else
			_horseRidingSceneManager.MoveToHorseRidingScene();
	}

	#endregion
}

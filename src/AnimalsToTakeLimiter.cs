/*
 * Prologue-only limiter that ends animal intake after a set number of animals are taken in. Each
 * AnimalTakenIn action raises the count. Reaching the limit removes every dog, cat, puppy and
 * kitten waiting to be taken, notifies the player and destroys this object. Saving stores how many
 * intakes remain, and loading restores that number as the new limit.
 */
using UnityEngine;
using Zenject;

public class AnimalsToTakeLimiter : MonoBehaviour
{
	#region Serialize Fields & Members

	[SerializeField]
	private int _maxAnimalsToTake = 30;

	[Inject] private SignalBus _signalBus;
	[Inject] private GameplaySettings _gameplaySetting;
	[Inject] private SaveLoadGameManager _saveLoadManager;
	
	private int _takenAnimalsCounter;
	#endregion
	
	#region Unity Methods

	private void OnEnable()
	{
		// Outside the prologue the object removes itself before subscribing, which is why
		// OnDisable skips unsubscribing in that case.
		if (!_gameplaySetting.IsPrologue)
		{
			Destroy(gameObject);
			return;
		}
		
		_signalBus.Subscribe<PassActionEvent>(AddAnimal);
		_signalBus.Subscribe<FirstLoadGameEvent>(LoadGame);
		_signalBus.Subscribe<SaveGameEvent>(SaveGame);

	}
	
	private void OnDisable()
	{
		if (!_gameplaySetting.IsPrologue)
		{
			return;
		}
		
		_signalBus.Unsubscribe<PassActionEvent>(AddAnimal);
		_signalBus.Unsubscribe<FirstLoadGameEvent>(LoadGame);
		_signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
	}

	#endregion

	#region Save System
	
	private void LoadGame()
	{
		// The saved counter holds the remaining limit, so the taken count restarts from
		// zero after a load.
		_maxAnimalsToTake = _saveLoadManager.SaveData.PrologueSaveCounter.Counter;
	}

	private void SaveGame()
	{
		// Example: a limit of 30 with 12 taken saves 18; after loading, the limit is reached after
		// 18 more intakes.
		_saveLoadManager.SaveData.PrologueSaveCounter.Counter = _maxAnimalsToTake - _takenAnimalsCounter;
	}
	
	#endregion

	private void AddAnimal(PassActionEvent myEvent)
	{
		if (myEvent.Action != PlayerAction.AnimalTakenIn)
			return;
		
		_takenAnimalsCounter++;

		// Destroying the object disables it, so OnDisable unsubscribes and no later intake is
		// counted.
		if (_takenAnimalsCounter >= _maxAnimalsToTake)
		{
			_signalBus.Fire(new RemoveAllAnimalsToTakeEvent(AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten));
			_signalBus.Fire(new SendNotificationEvent(TranslationKeys.LimitOfAnimalsDuringPrologueReached));
			Destroy(gameObject);
		}
	}
}

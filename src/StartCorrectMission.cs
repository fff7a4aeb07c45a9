/*
 * For a new game only, starts the mission line for the starting animal by firing a dog or cat
 * mission event.
 */
using Sirenix.OdinInspector;

using System;

using UnityEngine;

using Zenject;

public class StartCorrectMission : MonoBehaviour
{
	[Inject] private readonly SaveLoadGameManager _saveLoad;
	[Inject] private readonly GameplaySettings _gameplaySetting;
	[Inject] private readonly SignalBus _signalBus;

	private void Start()
	{
		if (_saveLoad.IsGameSaved())
		{
			return;
		}
		if (_gameplaySetting.AnimalOnStart == AnimalType.Dog)
		{
			_signalBus.Fire(new PlayDogMissionEvent());
		}
		else if (_gameplaySetting.AnimalOnStart != AnimalType.Dog)
		{
			_signalBus.Fire(new PlayCatMissionEvent());
		}
	}

	[HideLabel]
	[Serializable]
	private class AnimalToSpawn
	{
		public AnimalToTakeInfo Info;
		public AnimalPerk[] Perks;
		public Transform SpawnPosition;
		public LerpingIDs LerpingIDs;
	}
}

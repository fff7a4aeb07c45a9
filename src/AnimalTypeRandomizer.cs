/*
 * Picks a random animal type from a weighted pool and returns None when the pool is empty. Dog and
 * cat are always candidates, kitten and puppy only when their DLC is available, and horse only
 * when its DLC is available. Any type in lockedTypes is left out. Each remaining type gets one
 * entry, plus three more when the shelter database can take it, so a takeable type is four times
 * as likely: takeable Dog (4 entries) against untakeable Cat (1) gives Dog 4 in 5.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalTypeRandomizer
{
	private DLCManager _dlcManager;
	
	private ShelterDatabase _shelterDatabase;
	
	public AnimalTypeRandomizer(DLCManager dlc, ShelterDatabase shelterDatabase)
	{
		_dlcManager = dlc;
		_shelterDatabase = shelterDatabase;
	}
	
	public AnimalType RandomizeAnimalType(List<AnimalType> lockedTypes = null)
	{
		List<AnimalType> randomTypes = new List<AnimalType>();
		void TryAddAnimalTypeToRandomize(AnimalType type)
		{
			if (lockedTypes == null || !lockedTypes.Contains(type))
			{
				AddAnimalTypesToRandomize(ref randomTypes, type, 1, 3);
			}
		}

		TryAddAnimalTypeToRandomize(AnimalType.Dog);
		TryAddAnimalTypeToRandomize(AnimalType.Cat);
		if (_dlcManager.IsDLCAvailable(DLCName.KittensAndPuppies))
		{
			TryAddAnimalTypeToRandomize(AnimalType.Kitten);
			TryAddAnimalTypeToRandomize(AnimalType.Puppy);
		}
		if (_dlcManager.IsDLCAvailable(DLCName.Horses))
		{
			TryAddAnimalTypeToRandomize(AnimalType.Horse);
		}
		// This happens when every candidate type was locked.
		if (randomTypes.Count == 0)
		{
			return AnimalType.None;
		}
		// The int overload of Random.Range excludes its upper bound, so every list index can be
		// picked.
		return randomTypes[UnityEngine.Random.Range(0, randomTypes.Count)];
	}
	
	/// <summary>
	/// Base entries go in before the capacity check, so a type the shelter cannot take still stays
	/// possible at low weight.
	/// </summary>
	private void AddAnimalTypesToRandomize(ref List<AnimalType> typesList, AnimalType type, int amount, int conditionalAmount)
	{
		for (int i = 0; i < amount; i++)
		{
			typesList.Add(type);
		}
		if (!_shelterDatabase.AbleToTakeAnimal(type))
		{
			return;
		}
		for (int j = 0; j < conditionalAmount; j++)
		{
			typesList.Add(type);
		}
	}
}

/*
 * Spawns one configured animal and sets it up as an adopted animal. SpawnAnimal looks up the model
 * prefab by the info's type name and ID, then instantiates it at the configured spawn point. It
 * applies needs, health state and perks before initializing the animal with its name, ID and
 * LerpingIDs.
 */
using Sirenix.OdinInspector;

using System;

using UnityEngine;

using Zenject;

public class SpawnAnimalOnStart : MonoBehaviour
{
	[Inject] private readonly GameplaySettings _gameplaySetting;
	[Inject] private readonly AnimalsFiles _animalsDataBase;

	[Required, FoldoutGroup("Helpers"), SerializeField] private AnimalType _toSpawn;
	[Required, FoldoutGroup("Helpers"), SerializeField] private AnimalToSpawn _dog;
	[Required, FoldoutGroup("Helpers"), SerializeField] private AnimalToSpawn _cat;
	[Required, FoldoutGroup("Helpers"), SerializeField] private AnimalToSpawn _kitty;
	[Required, FoldoutGroup("Helpers"), SerializeField] private AnimalToSpawn _puppy;
	[Required, FoldoutGroup("Helpers"), SerializeField] private AnimalToSpawn _horse;
	private void Start()
	{
	}

	private void SpawnAnimal(AnimalToSpawn animalToSpawn)
	{
		void SetStates(AnimalInfo animalInfo, AnimalToTakeInfo g)
		{
			animalInfo.InternalState.SetState(g.Health, AnimalNeedType.Health);
			animalInfo.InternalState.SetState(g.Hunger, AnimalNeedType.Hunger);
			animalInfo.InternalState.SetState(g.Cleanliness, AnimalNeedType.Hygiene);
			animalInfo.InternalState.SetState(g.Fun, AnimalNeedType.Fun);
			animalInfo.InternalState.SetState(g.Bladder, AnimalNeedType.Bladder);
			animalInfo.InternalState.SetState(g.Thirst, AnimalNeedType.Thirst);
			animalInfo.InternalState.SetState(g.GeneralStatus, AnimalNeedType.GeneralStatus);
		}

		void HandleHealth(AnimalInfo animalInfo, AnimalToTakeInfo h)
		{
			// The chances are assigned before Breaks and Wounds are initialized.
			animalInfo.Wounds.WoundChance = h.WoundChance;
			animalInfo.Breaks.BreakChance = h.BreakChance;
			animalInfo.Wounds.PoundChance = h.PoundChance;

			animalInfo.Breaks.Initialize(h.HasBrokenLimb);
			animalInfo.Wounds.Initialize(h.IsWounded, h.HasPoundedItem);

			// A DiseaseID of 0 or more takes precedence over IsSick: ID 2 adds that disease, while
			// -1 with IsSick true adds a random one.
			if (h.DiseaseID >= 0)
			{
				animalInfo.DiseasesController.AddDisease((Diseases)h.DiseaseID, false);
			}
			else if (h.IsSick)
			{
				animalInfo.DiseasesController.AddRandomDisease();
			}
		}

		void AddPerks(AnimalInfo animalInfo, AnimalPerk[] perks)
		{
			foreach (AnimalPerk perk in perks)
			{
				animalInfo.Parameters.AddPerk(perk, 0);
			}
		}

		// Read before the null check below and captured by MoveToOwnedDataBase for the animal's
		// name.
		AnimalToTakeInfo animalToTake = animalToSpawn.Info;

		void MoveToOwnedDataBase(AnimalInfo animalInfo, AnimalType animalType, AnimalToSpawn n)
		{
			AdoptedAnimalInfo adopted = new AdoptedAnimalInfo
			{
				AnimalInfo = animalInfo,
				Id = n.Info.ID
			};
			// This changes the serialized AnimalToSpawn itself. A BreedID of -1 replaces its
			// LerpingIDs with null; otherwise BreedID is overwritten with the spawned animal's
			// breed before Initialize receives it.
			if (n.LerpingIDs.BreedID == -1)
			{
				n.LerpingIDs = null;
			}
			else
			{
				n.LerpingIDs.BreedID = (int)animalInfo.Breed;
			}
			animalInfo.Initialize(animalType, animalToTake.Name, adopted.Id, null, n.LerpingIDs, false);
			animalInfo.MyAdoptedAnimalInfo = adopted;
		}

		if (animalToTake == null)
		{
			return;
		}
		GameObject animalModel = null;
		Vector3 spawnPosition = animalToSpawn.SpawnPosition.position;
		// The type string is compared with the enum names, so "Cat" selects the Cats list by ID.
		// If the string matches none of them, animalModel stays null and type stays Dog.
		AnimalType type = AnimalType.Dog;
		if (animalToTake.Type == AnimalType.Dog.ToString())
		{
			animalModel = _animalsDataBase.Dogs[animalToTake.ID].ModelPrefab;
		}
		else if (animalToTake.Type == AnimalType.Cat.ToString())
		{
			animalModel = _animalsDataBase.Cats[animalToTake.ID].ModelPrefab;
			type = AnimalType.Cat;
		}
		else if (animalToTake.Type == AnimalType.Puppy.ToString())
		{
			animalModel = _animalsDataBase.PuppiesAll[animalToTake.ID].ModelPrefab;
			type = AnimalType.Puppy;
		}
		else if (animalToTake.Type == AnimalType.Kitten.ToString())
		{
			animalModel = _animalsDataBase.KittiesAll[animalToTake.ID].ModelPrefab;
			type = AnimalType.Kitten;
		}
		else if (animalToTake.Type == AnimalType.Horse.ToString())
		{
			animalModel = _animalsDataBase.HorsesAll[animalToTake.ID].ModelPrefab;
			type = AnimalType.Horse;
		}
		// The prefab must carry AnimalInfo on its root object; the animal takes this spawner's
		// rotation.
		AnimalInfo newAnimal = Instantiate(animalModel, spawnPosition, transform.rotation)
			.GetComponent<AnimalInfo>();
		SetStates(newAnimal, animalToTake);
		HandleHealth(newAnimal, animalToTake);
		AddPerks(newAnimal, animalToSpawn.Perks);
		// The animal is initialized as adopted only after its needs, health and perks are set.
		MoveToOwnedDataBase(newAnimal, type, animalToSpawn);
		newAnimal.AdoptionHistory = TranslationKeys.RandomAdoptionHistoryKey();
	}

	/// <summary>
	/// Per-animal spawn setup shown in the Inspector.
	/// </summary>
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

/*
 * Turns an adoption entry into an animal in the scene and, through a private helper, into an entry
 * of the owned-animal database. spawnAnimal removes the entry from the list of animals to adopt
 * before instantiating. It then copies the entry's needs and injury settings onto the new animal.
 */
using DataBaseClasses;
using UnityEngine;
using Zenject;

public class SpawnDestroyAnimal
{
    [Inject] MyAnimalsDataBase _myAnimalsDataBase;
    [Inject] AnimalsFiles _animalsDataBase;
    [Inject] AnimalsToTake _animalsToAdopt;
  
    /// <summary>
    /// The prefab is chosen by comparing the entry's Type string with the Dog and Cat enum names
    /// and indexing that list by ID. Health starts at the maximum, while hunger, hygiene, fun and
    /// bladder come from the entry.
    /// </summary>
    public void spawnAnimal(AnimalToTakeInfo info, Vector3 spawnPos)
    {
        _animalsToAdopt.RemoveAnimal(info);

        AnimalInfo myAnimal = null;

        if (info.Type == AnimalType.Dog.ToString())
        {
            myAnimal = Object.Instantiate(_animalsDataBase.Dogs[info.ID].ModelPrefab, spawnPos, new Quaternion()).GetComponent<AnimalInfo>();
        }
        else if (info.Type == AnimalType.Cat.ToString())
        {
            myAnimal = Object.Instantiate(_animalsDataBase.Cats[info.ID].ModelPrefab, spawnPos, new Quaternion()).GetComponent<AnimalInfo>();
        }

        // The final facing is set here through Euler angles, not by the rotation passed to
        // Instantiate.
        myAnimal.gameObject.transform.eulerAngles = new Vector3(-90, 0, 0);

        myAnimal.InternalState.SetState(AnimalInternalState.MaxStateValue, AnimalNeedType.Health);
       
        myAnimal.InternalState.SetState(info.Hunger, AnimalNeedType.Hunger);
        myAnimal.InternalState.SetState(info.Cleanliness, AnimalNeedType.Hygiene);
        myAnimal.InternalState.SetState(info.Fun, AnimalNeedType.Fun);
        myAnimal.InternalState.SetState(info.Bladder, AnimalNeedType.Bladder);

        myAnimal.Wounds.WoundChance = info.WoundChance;
        myAnimal.Breaks.BreakChance = info.BreakChance;
        myAnimal.Wounds.PoundChance = info.PoundChance;

        myAnimal.Breaks.Initialize(info.HasBrokenLimb);
        myAnimal.Wounds.Initialize(info.IsWounded, info.HasPoundedItem);
    }

        

    /// <summary>
    /// Enum.Parse throws if Type is not an AnimalType name. Afterwards the adopted entry and the
    /// AnimalInfo refer to each other.
    /// </summary>
    private void MoveToOwnedDataBase(AnimalInfo animalInfo, AnimalToTakeInfo adoptInfo)
    {
        AnimalType type = (AnimalType)System.Enum.Parse(typeof(AnimalType), adoptInfo.Type);

        AdoptedAnimalInfo newAdoptedInfo = new AdoptedAnimalInfo();
        newAdoptedInfo.AnimalInfo = animalInfo;
        newAdoptedInfo.Id = adoptInfo.ID;
           
        animalInfo.Initialize(type, adoptInfo.Name, newAdoptedInfo.Id, null, null, true);

        _myAnimalsDataBase.AddAnimalToDataBase(newAdoptedInfo);
      
        animalInfo.MyAdoptedAnimalInfo = newAdoptedInfo;
    }
      
    public void SpawnRandomAnimal()
    {
       
    }

    public void DestroyAnimal(AnimalInfo animalInfo)
    {

    }
}

/*
 * Keeps the pending shelter work in step with save files: animals still queued to be taken in, and
 * people still waiting to adopt. Each TakeInController owns a queue of AnimalToTakeInfo entries,
 * and each Adoption controller owns a queue of Humans. On a save event these queues are flattened
 * into arrays on the shared save data. On the second load event the arrays are split back into the
 * queues, routed by animal type. The query methods report across all controllers, for example how
 * many animals of one type are queued to be taken in.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using System.Linq;
using System;

public class AdoptionManager : MonoBehaviour
{
    [SerializeField]
    private List<TakeInController> _takeInControllers = new List<TakeInController>();

    [SerializeField]
    private List<Adoption> _adoptionControllers = new List<Adoption>();

    [Inject]
    private readonly SignalBus _signalBus;
    [Inject]
    private readonly SaveLoadGameManager _saveLoadManager;
    [Inject]
    private readonly MyAnimalsDataBase _myAnimalsDataBase;

    private void OnEnable()
    {
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
    }

    private void SaveGame()
    {
        SaveTakeIn();
        SaveAdoption();
    }

    private void SaveAdoption()
    {
        List<HumanSave> humanSaves = new List<HumanSave>();

        // The humans from every adoption controller go into one flat list, in controller order and
        // then queue order, because the save data keeps a single array.
        foreach (var item in _adoptionControllers) //dodaje Humany
        {
            foreach (var item2 in item.Humans)
            {
                HumanSave save = new HumanSave(item2);
                humanSaves.Add(save);
            }
        }

        _saveLoadManager.SaveData.HumanWhileAdoptingSave = new HumanSave[humanSaves.Count];
        _saveLoadManager.SaveData.HumanWhileAdoptingSave = humanSaves.ToArray();
    }

    private void SaveTakeIn()
    {
        int count = 0;

        List<AnimalToTakeInfo> animalToTakeIns = new List<AnimalToTakeInfo>();

        // The queues are joined in list order, and each one in its own order, so reloading with
        // Enqueue puts every controller's entries back in their saved order.
        foreach (var takeInController in _takeInControllers)
        {
            count += takeInController.AnimalsToTakeIn.Count;
            animalToTakeIns = animalToTakeIns.Concat(takeInController.AnimalsToTakeIn).ToList();
        }


        _saveLoadManager.SaveData.TakingInAnimals = new AnimalToTakeInfo[count];
        _saveLoadManager.SaveData.TakingInAnimals = animalToTakeIns.ToArray();
    }

    private void LoadGame()
    {
        LoadTakeIn();
        LoadAdoption();
    }

    private void LoadAdoption()
    {
        // Without a saved array there is nothing to restore, and the queues keep whatever they
        // already hold.
        if(_saveLoadManager.SaveData.HumanWhileAdoptingSave == null)
        {
            return;
        }
        foreach (HumanSave humanSave in _saveLoadManager.SaveData.HumanWhileAdoptingSave) //Wczyt Adpoption Oczekujacych
        {
            AnimalInfo animalInfo = null;
            // The saved human keeps only an animal key, so the AnimalInfo is looked up among the
            // adopted animals. The database must already hold them when the second load event
            // arrives.
            foreach (AdoptedAnimalInfo v in _myAnimalsDataBase.GetAnimals())
            {
                if (v.AnimalInfo.Key == humanSave.AnimalsKey)
                {
                    animalInfo = v.AnimalInfo;
                    break;
                }
            }

            // A human whose animal key matches no adopted animal is dropped and not restored.
            if(animalInfo == null)
            {
                continue;
            }
            Human human = humanSave.ToHuman;
            human.Animal = animalInfo;

            // Only the first controller whose AnimalTypes includes the animal's type gets the
            // human.
            _adoptionControllers.Find(x => x.AnimalTypes.Contains(animalInfo.Type)).Humans.Enqueue(human);
        }
    }

    private void LoadTakeIn()
    {
        if(_saveLoadManager.SaveData.TakingInAnimals == null)//awaryjne wyjscie dla starych save'w (przed zapisywaniem takingIn)
        {
            return;
        }
        foreach (AnimalToTakeInfo animalToTakeInfo in _saveLoadManager.SaveData.TakingInAnimals.ToList())
        {
            // The type is stored as a string and parsed ignoring case, so "dog" and "Dog" both
            // parse. Entries whose string names no AnimalType are skipped.
            if(Enum.TryParse(animalToTakeInfo.Type, true, out AnimalType animalType))
            {
                _takeInControllers.Find(x => x.TypesToTake.Contains(animalType)).AnimalsToTakeIn.Enqueue(animalToTakeInfo);
            }
        }
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
    }

    /// <summary>
    /// Sums the queued take-in entries of this type over every controller that accepts it. For
    /// example, two controllers taking Dog with 2 and 1 Dog entries give 3. Entries match on the
    /// exact string from type.ToString(), unlike the case-ignoring parse used on load.
    /// </summary>
    public int GetNumberOfAnimalsDuringAdoption(AnimalType type)
    {
        int count = 0;
        foreach (TakeInController u in _takeInControllers.Where(x => x.TypesToTake.Contains(type)).ToList())
        {
            count += u.AnimalsToTakeIn.Count(x => x.Type == type.ToString());
        }

        return count;
    }
    
    public bool DuringTakeIn()
    {
        return _takeInControllers.Find(takeInController => takeInController.DuringTakeIn) != null;
    }

    public bool DuringAdoption()
    {
        return _adoptionControllers.Find(adoption => adoption.DuringAdoption) != null;
    }

    public bool CheckIfAnimalisDuringAdoption(AnimalInfo animal)
    {
        return _adoptionControllers.Find(adoption => adoption.CheckIfAnimalisDuringAdoption(animal)) != null;
    }

    public void Save()
    {

    }
}

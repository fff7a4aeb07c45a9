/*
 * Builds the park state from the save when the scene starts. Settings load in Awake. Start then
 * reads the park section of the save and, if it is present, recreates the taken animal, spawns and
 * binds a leash, and registers the player with ParkManager. The animal is handled before the
 * player, and with no park section nothing is spawned or assigned.
 */
using UnityEngine;
using Zenject;

public class ParkInitializer : MonoBehaviour
{
    [SerializeField] private Transform _spawnPoint = null;

    [Inject] private readonly ParkManager _parkManager = null;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager = null;
    [Inject] private readonly MyAnimalsDataBase _animalsDatabase = null;
    [Inject] private readonly ItemsFiles _itemsDatabase = null;
    [Inject] private readonly DiContainer _diContainer = null;
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly PlayerInfo _player = null;
    [Inject] private readonly GameSetting _gameSetting = null;
    
    private void Awake()
    {
        _gameSetting.LoadSettings();
    }

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        ParkSaveInfo saveInfo = _saveLoadGameManager.SaveData.ParkSaveInfo;
        if (saveInfo == null)
        {
            return;
        }
        
        SpawnAnimal(saveInfo);
        PlayerSetup(saveInfo);
    }

    private void PlayerSetup(ParkSaveInfo saveInfo)
    {
        _parkManager.AssignPlayer(_player);
        
        // The saved player pose is applied only for a save made inside the park; when arriving
        // from the main scene the player keeps its scene position.
        if (saveInfo.IsOnScene)
        {
            if (saveInfo.PlayersPosition != null)
            {
                _player.transform.position = saveInfo.PlayersPosition.Vector3;
            }

            if (saveInfo.PlayersRotation != null)
            {
                _player.transform.rotation = saveInfo.PlayersRotation.Quaternion;
            }
            
            return;
        }
    }

    private void SpawnAnimal(ParkSaveInfo saveInfo)
    {
        // The animal is registered here so that ParkManager knows which save entry to refresh when
        // saving or leaving.
        AnimalInfo animalInfo = _animalsDatabase.LoadAnimal(saveInfo.AnimalTakenIntoPark);
        _parkManager.SetAnimalTakenToPark(animalInfo);

        // Only when the save was not made inside the park is the animal moved to the spawn point;
        // otherwise it stays where LoadAnimal placed it.
        if (!saveInfo.IsOnScene)
        {
            animalInfo.transform.position = _spawnPoint.position;
            animalInfo.transform.rotation = _spawnPoint.rotation;
        }

        AdjustLeash(SpawnObject(ItemID.Accesories_Leash), animalInfo);
    }

    private GameObject SpawnObject(ItemID itemID)
    {
        GameObject objToSpawn  = _itemsDatabase.GetPrefab(itemID);
        if (objToSpawn == null)
        {
            Debug.LogError($"There is no prefab to load for: {itemID}");
            return null;
        }
        // Instantiating through the container injects the prefab's fields; it spawns with no
        // parent at the spawn point.
        GameObject obj = _diContainer.InstantiatePrefab(objToSpawn, _spawnPoint.position, _spawnPoint.rotation, null);
        return obj;
    }

    private void AdjustLeash(GameObject obj, AnimalInfo animal)
    {
        if (animal == null)
        {
            return;
        }
        
        if (obj == null)
        {
            return;
        }
        
        Leash leash = obj.GetComponent<Leash>();
        // The pick-up event is fired before the null check, so a prefab without a Leash sends a
        // null Object.
        _signalBus.Fire(new ForceToPickUpObjectEvent(){ Object = leash });
        if (leash == null)
        {
            return;
        }
        
        leash.Bind(animal);
    }
}

using System;
using UnityEngine;
using Zenject;

/// <summary>
/// Class Responsible for spawning horse on HorseFarm.
/// </summary>
public class HorseSpawner : MonoBehaviour
{
	#region Fields And Properties

	// Default horse object to spawn when horse is not spawned in scene
	[SerializeField]
	private GameObject _defaultHorse = null;
	[SerializeField]
	private Transform _spawnPoint = null;

	// Injections
	[Inject]
	private readonly HorseRidingSceneManager _ridingSceneManager = null;

	[Inject]
	private readonly SaveLoadGameManager _saveLoadGameManager = null;

	[Inject]
	private readonly MyAnimalsDataBase _animalsDatabase = null;

	[Inject]
	private readonly ItemsFiles _itemsDatabase = null;

	[Inject]
	private readonly DiContainer _diContainer = null;

	[Inject]
	private readonly GameSetting _gameSetting = null;

	#endregion

	#region Methods

	private void Awake()
	{
		// Settings are loaded in Awake so they are ready before Start spawns the horse.
		_gameSetting.LoadSettings();
	}

	private void Start()
	{
		SpawnHorse();
	}

	/// <summary>
	/// Method loads and spawns horse.
	/// </summary>
	private void SpawnHorse()
	{
		// Load save data
		HorseFreeRunSaveInfo saveInfo = _saveLoadGameManager.SaveData.HorseFreeRunSaveInfo;

		// If no horse current in save data do not spawn anything
		if (saveInfo == null || saveInfo.MountedAnimal == null) return;

		// Destroy default horse
		UnityEngine.Object.DestroyImmediate(_defaultHorse);

		// Spawn horse
		AnimalInfo horse = _animalsDatabase.LoadAnimal(saveInfo.MountedAnimal); // Load horse

		// A horse already placed in the scene keeps its saved position; only one that is not on
		// the scene is moved to the spawn point.
		if (!saveInfo.IsOnScene)
		{
			horse.transform.position = _spawnPoint.position;
			horse.transform.rotation = _spawnPoint.rotation;
		}

		// A missing item prefab gives null here, and the adjust methods then skip that item, so
		// the horse still spawns without it.
		AdjustBridle(SpawnObject(saveInfo.BridleHalterID), horse); // Spawn proper bridle
		AdjustSaddle(SpawnObject(saveInfo.SaddleID), horse); // Spawn proper saddle

		// This runs only when a saved mounted horse exists; with no save data the default horse
		// stays and nothing is registered.
		_ridingSceneManager.SetCurrentMountedHorse(horse);
	}

	/// <summary>
	/// Method returns and spawns item on settings point.
	/// </summary>
	/// <param name="itemID">Item ID to spawn</param>
	/// <returns>Spawned GameObject</returns>
	private GameObject SpawnObject(ItemID itemID)
	{
		// Load prefab
		GameObject prefab = _itemsDatabase.GetPrefab(itemID);

		// Early out if prefab is null
		if (prefab == null)
		{
			// Logged as an error rather than thrown, so one missing item does not stop the rest of
			// the spawn.
			Debug.LogError($"There is no prefab to load for: {itemID}");
			return null;
		}

		// Instantiate object
		return _diContainer.InstantiatePrefab(prefab, _spawnPoint.position, _spawnPoint.rotation, null);
	}


	/// <summary>
	/// Method puts saddle on loaded horse.
	/// </summary>
	/// <param name="obj">Saddle object to equip</param>
	/// <param name="animal">Animal to equip on</param>
	private void AdjustSaddle(GameObject obj, AnimalInfo animal)
	{
		// If no mounted animal do not continue
		if (animal == null) return;

		// Early out if no saddle
		if (obj == null) return;

		// Put equipps on horse
		Saddle saddle = obj.GetComponent<Saddle>();

		// Early out if no saddle
		if (saddle == null) return;

		// The saddle is forced onto the horse first, then marked as mounted, and only then tries
		// to mount on load.
		saddle.ForcePutOnHorse(animal);
		saddle.SetAsMounted();
		saddle.TryMountOnLoad();
	}

	/// <summary>
	/// Method puts bridle or halter on loaded horse.
	/// </summary>
	/// <param name="obj">Bridle or halter to equip</param>
	/// <param name="animal">Animal to equip on</param>
	private void AdjustBridle(GameObject obj, AnimalInfo animal)
	{
		// If no mounted animal do not continue
		if (animal == null) return;

		// Early out if no bridle
		if (obj == null) return;

		// Put equipps on horse
		BaseBridle bridle = obj.GetComponent<BaseBridle>();

		// Early out if no bridle
		if (bridle == null) return;

		// Unlike the saddle, the bridle needs only to be put on the horse.
		bridle.ForcePutOnHorse(animal);
	}

	#endregion
}

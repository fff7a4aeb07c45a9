using System;
using UnityEngine;
using Zenject;

/// <summary>
/// Class detecting horse when it is mounted and inside trigger collider.
/// </summary>
public class MountedHorseDetector : MonoBehaviour
{
	#region Fields And Properties

	[SerializeField]
	private BoxCollider _coll = null;
	[SerializeField]
	private GameObject _renderer = null;

	// Action to perform when performing action
	private IPerformable _onDetect = null;

	// Injections
	[Inject]
	private readonly SignalBus _signalBus = null;

	[Inject]
	private readonly PlayerInfo _player = null;

	[Inject]
	private readonly HorseRidingSceneManager _horseRidingSceneManager = null;

	[Inject]
	private readonly SaveLoadGameManager _saveLoadGameManager = null;

	// Mounted horse
	private AnimalInfo _horseMounted = null;

	// Bool if horse is in area
	private bool _isInside = false;

	// Bool if detector is enabled. Detector is enabled after a short delay to avoid multiple tp requests
	private bool _detectorEnabled = false;

	// Delay before enabling detector after scene load
	private const float _detectorEnableDelay = 2f;

	#endregion

	#region Methods

	private void Awake()
	{
		_renderer.SetActive(false);
		// The detector stays off for two seconds after load so that a horse spawned inside the
		// area does not trigger a teleport request at once.
		Invoke(nameof(EnabledDetector), _detectorEnableDelay);

		// Get action to perform when detected
		if (_onDetect == null) _onDetect = GetComponent<IPerformable>();
	}

	private void OnEnable()
	{
		// Subscriptions are paired with OnDisable so a disabled detector gets no mount or save
		// events.
		_signalBus.Subscribe<HorseMountedEvent>(HorseMounted);
		_signalBus.Subscribe<SaveGameEvent>(SaveGame);
	}

	private void OnDisable()
	{
		_signalBus.Unsubscribe<HorseMountedEvent>(HorseMounted);
		_signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
	}

	private void Update()
	{
		// Early out if detector should not work yet
		if (!_detectorEnabled) return;

		// Check if animal is in area while mounted
		if (_horseMounted) WhileHorseMounted();
	}

	/// <summary>
	/// Method enabling detector.
	/// </summary>
	private void EnabledDetector()
	{
		_detectorEnabled = true;
	}

	/// <summary>
	/// Method checking if horse is still inside area.
	/// </summary>
	private void WhileHorseMounted()
	{
		// Update already checks the horse, but the guard keeps this method safe to call from
		// elsewhere.
		if (_horseMounted == null) return;

		// Check if is inside on horse
		if (_coll.bounds.Contains(_horseMounted.transform.position))
		{
			// Perform runs only on the step from outside to inside, not on every frame spent in
			// the area.
			if (!_isInside && _horseMounted) EnteredAreaOnHorse();
		}
		else
		{
			// Leaving the area resets the flag, so entering again asks once more.
			ExitedAreaWithHorse();
		}
	}

	/// <summary>
	/// Method called when horse is mounted.
	/// </summary>
	/// <param name="myEvent">Event data</param>
	private void HorseMounted(HorseMountedEvent myEvent)
	{
		_horseMounted = myEvent.Mounted;
		// The area marker is shown only while a horse is mounted.
		_renderer.SetActive(_horseMounted != null);

		// If mounted animal is null do not continue
		if (_horseMounted == null)
		{
			// Dismounting counts as leaving the area, so the next mount inside it asks again.
			ExitedAreaWithHorse();
		}
	}

	/// <summary>
	/// Method performed when entered area on horse.
	/// </summary>
	private void EnteredAreaOnHorse()
	{
		if (_isInside) return;
		_isInside = true;

		// Throws if no component on this object implements IPerformable.
		_onDetect.Perform();
	}

	/// <summary>
	/// Method performed when exited area with horse.
	/// </summary>
	private void ExitedAreaWithHorse()
	{
		if (!_isInside) return;
		_isInside = false;
	}

	/// <summary>
	/// Method called when saving game.
	/// </summary>
	private void SaveGame()
	{
		// If no horse mounted or horse was never ride clear save data about horses
		if (_horseMounted == null || !_isInside)
		{
			// The save keeps a horse only when it is mounted and inside the area; otherwise the
			// farm spawns its default horse on the next load.
			_saveLoadGameManager.SaveData.HorseFreeRunSaveInfo = null;
			return;
		}

		// Saved with false, so on the farm the horse is placed at the spawn point instead of its
		// old position.
		_saveLoadGameManager.SaveData.HorseFreeRunSaveInfo = new HorseFreeRunSaveInfo(_horseMounted, false);
	}

	#endregion
}

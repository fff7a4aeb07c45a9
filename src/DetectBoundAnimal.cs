/*
 * Watches, every frame, whether the player or the leashed animal is inside this object's collider
 * bounds and, when either is, records that animal with ParkManager and runs the IPerformable on
 * the same object once. Leash bind and unbind signals set or clear the tracked animal and show or
 * hide the marker object. Detection does nothing while no animal is bound or the marker is
 * inactive. On save it writes the bound animal, or null, into the park section of the save data.
 */
using UnityEngine;
using Zenject;

public class DetectBoundAnimal : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly PlayerInfo _player = null;
    [Inject] private readonly ParkManager  _parkManager = null;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager = null;
    [Inject] private readonly GameplaySettings _gameplaySettings = null;

    /// <summary>
    /// Only the world-space axis-aligned bounds are tested, so a rotated collider covers a larger
    /// box than its shape.
    /// </summary>
    [SerializeField] private BoxCollider _coll = null;
    [SerializeField] private GameObject _renderer = null;

    private IPerformable _onDetect = null;
    private AnimalInfo _animalBound = null;
    /// <summary>
    /// Latches the pop-up so Perform fires once per visit; it is cleared only when both the player
    /// and the animal are outside the bounds.
    /// </summary>
    private bool _displayedPopUp = false;

    private void Update()
    {
        DetectAnimal();
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<AnimalBoundToLeashEvent>(AnimalBound);
        _signalBus.Subscribe<AnimalUnboundFromLeashEvent>(AnimalUnbound);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<AnimalBoundToLeashEvent>(AnimalBound);
        _signalBus.Unsubscribe<AnimalUnboundFromLeashEvent>(AnimalUnbound);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
    }

    private void Awake()
    {
        // Perform on this component is what a detection triggers, so one must exist on the same
        // GameObject.
        _onDetect = GetComponent<IPerformable>();
        ToggleTeleport(false);
    }

    private void AnimalUnbound(AnimalUnboundFromLeashEvent obj)
    {
        _animalBound = null;
        ToggleTeleport(false);
    }

    private void DetectAnimal()
    {
        if (_animalBound == null)
        {
            return;
        }

        if (!_renderer.gameObject.activeInHierarchy)
        {
            return;
        }

        // Either one inside is enough: with the player inside and the animal left outside, the
        // animal is still registered and the pop-up still shows.
        bool playerNearTeleport = _coll.bounds.Contains(_player.transform.position);
        bool animalNearTeleport = _coll.bounds.Contains(_animalBound.transform.position);

        if (!animalNearTeleport && !playerNearTeleport)
        {
            _displayedPopUp = false;
            return;
        }

        _parkManager.SetAnimalTakenToPark(_animalBound);

        DisplayPopUp();
    }

    private void DisplayPopUp()
    {
        if (_displayedPopUp)
        {
            return;
        }

        _displayedPopUp = true;
        _onDetect.Perform();
    }

    private void AnimalBound(AnimalBoundToLeashEvent boundEvent)
    {
        _animalBound = boundEvent.AnimalInfo;
        ToggleTeleport(true);
    }

    private void SaveGame()
    {
        if (_animalBound == null)
        {
            _saveLoadGameManager.SaveData.ParkSaveInfo = null;
            return;
        }

        // The player is passed as null and the flag as false, so this park info records only which
        // animal is leashed.
        _saveLoadGameManager.SaveData.ParkSaveInfo = new ParkSaveInfo(_animalBound, null, false);
    }

    private void ToggleTeleport(bool enable)
    {
        _renderer.SetActive(enable);
    }
}

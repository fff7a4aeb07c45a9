/*
 * Copies the player's transform, camera rotation and hold point into the shared save data on
 * SaveGameEvent, and restores them on SecondLoadGameEvent. On load, gameplay settings can override
 * the saved position with a fixed driveway point or a move to the computer's player point. After
 * any move, the shelter name is recomputed from the position and passed to the anti-bug component.
 */
using UnityEngine;
using Zenject;

public class PlayerSaveLoad : MonoBehaviour
{
    [SerializeField] private Transform _fpsCamera;
    [SerializeField] private Transform _mainCamera;
    [SerializeField] private Transform _smoothHoldPoint;
    [SerializeField] private WrongPositionAntyBug _wrongPositionAntyBug;
    
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly SaveLoadGameManager _saveLoadManager;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly PlayerInfo _playerInfo;
    [Inject] private readonly ExpandSystemController _expandSystem;

    private Vector3 _drivewayPosition = new Vector3(47.092f, 0.8989997f, -16.34f);

    private void OnEnable()
    {
        _signalBus.Subscribe<SaveGameEvent>(SavePlayerPos);
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadPlayerPos);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SaveGameEvent>(SavePlayerPos);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadPlayerPos);
    }

    private void SavePlayerPos()
    {
        // Only writes into the manager's SaveData object; persisting it is left to whatever fired
        // the save event.
        _saveLoadManager.SaveData.PlayerPos.Vector3 = transform.position;
        _saveLoadManager.SaveData.SmoothHoldPoint.Vector3 = _smoothHoldPoint.position;
        _saveLoadManager.SaveData.PlayerRotation.Quaternion = transform.rotation;
       _saveLoadManager.SaveData.PlayerCamRotation.Quaternion = _fpsCamera.transform.localRotation;

    }

    private void LoadPlayerPos()
    {
        // Either reset flag first places the player at the driveway. The computer reset then moves
        // them on, so the driveway point remains if no computer is found.
        transform.position = _gameplaySettings.ResetPlayerPositionToDriveway || _gameplaySettings.ResetPlayerPositionToComputer ? _drivewayPosition : _saveLoadManager.SaveData.PlayerPos.Vector3;
        if (_gameplaySettings.ResetPlayerPositionToComputer)
            Invoke(nameof(MoteToComputer), 0);
        transform.rotation = _saveLoadManager.SaveData.PlayerRotation.Quaternion;
        _fpsCamera.transform.localRotation = _saveLoadManager.SaveData.PlayerCamRotation.Quaternion;
        // Both cameras get the saved camera rotation, so they start aligned.
        _mainCamera.transform.localRotation = _saveLoadManager.SaveData.PlayerCamRotation.Quaternion;
        // The shelter name comes from the current position; the computer reset updates it again
        // after its move.
        _playerInfo.LocationChecker.ShelterName = _expandSystem.GetShelterNameFromPosition(transform.position);
        
        _signalBus.Fire(new ForceSmoothPositionEvent());
        _wrongPositionAntyBug.SetNewShelter(_playerInfo.LocationChecker.ShelterName);
    }

    private void MoteToComputer()
    {
        // Searches the scene for a ComputerManager; without one, the player stays at the driveway
        // and only a warning is logged.
        ComputerManager computerManager = FindObjectOfType<ComputerManager>();
        
        if (computerManager == null)
        {
            Debug.LogWarning("Computer component not found");
            return;
        }
        
        transform.position = computerManager.PlayerPoint.position;
        _playerInfo.LocationChecker.ShelterName = _expandSystem.GetShelterNameFromPosition(transform.position);
        _wrongPositionAntyBug.SetNewShelter(_playerInfo.LocationChecker.ShelterName);
    }
}

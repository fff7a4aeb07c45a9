/*
 * Acts as the player's hub: it exposes the serialized player components to other code, tracks
 * whether the player has been idle, and reports which hygiene tool is held. Every Update it checks
 * the shared InputData for any activity, then advances or resets an idle timer that drives the AFK
 * flag. When an ErrorOccurredEvent arrives on the signal bus, it writes a snapshot of the player's
 * location, transform and held or focused objects to the DebugManager.
 */
using System;
using Cinemachine;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Rigidbody))]
public class PlayerInfo : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DebugManager _debugManager;
    [Inject] private readonly InputData _inputData;

    [SerializeField] private LocationChecker _locationChecker;
    [SerializeField] private Transform _shovel;
    [SerializeField] private GameObject _shovelsExcrement;
    [SerializeField] private PlayerHandle _playerHandle;
    [SerializeField] private PlayerMovement _playerMovement;
    [SerializeField] private CinemachineVirtualCamera _cameraHolder;
    [SerializeField] private HandMove _handMove;
    [SerializeField] private float _groundOffset = 0.9f;

    private Rigidbody _rb;
    private float _afkTimer;
    /// <summary>
    /// Idle limit in seconds, compared against a timer fed by Time.deltaTime, so 600 means ten
    /// minutes without input before AFK turns on.
    /// </summary>
    private float _afkAllowedTime = 600;

    public LocationChecker LocationChecker => _locationChecker;
    public PlayerHandle PlayerHandle => _playerHandle;
    public HandMove HandMove => _handMove;
    public Transform Shovel => _shovel;

    public PlayerMovement PlayerMovement => _playerMovement;

    public CinemachineVirtualCamera CinemachineVirtualCamera => _cameraHolder;

    public bool AFK { get; private set; }

    public Rigidbody Rb => _rb;

    private void OnEnable()
    {
        _signalBus.Subscribe<ErrorOccurredEvent>(CreateLog);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<ErrorOccurredEvent>(CreateLog);
    }

    private void Start()
    {
        _rb = GetComponent<Rigidbody>();
        
        // An inspector reference wins; the child search only fills the field when it was left
        // empty.
        if (_locationChecker != null)
            return;

        _locationChecker = GetComponentInChildren<LocationChecker>();
    }

    private void Update()
    {
        AFKChecker();
    }

    /// <summary>
    /// Estimated floor height under the player: with the transform at y 1.0 and the default offset
    /// 0.9 this gives 0.1.
    /// </summary>
    public float GroundHeight => transform.position.y - _groundOffset;

    private void AFKChecker()
    {
        if (!IsPerformingSomeAction())
        {
            // Once past the limit the timer stops growing, and AFK stays true until any input
            // resets both.
            if (_afkTimer > _afkAllowedTime)
            {
                AFK = true;
                return;
            }
            
            _afkTimer += Time.deltaTime;
            return;
        }

        _afkTimer = 0;
        AFK = false;
    }

    /// <summary>
    /// True as soon as any movement or look axis is nonzero, either interaction button is held, or
    /// a scroll flag is set, in the gameplay or the UI variant.
    /// </summary>
    private bool IsPerformingSomeAction()
    {
        if (_inputData.VerticalMovement != 0)
            return true;
        if (_inputData.HorizontalMovement != 0)
            return true;
        if (_inputData.Look != Vector2.zero)
            return true;
        if (_inputData.LookUI != Vector2.zero)
            return true;
        if (_inputData.InteractionIsHeld)
            return true;
        if (_inputData.InteractionSecondaryIsHeld)
            return true;
        if (_inputData.MouseScrollWheelDown)
            return true;
        if (_inputData.MouseScrollWheelUp)
            return true;
        if (_inputData.MouseScrollWheelUIDown)
            return true;
        if (_inputData.MouseScrollWheelUIUp)
            return true;


        return false;
    }

    /// <summary>
    /// Runs on ErrorOccurredEvent to attach player context to the error report. It reads the
    /// location checker and the handle directly, so both must be assigned by then.
    /// </summary>
    private void CreateLog()
    {
        // Player Data
        string allLogs = "Player:\n" +
                                 $"Location: {_locationChecker.CurrentLocation}\n" +
                                 $"World position: {transform.position}\n" +
                                 $"Local position: {transform.localPosition}\n" +
                                 $"Rotation: {transform.rotation.eulerAngles}\n";

        // Player Handle Data
        string holdingObject = _playerHandle.HeldInteractable() != null ? _playerHandle.HeldInteractable().gameObject.name : "nothing";
        string focusedObject = _playerHandle.FocusedObject() != null ? _playerHandle.FocusedObject().name : "nothing";

        // Add player handle data to the existing logs
        allLogs += $"Is holding: {holdingObject}\n" +
                   $"Is looking at: {focusedObject}";

        _debugManager.CreateLog(allLogs, "", LogType.Log, false);
    }

    public void SetShovelState(bool full)
    {
        // When the excrement object is not assigned, shovel state changes do nothing.
        if (_shovelsExcrement == null)
            return;

        _shovelsExcrement.SetActive(full);
    }

    /// <summary>
    /// All three checks return false when nothing is held. The hose and dryer checks match by item
    /// ID, while the soaping check matches by interactable type.
    /// </summary>
    public bool HoldWettingTool() => _playerHandle.HeldInteractable() != null && _playerHandle.HeldInteractable().GetItemID() == ItemID.Higiene_GardenHose;
    public bool HoldSoapingTool() => _playerHandle.HeldInteractable() != null && _playerHandle.HeldInteractable().InteractableType == InteractableTypes.Sponge;
    public bool HoldDryingTool() => _playerHandle.HeldInteractable() != null && _playerHandle.HeldInteractable().GetItemID() == ItemID.Higiene_Dryer;
}

using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

/// <summary>
/// The entrance gate of a shelter area. Vehicles drive in only while it is open; it opens and
/// closes on ToggleGateEvent, and while BlockCloseGateEvent blocks it a close request waits until
/// the block is lifted. Its GateToShelter takes the player to the destination shelter.
/// </summary>
public class Gate : MonoBehaviour
{
    [SerializeField] private Transform _playersPoint;
    [SerializeField] private GateToShelter _gateToShelter;
    /// <summary>
    /// Each wing turns about its local Y axis, every other wing the opposite way.
    /// </summary>
    [SerializeField] private List<Transform> _wings = new List<Transform>();
    [SerializeField] private float _openAngle = 90f;
    [SerializeField] private float _moveTime = 1.5f;

    [Inject] private readonly SignalBus _signalBus;

    private readonly List<Quaternion> _closedRotations = new List<Quaternion>();
    private bool _opened;
    private bool _closeBlocked;
    private bool _closeRequested;

    public Transform PlayersPoint => _playersPoint != null ? _playersPoint : transform;

    private void Awake()
    {
        if (_gateToShelter == null)
            _gateToShelter = GetComponentInChildren<GateToShelter>(true);

        foreach (Transform wing in _wings)
        {
            _closedRotations.Add(wing != null ? wing.localRotation : Quaternion.identity);
        }
    }

    private void OnEnable()
    {
        if (_signalBus == null)
            return;

        _signalBus.Subscribe<ToggleGateEvent>(OnToggleGate);
        _signalBus.Subscribe<BlockCloseGateEvent>(OnBlockClose);
    }

    private void OnDisable()
    {
        if (_signalBus == null)
            return;

        _signalBus.TryUnsubscribe<ToggleGateEvent>(OnToggleGate);
        _signalBus.TryUnsubscribe<BlockCloseGateEvent>(OnBlockClose);
    }

    public void Initialize(ShelterName destination)
    {
        if (_gateToShelter != null)
            _gateToShelter.InitializeGate(destination, this);
    }

    public bool IsOpened()
    {
        return _opened;
    }

    /// <summary>
    /// Opens or closes the gate; a close while blocked is kept for when the block is lifted.
    /// </summary>
    public void Toggle(bool open)
    {
        if (open)
        {
            _closeRequested = false;
            Move(true);
            return;
        }

        if (_closeBlocked)
        {
            _closeRequested = true;
            return;
        }

        Move(false);
    }

    private void OnToggleGate(ToggleGateEvent myEvent)
    {
        Toggle(!myEvent.Close);
    }

    private void OnBlockClose(BlockCloseGateEvent myEvent)
    {
        _closeBlocked = myEvent.Blocked;

        if (_closeBlocked == false && _closeRequested)
        {
            _closeRequested = false;
            Move(false);
        }
    }

    private void Move(bool open)
    {
        if (_opened == open)
            return;

        _opened = open;

        for (int i = 0; i < _wings.Count; i++)
        {
            if (_wings[i] == null)
                continue;

            float angle = i % 2 == 0 ? _openAngle : -_openAngle;
            Quaternion target = open ? _closedRotations[i] * Quaternion.Euler(0f, angle, 0f) : _closedRotations[i];

            _wings[i].DOKill();
            _wings[i].DOLocalRotateQuaternion(target, _moveTime);
        }
    }
}

/*
 * Carries a package under a drone, redraws a line from the drone to the package each frame, and
 * releases the package on DropPackage. The package starts disabled, marked as sending and
 * kinematic, and the animator freezes while build mode is on. Loading a game or calling
 * DestroyDrone removes the drone after firing an event that lifts the delivery save lock.
 */
using DG.Tweening;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Zenject;

public class Drone : MonoBehaviour
{
    [SerializeField] private Package _package;
    [SerializeField] private LineRenderer _line;
    [SerializeField] private Animator _animator;

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly CourierManager _courierManager;
    [Inject] private readonly BuildMode _buildMode;

    private void Awake()
    {
        
    }

    private void Start()
    {
        _package.enabled = false;
        _package.Sending = true;
        _package.Rb.isKinematic = true;
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<SecondLoadGameEvent>(Load);
        _signalBus.Subscribe<BuildModeChangedEvent>(ChangeBuildMode);

        // Applies the current build mode at once, since the event reports only later changes.
        ChangeBuildMode(_buildMode.BuildModeEnabled);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SecondLoadGameEvent>(Load);
        _signalBus.Unsubscribe<BuildModeChangedEvent>(ChangeBuildMode);
    }

    private void Load() { DestroyDrone(); }
    

    private void Update()
    {
        LinePosition();
    }

    public void SetItems(Dictionary<ItemType, List<BoughtItem>> items)
    {
        _package.SetItems(items);
        Package package = _package.gameObject.GetComponent<Package>();
        _courierManager.AddPackage(package);
        package.Sending = true;
    }

    private void LinePosition()
    {
        // Once the package object is destroyed, the line component is destroyed too, and later
        // frames return at the null check on the line.
        if(!_package)
        {
            if(!_line) { return; }
            Destroy(_line);
            return;
        }
        _line.SetPosition(0, transform.position);
        _line.SetPosition(1, _package.transform.position);
    }

    public void DestroyDrone()
    {
        // Lifts the save block held for the Delivery reason before the drone is removed.
        _signalBus.Fire(new ToggleBlockSaveGameEvent() { Lock = false, Reason = BlockSavingReason.Delivery });
        Destroy(gameObject);
    }

    public void DropPackage()
    {
        if(!_package) { return; }
        _line.enabled = false;
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.PackageHasBeedDropped));
        _signalBus.Fire(new PassActionEvent() { Caller = gameObject, Action = PlayerAction.DroneCame });
        _package.Sending = false;
        // Unparenting keeps the package in the scene when the drone object is destroyed.
        _package.gameObject.transform.parent = null;
        _package.enabled = true;
        _package.OnToggleBuildMode(true);
        _package.OnToggleBuildMode(false);
    }

    private void ChangeBuildMode(BuildModeChangedEvent myEvent)
    {
        // Any mode other than Off counts as build mode and stops the animation.
        ChangeBuildMode(myEvent.Mode != BuildModeState.Off);
    }

    private void ChangeBuildMode(bool enabled)
    {
        if (enabled) { _animator.speed = 0; }
        else { _animator.speed = 1; }
    }
}

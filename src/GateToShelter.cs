/*
 * Teleports the player between shelters through a gate. InitializeGate stores the destination and
 * hides the gate when no expand area exists for it, and ShowInfo sets clickability and the tooltip
 * on each hover. Use starts PerformTeleport, which turns the player around, fades out, moves them
 * to the destination gate's point, announces the new shelter and fades back in. Clickable stays
 * off for the whole teleport, so it cannot be started twice.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using Zenject;

public class GateToShelter : Interactable
{
    [Inject] private readonly ExpandSystemController _expandSystemController = default;
    [Inject] private readonly PlayerInfo _playerInfo = default;
    [Inject] private readonly AdoptionManager _adoptionManager = default;
    [Inject] private readonly Logger _logger;
    [Inject] private readonly GameplaySettings _gameSettings;
    
    private ShelterName _destination = ShelterName.Main;
    private Gate _myGate = default;
    private NewExpandArea _destinationArea = default;

    public void InitializeGate(ShelterName destination, Gate gate)
    {
        if (Application.isPlaying == false)
            return;

        _destination = destination;
        _myGate = gate;

        _destinationArea = _expandSystemController.GetExpandArea(_destination);

        // A destination with no expand area leaves the gate unclickable and inactive.
        if (_destinationArea == null)
        {
            Clickable = false;
            gameObject.SetActive(false);
        }
    }
    
    public override void Use()
    {
        StartCoroutine(PerformTeleport());
        base.Use();
    }

    public override void ShowInfo()
    {
        // No travel during a take-in or adoption; the tutorial check below can only narrow this
        // further.
        Clickable = !_adoptionManager.DuringTakeIn() && !_adoptionManager.DuringAdoption();
        if (_gameSettings.DuringTutorial && _destination == ShelterName.Horses  )
        {
            Clickable = false;
            
            TooltipsHandler.SetWarningOnOver(TranslationKeys.FinishTutorialGate, Color.red);
        }
        else
        {
            TooltipsHandler.SetWarningOnOver(GetCorrectTooltipTranslation(), Color.green);    
        }
        base.ShowInfo();
    }

    public IEnumerator PerformTeleport()
    {
        if (_destination == ShelterName.Horses)
        {
            _signalBus.Fire(new PassActionEvent() {Action = PlayerAction.TravelledToHorseShelter});
        }
            
        Clickable = false;
        _signalBus.Fire(new BlockPlayerEvent(true, this));
        _signalBus.Fire(new ToggleFocusEvent { Enable = false });

        _myGate.Toggle(false);

        Vector3 dir = _playerInfo.CinemachineVirtualCamera.transform.forward;
        // Turns the player over 1.5 s to face away from the gate's player point. SetUpdate(true)
        // and the realtime waits keep the timing independent of Time.timeScale.
        DOTween.To(() => dir, x => 
        {
            dir = x;
            _playerInfo.PlayerMovement.ForceRotation(Quaternion.LookRotation(x));
        }, -_myGate.PlayersPoint.forward, 1.5f).SetUpdate(true);
            
        // The fade starts at 0.5 s and the move happens at 2.0 s, once the 1.5 s fade-out is done.
        yield return new WaitForSecondsRealtime(0.5f);
        _signalBus.Fire(new FadeOutEvent(1.5f)); 
        yield return new WaitForSecondsRealtime(1.5f);
        
        _logger.Log(LogType.Log, "Gate To Shelter", this, $"Teleported to: {_destination}");

        Transform _destinationPoint = _destinationArea.Gate.PlayersPoint;
            
        _playerInfo.PlayerMovement.transform.position = _destinationPoint.position;
        _playerInfo.PlayerMovement.ForceRotation(_destinationPoint.rotation);

        // Records the new shelter on the player before the move event is fired.
        _playerInfo.LocationChecker.ShelterName = _destinationArea.ShelterName;

        _signalBus.Fire(new PlayerMoveToOtherShelterEvent { ShelterName = _destinationArea.ShelterName });
            
        _myGate.Toggle(true);

        _signalBus.Fire(new FadeInEvent(0.8f));
        _signalBus.Fire(new ToggleFocusEvent { Enable = true });
        _signalBus.Fire(new BlockPlayerEvent(false, this));

        Clickable = true;
    }

    private string GetCorrectTooltipTranslation()
    {
        switch (_destination)
        {
            case ShelterName.Main:
                return TranslationKeys.TeleportToMainShelter;
            case ShelterName.Horses:
                return TranslationKeys.TeleportToHorseShelter;
            // Unlisted destinations fall back to the main shelter text.
            default:
                return TranslationKeys.TeleportToMainShelter;
        }
    }
}

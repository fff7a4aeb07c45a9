/*
 * Turns a held bandage into a tool for wrapping broken bones on animals standing on a surgery
 * module. While held, Update refreshes the focused animal and its nearest broken break, advances
 * bandaging, rebuilds tooltips and drives the looping sound. EnterUsableMode switches to a
 * temporary camera, blocks the player and tweens the model onto the break's BandageProjection;
 * only after that tween does _bandaging turn on. At 100 percent the bone is bandaged and the
 * bandage destroyed; leaving earlier tweens the model back and releases the player in the tween
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Zenject;
using System;

[RequireComponent(typeof(AudioSource))]
public class Bandage : Interactable
{
    /// <summary>
    /// Percent added per unit of horizontal look input each frame, before the _maxSpeed cap.
    /// </summary>
    [SerializeField] private float _bandagingSpeed = 0.8f;
    /// <summary>
    /// Maximum distance between the player's focused point and a break for bandaging to be allowed.
    /// </summary>
    [SerializeField] private float _distToBreak = 0.2f;
    [SerializeField] private float _distWhileBandaging = 0.2f;
    /// <summary>
    /// How far back from the break projection the temporary camera sits along the main camera's
    /// view direction.
    /// </summary>
    [SerializeField] private float _camDist = 0.7f;
    [SerializeField] private CursorType _bandageCursor = CursorType.Bandage;
    [SerializeField] private float _maxSpeed = 1.7f;
    /// <summary>
    /// Animal types this bandage fits; any other type gets a size warning tooltip.
    /// </summary>
    [SerializeField] private List<AnimalType> _animalTypes = new List<AnimalType>();

    [Header("Sound")]
    [SerializeField] private float _minPitch = 0.9f;
    [SerializeField] private float _maxPitch = 1.1f;
    [SerializeField] private float _soundFadeSpeed = 1.0f;

    [SerializeField] private GameObject _bandageModel;

    [Inject] private readonly HealingManager _healingCamera = default;
    [Inject] private readonly InputController _input = default;
    [Inject] private readonly AudioClipDataBase _audioDataBase = default;

    private AudioSource _audioSource = default;
    /// <summary>
    /// Last non-null focused animal, kept so the exit callback can reset its status after focus has
    /// moved away.
    /// </summary>
    private AnimalInfo _lastAnimal = default;
    private AnimalInfo _animal = default;
    private Break _focusedBreak = default;
    private bool _bandaging = false;
    /// <summary>
    /// Last reachability result seen by CheckForChangeTooltips, so tooltips are rebuilt only when
    /// it flips.
    /// </summary>
    private bool _nearBandage = false;
    
    private Quaternion _startLocalRot = default;
    private Vector3 _startLocalPos = default;

    private Sequence _sequence = default;

    private float _actualVolume = default;
    private float _speed = default;
    /// <summary>
    /// Playback position saved when the loop stops, so the sound resumes from there instead of
    /// restarting.
    /// </summary>
    private float _audioSourceTime = default;

    protected override void Initialize()
    {
        base.Initialize();
        
        // Rest pose of the model, which OnExitUsableMode tweens back to.
        _startLocalRot = _bandageModel.transform.localRotation;
        _startLocalPos = _bandageModel.transform.localPosition;
        _audioSource = GetComponent<AudioSource>();
        _audioSource.clip = _audioDataBase.GetClip(SoundID.Tool_Bandage);
        _audioSource.loop = true;
    }

    private void Update()
    {
        if (_isHeld == false)
            return;
        
        RefreshFocusedBreak();
        WhileBandaging();
        CheckForChangeTooltips();
        ControllAudio();
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        
        if (TooltipsHandler)
            TooltipsHandler.HideAdditionalInfo();
    }

    public override void OnDrop() => base.OnDrop();

    private void RefreshFocusedAnimal()
    {
        // Focus is frozen in usable mode, so the animal being bandaged cannot change mid-use.
        if (InUsableMode)
        {
            return;
        }

        AnimalInteraction animalInteraction = _player.FocusedInteractable() as AnimalInteraction;
        AnimalInfo newAnimal = animalInteraction ? animalInteraction.AnimalInfo : null;

        if (_animal == newAnimal)
            return;

        _animal = newAnimal ? newAnimal.GetComponent<AnimalInfo>() : null;
        // _lastAnimal only moves to a new animal, never back to null.
        _lastAnimal = _animal ? _animal : _lastAnimal;
    }

    private void RefreshFocusedBreak()
    {
        if (InUsableMode)
            return;

        RefreshFocusedAnimal();
        
        // Uses Unity's object bool conversion, so a destroyed animal also counts as missing.
        if (_animal == false)
        {
            if (_focusedBreak != null)
            {
                _focusedBreak.Unfocused();
                _focusedBreak = null;
            }
            return;
        }

        Break _newBreak = _animal.Breaks.NearestBreak(_player.FocusedPoint(), HealingBreakState.Broken);

        if (_focusedBreak == _newBreak)
            return;

        // When no broken break is near the focused point, the previous focus is kept.
        if (_newBreak == null)
            return;

        _focusedBreak = _newBreak;
        
        // A new break is stored either way but highlighted only when it is within reach.
        if (AbleToEnterUsableMode())
        {
            _focusedBreak.Focused();
        }
        else
        {
            _focusedBreak.Unfocused();
        }
    }

    private void WhileBandaging()
    {
        if (_bandaging == false)
            return;

        // Read before this frame's increment, so the completion check below fires one frame after
        // the clamp reaches 100.
        float _bandagedPercent = _focusedBreak.BandagedPercent;

        _animal.Interaction.TooltipsHandler.SetProgressBar(_bandagedPercent / 100, true, true);
        _focusedBreak.RefreshScale();

        // Only horizontal look input counts, added per Update call without time scaling. A look x
        // of 1.5 with the default 0.8 adds 1.2 percent per frame; a look x of 3 would give 2.4,
        // capped to 1.7.
        _speed = Mathf.Clamp(Mathf.Abs(_input.LookWithSensivitySetting().x) * _bandagingSpeed, 0, _maxSpeed);

        _focusedBreak.BandagedPercent += _speed;
        _focusedBreak.BandagedPercent = Mathf.Clamp(_focusedBreak.BandagedPercent, 0, 100);

        _bandageModel.transform.position = PositionOfBandage(); 
        _bandageModel.transform.rotation = RotationOfBandage();
        
        if (_bandagedPercent == 100) 
        {
            // This starts a return tween, but it is killed below and the object destroyed, so the
            // player is released directly here instead of in that tween's callback.
            OnExitUsableMode();
            _focusedBreak.BandageBone();
            _signalBus.Fire(new ForceToDropObjectEvent());
            _signalBus.Fire(new BlockPlayerEvent(false, this));
            _player.UnlockInteractions();
            _player.GetPlayerFocus().UnlockMovingMouseInUsableMode();
            
            _animal.Interaction.TooltipsHandler.SetProgressBar(-1, false, true);
            _player.UnpressedToDrop();
            _sequence.Kill();
            transform.DOKill();
            
            _signalBus.Fire(new PassActionEvent { Action = PlayerAction.BandageUsed });
            Destroy(gameObject);
        }
    }

    private void ChangeToTempCam()
    {
        _healingCamera.SetTempCamRot(Camera.main.transform.rotation);
        // Keeps the main camera's rotation and backs the position off _camDist along its forward
        // from the projection, e.g. 0.7 units in front of the break facing it.
        _healingCamera.SetTempCamPos(-(Camera.main.transform.rotation * Vector3.forward) * _camDist + _focusedBreak.BandageProjection.transform.position);
        _healingCamera.SwitchToTempCamera();
    }

    public override void EnterUsableMode(Interactable other)
    {
        if (AbleToEnterUsableMode() == false)
            return;
        
        // Expects the other interactable to be an AnimalInteraction.
        if ((other as AnimalInteraction).IsOnModule(ModuleFunctionType.Surgery) == false)
            return;
        
        TooltipsHandler.SetAdditionalInfoText("Drag mouse to the side");
        TooltipsHandler.ShowAdditionalInfo();
        
        base.EnterUsableMode(other);

        _focusedBreak.RefreshScale();

        _bandageModel.layer = LayerMask.NameToLayer("Interactable");

        ChangeToTempCam();
        _signalBus.Fire(new BlockPlayerEvent(true, this));
        _player.GetPlayerFocus().LockMovingMouseInUsableMode();

        _signalBus.Fire(new PassTooltipTargetEvent { TargetByTransform = _focusedBreak.BandageProjection.transform });

        _sequence = DOTween.Sequence();
        _sequence.Append(_bandageModel.transform.DOMove(PositionOfBandage(), 0.4f));
        _sequence.Join(_bandageModel.transform.DORotateQuaternion(RotationOfBandage(), 0.4f));
        _sequence.Join(_bandageModel.transform.DOScaleY(_focusedBreak.BandageProjection.transform.lossyScale.y, 0.4f));

        // Bandaging starts only after the move, rotate and scale tweens finish.
        _sequence.AppendCallback(() => _bandaging = true);
    }

    protected override void OnExitUsableMode()
    {
        // Exit requests are ignored while the entry or return sequence is still playing.
        if (_sequence.active && _sequence.IsPlaying())
            return;

        base.OnExitUsableMode();

        TooltipsHandler.HideAdditionalInfo();
        _bandaging = false;
        _speed = 0;
        // Interactions stay locked until the return sequence's callback unlocks them.
        _player.LockInteractions();

        _healingCamera.SwitchToMainCamera(); 

        _bandageModel.transform.parent = transform;

        if (_bandageModel == null)
            return;

        _sequence.Kill();

        _sequence = DOTween.Sequence();
        _sequence.Append(_bandageModel.transform.DOLocalMove(_startLocalPos, 0.3f));
        _sequence.Join(_bandageModel.transform.DOLocalRotateQuaternion(_startLocalRot, 0.3f));
        // The scale runs 0.4 s against 0.3 s for move and rotate, so the callback fires at 0.4 s.
        _sequence.Join(_bandageModel.transform.DOScaleY(0.5f, 0.4f));
        
        _sequence.AppendCallback(() =>
        {
            _signalBus.Fire(new BlockPlayerEvent(false, this));
            _player.UnlockInteractions();
            _player.GetPlayerFocus().UnlockMovingMouseInUsableMode();
            _lastAnimal.Interaction.SetStatus(0);
            _bandageModel.layer = LayerMask.NameToLayer("Held Object");
        });
    }

    private bool AbleToEnterUsableMode()
    {
        if (_focusedBreak == null)
            return false;

        if (_focusedBreak.Position().HasValue == false)
            return false;
        
        if (_player == null)
        {
            Debug.LogError("Missing player", this);
            return false;
        }

        // With the default reach, the focused point must be within 0.2 units of the break.
        if (Vector3.Distance(_player.FocusedPoint(), _focusedBreak.Position().Value) > _distToBreak)
            return false;
        
        return true;
    }

    private Quaternion RotationOfBandage()
    {
        return _focusedBreak.BandageProjection.transform.rotation;
    }

    private Vector3 PositionOfBandage()
    {
        Vector3 center = _focusedBreak.BandageProjection.transform.position;
        // The model orbits the projection around the world Y axis as progress rises. 50 percent
        // gives -4 rad, about -229 degrees, and one full turn takes about 78.5 percent.
        float _angle = -_focusedBreak.BandagedPercent * 0.08f * Mathf.Rad2Deg;
        
        Vector3 position =  center + Quaternion.Euler(0, _angle, 0) * _focusedBreak.BandageProjection.transform.forward * _distWhileBandaging;
        
        return position;
    }

    private void CheckForChangeTooltips()
    {
        if (InUsableMode)
            return;

        if (_player.FocusedInteractable() == null)
            return;

        if ((_player.FocusedInteractable() as AnimalInteraction) == null)
            return;

        bool able = AbleToEnterUsableMode();

        if (_nearBandage == able)
            return;

        _nearBandage = able;
        ShowInteractInfoWithOtherObject(_player.FocusedInteractable());
    }

    private void ControllAudio()
    {
        // Skips work when not in usable mode and the sound has already faded to zero.
        if (InUsableMode == false && _actualVolume <= 0)
            return;

        float _clampedSpeed = Mathf.Clamp(_speed, 0, _maxSpeed);

        // Lerp clamps t to 0..1, so pitch peaks at speed 1 although speed can reach _maxSpeed;
        // with the defaults, a speed of 0.5 gives pitch 1.0.
        float _pitch = Mathf.Lerp(_minPitch, _maxPitch, _clampedSpeed);

        // Volume eases toward the current speed at a rate set by _soundFadeSpeed, so it fades out
        // gradually once movement stops.
        _actualVolume = Mathf.Lerp(_actualVolume, _clampedSpeed, Time.deltaTime * _soundFadeSpeed);
        _audioSource.volume = _actualVolume;

        _audioSource.pitch = _pitch;

        if (_actualVolume > 0)
        {
            if (_audioSource.isPlaying == false)
            {
                _audioSource.time = _audioSourceTime;
                _audioSource.Play();
            }
        }
        else
        {
            if (_audioSource.isPlaying == true)
            {
                _audioSourceTime = _audioSource.time;
                _audioSource.Stop();
            }
        }
    }


    #region Tooltips

    private void NoBreakFocused(Interaction interaction)
    {
        interaction.ActionForbidden = true;
        interaction.CursorType = CursorType.Normal;
        interaction.Warning = TranslationKeys.FindBreak;
        interaction.WarningColor = Color.yellow;
    }

    private void BreakFocused(Interaction interaction)
    {
        interaction.ActionForbidden = false;
        interaction.CursorType = _bandageCursor;
        interaction.Warning = TranslationKeys.BandageBreak;
        interaction.WarningColor = Color.green;
        interaction.LeftTooltip = TranslationKeys.Hold;   
    }
    
    private void NotCorrectAnimalType(Interaction interaction, AnimalType animalType)
    {
        interaction.ActionForbidden = true;
        interaction.CursorType = _bandageCursor;
        // Horses get the smaller-bandage warning and every other wrong type the bigger-bandage
        // one.
        interaction.Warning = animalType == AnimalType.Horse ? TranslationKeys.NeedSmallerBandage : TranslationKeys.NeedBiggerBandage;
        interaction.WarningColor =  Color.red;
        interaction.LeftTooltip = "";  
    }

    private void NeedModule(Interaction interaction)
    {
        interaction.ActionForbidden = true;
        interaction.LeftTooltip = "";
        interaction.WarningColor = Color.red;
        interaction.CursorType = CursorType.NoInteraction;
    }

    /// <summary>
    /// Checks run in order: wrong animal type, missing surgery module, reachable break. If none
    /// applies, the animal's own healing tooltips are shown and the base tooltip is skipped.
    /// </summary>
    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        RefreshFocusedBreak();

        if (TryGetInteractionType(interactable.InteractableType, out Interaction interaction) && 
            interaction.InteractionObject == InteractableTypes.Animal)
        {
            interaction.ResetTooltip();
            
            ItemTooltipHandler tooltip = interactable.TooltipsHandler;
            AnimalInteraction animalInteraction = interactable as AnimalInteraction;

            if (_animalTypes.Contains(animalInteraction.AnimalInfo.Type) == false)
            {
                NotCorrectAnimalType(interaction, animalInteraction.AnimalInfo.Type);   
            }
            else if(animalInteraction.IsOnModule(ModuleFunctionType.Surgery) == false)
            {
                NeedModule(interaction);
            }
            else if(_focusedBreak != null && AbleToEnterUsableMode())
            {
                _signalBus.Fire(new PassTooltipTargetEvent { TargetByTransform = _focusedBreak.BandageProjection.transform });
                BreakFocused(interaction);
            }
            else
            {
                animalInteraction.AnimalInfo.HealingTooltips.ShowInfo(tooltip);
                return;
            }
        }

        base.ShowInteractInfoWithOtherObject(interactable);
    }

    #endregion

    private void OnDestroy()
    {
        // Stops the sequences and the player's drop handling so nothing keeps acting on the
        // destroyed bandage.
        _sequence.Kill();
        _player.KillDropping();
        DOTween.Kill(_bandageModel);
    }
}

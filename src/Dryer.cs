/*
 * Drives a pick-up dryer tool that, in usable mode on a focused animal, moves itself along the
 * player's focus, plays a dryer sound and dries the animal's shader around the focus point on each
 * physics step. Entering usable mode captures the focused animal, calls
 * ChangeToMeshCollider(false) on it and starts its patting animation. Exiting reverses these steps
 * and clears the captured animal. The dry radius grows with the time spent in usable mode, and
 * horses get four times the strength plus a second pass at the texture point. Before use, the
 * interaction info forbids the action unless the animal is on a shower module and in the wash
 * state set on the tool.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Dryer : Interactable
{
    [Header("Washing Tool")]
    [SerializeField] private WashState _appropriateWashingState = WashState.WashedOff;
    [SerializeField] private float _textureDrySize = 0.1f;
    [SerializeField] private float _drySize = 2;
    [SerializeField] private float _dryStrength = 0.05f;

    private MoveAutonomously _move;

    private AnimalInfo _currentAnimal;
    private DryerSoundsManager _dryerSoundManager;

    /// <summary>
    /// Seconds spent in the current usable session; it accumulates in Update, is reset to zero on
    /// both entry and exit, and feeds ScaleSizeOverTime.
    /// </summary>
    private float _inUsableModeTimer;
    protected override void Initialize()
    {
        base.Initialize();
        _rb = GetComponent<Rigidbody>();
        _move = GetComponent<MoveAutonomously>();
        _dryerSoundManager = GetComponent<DryerSoundsManager>();
    }

    private void Update()
    {
        WhileUsableMode();
    }

    private void FixedUpdate()
    {
        TryToDryAnimal();
    }

    void WhileUsableMode()
    {
        if (!InUsableMode)
            return;

        _inUsableModeTimer += Time.deltaTime;
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        // Falls back to GetComponent when the cached Rigidbody is not yet set.
        _rb = _rb == null ? GetComponent<Rigidbody>() : _rb;
        _rb.freezeRotation = true;
    }

    public override void OnDrop()
    {
        base.OnDrop();
        _rb.freezeRotation = false;
    }

    protected override void OnEnterUsableMode()
    {
        base.OnEnterUsableMode();
        UpdatePosAndRot = false;
        _move.StartMovingAutonomously();

        // The animal focused at entry is kept for the whole session, and TryToDryAnimal compares
        // later focus against it.
        _currentAnimal = (_player.FocusedInteractable() as AnimalInteraction).AnimalInfo;

        _currentAnimal.Interaction.ChangeToMeshCollider(false);

        _dryerSoundManager.StartDryerSound();

        if (_currentAnimal)
        {
            _currentAnimal.AnimalBehaviourController.Animation.PattingAnimationController.EnablePattingAnimation(this);
        }

        _inUsableModeTimer = 0;
    }

    protected override void OnExitUsableMode()
    {

        if (_currentAnimal)
        {
            _currentAnimal.AnimalBehaviourController.Animation.PattingAnimationController.DisablePattingAnimation(this);
        }

        base.OnExitUsableMode();

        _currentAnimal.Interaction.ChangeToMeshCollider(true);

        UpdatePosAndRot = true;
        _move.EndMovingAutonomously();

        _dryerSoundManager.StopDryerSound();

        _currentAnimal = null;
        _inUsableModeTimer = 0;
    }

    private void TryToDryAnimal()
    {
        if (!InUsableMode)
            return;

        if (!_player.FocusedInteractable())
            return;

        // Drying happens only while the player still focuses the same animal that was captured on
        // entry.
        if ((_currentAnimal.Interaction != _player.FocusedInteractable()))
        {
            return;
        }

        bool horse = _currentAnimal.Type == AnimalType.Horse;

        float _scaledDrySize = _drySize * ScaleSizeOverTime();

        // Horses dry four times as strongly, so 0.05 becomes 0.2, and the strength is multiplied
        // by fixed delta time because this runs in FixedUpdate.
        var strength = horse ? _dryStrength * 4 : _dryStrength;

        _currentAnimal.ShaderController.MakeDryOnPoint(_player.FocusedPoint(), strength * Time.fixedDeltaTime, _scaledDrySize);

        // Horses get a second pass at the focused texture coordinate, using the smaller texture
        // dry size.
        if (horse)
            _currentAnimal.ShaderController.MakeDryOnPoint((Vector2)_player.FocusedTexturePoint(), strength * Time.fixedDeltaTime, _textureDrySize);
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (InUsableMode)
        {
            return;
        }

        if (interactable.InteractableType == InteractableTypes.Animal)
        {
            AnimalInteraction animal = (AnimalInteraction)interactable;

            if (animal == null)
                return;

            // Outside the shower module the action is forbidden and a warning tooltip is shown
            // instead.
            if (!animal.IsOnModule(ModuleFunctionType.Shower))
            {
                (InteractionOfType(InteractableTypes.Animal)).ActionForbidden = true;
                _signalBus.Fire(new SetTooltipEvent(TooltipType.Warning, TranslationKeys.PutAnimalInPaddlingPool));

                interactable.OnEnterNoInteraction();
                return;
            }

            if (animal.AnimalInfo.WashAnimal == null)
            {
                return;
            }

            // Only the wash state configured on the tool allows drying; any other state still
            // shows the cross interaction and the wash info, but with the action forbidden.
            if (animal.AnimalInfo.WashAnimal.GetWashState() == _appropriateWashingState)
            {
                (InteractionOfType(InteractableTypes.Animal)).ActionForbidden = false;
            }
            else
            {
                (InteractionOfType(InteractableTypes.Animal)).ActionForbidden = true;
            }

            interactable.OnEnterCrossInteraction();

            animal.AnimalInfo.WashAnimal.ShowInfo();
        }
        else
        {
            (InteractionOfType(InteractableTypes.Animal)).ActionForbidden = false;
            
            base.ShowInteractInfoWithOtherObject(interactable);
        }
    }

    /// <summary>
    /// Grows by 2% per second of use, from 1 at entry to the 1.5 cap after 25 seconds; for example,
    /// 10 seconds gives 1.2, so the default dry size of 2 becomes 2.4.
    /// </summary>
    float ScaleSizeOverTime()
    {
        var scale = 1 + _inUsableModeTimer / 50;
        scale = Mathf.Clamp(scale, 1, 1.5f);

        return scale;
    }
}

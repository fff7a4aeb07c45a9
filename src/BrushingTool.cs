/*
 * Brushes an animal to raise its hygiene while the player moves the tool over it. Entering usable
 * mode finds the target's AnimalInfo, enables patting animation, decides once whether hygiene
 * allows brushing, and switches the tool to autonomous movement scaled to the animal. Unless the
 * animal is on a station, it also stops the animal's interaction and free will. Each frame then
 * measures focus movement, adds hygiene while the same animal stays focused, and fades the
 * brushing sound. Reaching the completion threshold fires an event and exits usable mode, which
 * undoes those changes and clears the stored animal.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class BrushingTool : Interactable
{
    [Inject] protected readonly InputController _inputController;
    /// <summary>
    /// Cap on the per-frame speed value after it has been multiplied by _brushingMagnitudeStrength.
    /// </summary>
    [SerializeField] private float _maxMagnitude = 0.5f;
    [SerializeField] private float _brushingMagnitudeStrength = 300;
    [SerializeField] private float _scaleWhileBrushing = 0.7f;
    [SerializeField] protected float _brushingDogStrength = 4f;
    [SerializeField] protected float _brushingCatStrength = 10f;
    /// <summary>
    /// Non-cat animals below this hygiene are refused, with a warning that names the washing pool
    /// item.
    /// </summary>
    [SerializeField] private float _minHygieneToBrush = 40f;
    /// <summary>
    /// Dog hygiene at which brushing stops adding and the session completes; it is also the
    /// denominator of the dog's progress bar.
    /// </summary>
    [Range(0, 100)] [SerializeField] private int _minValueToBrushDog = 50;

    [Header("Brushing Audio")] [Space(10)] [SerializeField]
    private float _pitchMax = 1f;

    [SerializeField] private float _pitchMin = 0.7f;
    [SerializeField] private float _soundFadeSpeed = 15;
    [SerializeField] private float _soundFadeSpeedByPlayerSpeed = 2;
    [Inject] private readonly AudioClipDataBase _audioClipDataBase;


    private float _audioSourceTime;
    private float _volumeTarget;
    private float _actualVolume;
    private bool _brushing;
    private bool _calculateMagnitude;
    private AudioSource _audioSource;
    private Vector3 _lastAudioPos = Vector3.zero;
    protected AnimalInfo _combingAnimal;
    protected SpongeMove _move;
    private float _magnitude;
    /// <summary>
    /// Nullable so CalculateSpeed can seed it from the focus point on first use, which makes the
    /// first sample zero.
    /// </summary>
    private Vector3? _lastPos;
    /// <summary>
    /// Scale of the renderer's parent captured at Initialize. Exit restores it because entering
    /// multiplies it twice.
    /// </summary>
    private Vector3 _startScale;
    /// <summary>
    /// Decided once on entering; rising hygiene during the session does not change it.
    /// </summary>
    private bool _canBrush;

    protected virtual void Update()
    {
        WhileBrushing();
        PlayBrushingAudio();
    }

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        _move = GetComponent<SpongeMove>();
    }

    protected override void Initialize()
    {
        base.Initialize();
        _brushing = false;
        _audioSource = GetComponent<AudioSource>();
        if (_audioSource.clip == null)
        {
            _audioSource.clip = _audioClipDataBase.GetClip(SoundID.Horse_Brushing);
        }

        _startScale = MyRenderer.transform.parent.localScale;
    }

    public override void EnterUsableMode(Interactable other)
    {
        _combingAnimal = other.GetComponent<AnimalInfo>();

        // With no AnimalInfo on the target, it returns before base.EnterUsableMode, so the tool
        // never enters usable mode.
        if (_combingAnimal == null)
        {
            return;
        }
        _combingAnimal.AnimalBehaviourController.Animation.PattingAnimationController.EnablePattingAnimation(this);

        _canBrush = CanBrush();
        base.EnterUsableMode(other);

        UpdatePosAndRot = false;
        _move.StartMovingAutonomously();

        // Undone on exit: off a station the general collider is restored, and on a station the
        // mesh collider is switched with true.
        _combingAnimal.Interaction.ChangeToMeshCollider(false);
        // On a station the animal's current action is left running. Otherwise its interaction and
        // free will are stopped and a patting action starts, and exit re-enables free will.
        if (!_combingAnimal.Interaction.IsOnSomeStation)
        {
            _signalBus.Fire(new StopAnimalInteractionEvent
            {
                AnimalInfo = _combingAnimal
            });

            _signalBus.Fire(new ToggleFreeWillEvent
            {
                AnimalInfo = _combingAnimal,
                Toggle = false
            });

            _combingAnimal.Interaction.StartPattingAction();
        }

        // Seeds the speed reference so entering does not register as a large movement.
        _lastPos = _player.FocusedPoint();
        // The two factors compound, for example an animal scale of 1.2 times 0.7 gives 0.84 of the
        // start scale.
        MyRenderer.transform.parent.localScale *= _combingAnimal.Interaction.ScaleOfInteractables;
        MyRenderer.transform.parent.localScale *= _scaleWhileBrushing;
    }

    private void PlayBrushingAudio() {
        if(!InUsableMode && _actualVolume <= 0) return;

        // Runs only while _brushing, which is set on entering and cleared on exit. After exit the
        // sound is therefore cut by StopBrushingAudio instead of fading.
        if (!_brushing) return;

        float playerSpeed =
            Vector3.Magnitude(_player.FocusedPoint() - _lastAudioPos) * 20 / Time.smoothDeltaTime;
        float newVolumeTarget = Mathf.Lerp(0, _volumeTarget, playerSpeed / _soundFadeSpeedByPlayerSpeed);
        float newPitch = Mathf.Lerp(_pitchMin, _pitchMax, playerSpeed / _soundFadeSpeedByPlayerSpeed);

        _actualVolume = Mathf.Lerp(_actualVolume, newVolumeTarget, Time.deltaTime * _soundFadeSpeed);

        _audioSource.volume = _actualVolume;
        _audioSource.pitch = newPitch;
        if (_actualVolume > 0) {
            if (!_audioSource.isPlaying) {
                _audioSource.time = _audioSourceTime;
                _audioSource.Play();
            }
        } else {
            if (_audioSource.isPlaying) {
                _audioSourceTime = _audioSource.time;
                _audioSource.Stop();
            }
        }
        _lastAudioPos = _player.FocusedPoint();
    }

    private void StopBrushingAudio() {
        _brushing = false;
        _volumeTarget = 0;
        // Volume is zeroed directly, so the next session starts silent and fades in.
        _audioSource.volume = 0;
        _audioSource.Stop();
    }

    private void StartBrushingAudio() {
        _brushing = true;
        _volumeTarget = 1;
    }

    protected virtual void WhileBrushing()
    {
        // Runs before the mode check, so _lastPos keeps tracking whenever an animal is stored.
        CalculateSpeed();

        if (!InUsableMode)
        {
            return;
        }

        if (!_canBrush)
        {
            return;
        }

        // Speed of 0.01 or less counts as standing still: no hygiene is gained, and _volumeTarget
        // keeps its previous value.
        if (_magnitude <= 0.01)
        {
            return;
        }

        BrushingBenefits();

        // Focus moved off the stored animal: the sound fades even though brushing continues.
        if (!_brushing || _player.FocusedInteractable() as AnimalInteraction != _combingAnimal.Interaction) {
            _volumeTarget = 0;
            return;
        }
        _volumeTarget = 1;
    }

    protected override void OnEnterUsableMode()
    {
        base.OnEnterUsableMode();
        StartBrushingAudio();
    }

    protected virtual void BrushingBenefits()
    {
        if (_player.FocusedInteractable() == null)
        {
            return;
        }

        if (_player.FocusedInteractable() as AnimalInteraction != _combingAnimal.Interaction)
        {
            return;
        }

        if (_combingAnimal.Type == AnimalType.Dog)
        {
            // A dog already at the threshold gains nothing here; the completion check below then
            // ends the session.
            if (_combingAnimal.InternalState.Hygiene >= _minValueToBrushDog)
            {
                return;
            }

            // The per-frame gain doubles on devices other than keyboard and mouse, through
            // BrushingStrengthMultiplier.
            _combingAnimal.InternalState.ModifyStatusPerFrame(BrushingStrengthMultiplier() * _brushingDogStrength, AnimalNeedType.Hygiene, true);
            TooltipsHandler.SetProgressBar(_combingAnimal.InternalState.Hygiene / _minValueToBrushDog);
        }

        if (_combingAnimal.Type == AnimalType.Cat)
        {
            _combingAnimal.InternalState.ModifyStatusPerFrame(BrushingStrengthMultiplier() * _brushingCatStrength, AnimalNeedType.Hygiene, true);
            TooltipsHandler.SetProgressBar(_combingAnimal.InternalState.Hygiene / 100f);
        }

        // Cats finish at 99, dogs at _minValueToBrushDog. Other animal types gain nothing in this
        // method and end only at 99.
        if (_combingAnimal.InternalState.Hygiene >= 99 || (_combingAnimal.Type == AnimalType.Dog && _combingAnimal.InternalState.Hygiene >= _minValueToBrushDog))
        {
            TooltipsHandler.SetProgressBar(-1f, false);

            _signalBus.Fire(new PassActionEvent
            {
                Action = PlayerAction.InteractionFullyCompleted
            });

            _player.ExitUsableMode();
            // Called after the player leaves usable mode, so the animal, scale and audio are
            // restored here.
            OnExitUsableMode();
        }
    }
    
    protected override void OnExitUsableMode()
    {
        // Must run before _combingAnimal is cleared at the end of this method.
        _combingAnimal.AnimalBehaviourController.Animation.PattingAnimationController.DisablePattingAnimation(this);
        
        base.OnExitUsableMode();
        UpdatePosAndRot = true;
        _move.EndMovingAutonomously();
        MyRenderer.transform.parent.localScale = _startScale;

        if (!_combingAnimal.Interaction.IsOnSomeStation)
        {
            _combingAnimal.Interaction.ChangeToGeneralCollider();

            _signalBus.Fire(new StopAnimalInteractionEvent
            {
                AnimalInfo = _combingAnimal
            });

            _signalBus.Fire(new ToggleFreeWillEvent
            {
                AnimalInfo = _combingAnimal,
                Toggle = true
            });
        }
        else
        {
            _combingAnimal.Interaction.ChangeToMeshCollider(true);
        }

        // Cleared so CalculateSpeed stops tracking until the next animal is brushed.
        _combingAnimal = null;
        
        StopBrushingAudio();
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (TryGetInteractionType(interactable.InteractableType, out var interaction))
        {
            if (interactable.InteractableType == InteractableTypes.Animal)
            {
                var animInteraction = interactable as AnimalInteraction;
                if (animInteraction == null)
                {
                    return;
                }

                var animal = animInteraction.AnimalInfo;
                if (animal == null)
                {
                    return;
                }

                CheckInteractionWithAnimal(ref interaction, animal);
            }
        }

        base.ShowInteractInfoWithOtherObject(interactable);
    }

    protected virtual void CheckInteractionWithAnimal(ref Interaction interaction, AnimalInfo animal)
    {
        // Puppies and kittens are always refused, whatever their hygiene.
        if (animal.Type == AnimalType.Puppy || animal.Type == AnimalType.Kitten)
        {
            interaction.ActionForbidden = true;
            interaction.SetInfo("", TranslationKeys.NotForPuppiesAndKittens, Color.red);
            return;
        }

        // Cats skip the hygiene minimum. Any other animal below it, 40 by default, is refused with
        // a warning.
        if (animal.InternalState.Hygiene < _minHygieneToBrush && animal.Type != AnimalType.Cat)
        {
            interaction.ActionForbidden = true;
            interaction.Warning = TranslationKeys.NeedSth;
            interaction.WarningColor = Color.red;
            interaction.WarningeParameters = new TranslationParameter[] { new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.Furniture_WashingPadlingPool)) };
        }
        else
        {
            interaction.ActionForbidden = false;
            interaction.SetInfo(TranslationKeys.Hold, "", new Color());
        }
    }

    private bool CanBrush()
    {
        if (_combingAnimal == null)
        {
            return false;
        }
        
        // Fixed thresholds: dogs above 50 and cats above 90 are not brushed, so a dog at exactly
        // 50 still is; every other type passes.
        if (_combingAnimal.Type == AnimalType.Dog && _combingAnimal.InternalState.Hygiene > 50f)
        {
            return false;
        }

        if (_combingAnimal.Type == AnimalType.Cat && _combingAnimal.InternalState.Hygiene > 90f)
        {
            return false;
        }

        return true;
    }
    
    private void CalculateSpeed()
    {
        if (_combingAnimal == null)
        {
            return;
        }
        
        if (!_lastPos.HasValue)
        {
            _lastPos = _player.FocusedPoint();
        }

        _magnitude = Vector3.SqrMagnitude(_player.FocusedPoint() - _lastPos.Value);

        _magnitude *= _brushingMagnitudeStrength;

        // Per-frame, not per second. Example: a 0.01-unit step squares to 0.0001, times 300 gives
        // 0.03, which is under the 0.5 cap and above the 0.01 stillness threshold.
        _magnitude = _magnitude > _maxMagnitude ? _maxMagnitude : _magnitude;

        _lastPos = _player.FocusedPoint();
    }

    protected float BrushingStrengthMultiplier()
    {
        // 1 for keyboard and mouse, 2 for any other device.
        return _inputController.GetCurrentDevice() == Device.KeyboardMouse ? 1 : 2;
    }
}

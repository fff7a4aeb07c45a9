/*
 * Lets the player scrub a shampooed animal with a sponge. Entering usable mode binds the focused
 * animal, starts autonomous movement, patting animation and bubbles, and begins sampling how fast
 * the focus point moves. Each frame that speed decides how strongly the animal is cleaned and
 * soaped, how many bubbles emit and how loud and high the rubbing sound plays. Drop and exit undo
 * these changes through EndRubbingAnimal. Tooltip logic forbids use unless the animal stands on a
 * shower module.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class Sponge : Interactable
{
    [SerializeField] private float _soapStrength = 20f;
    [SerializeField] private float _soapSize = 3f;
    /// <summary>
    /// Upper clamp for _magnitude and divisor in NormalizedMagnitude, so normalized speed runs
    /// 0..1.
    /// </summary>
    [SerializeField] private float _maxMagnitude = 2f;

    [SerializeField] private float _pitchMax = 1f;
    [SerializeField] private float _pitchMin = 0.7f;
    [SerializeField] private float _soundFadeSpeed = 15f;
    [SerializeField] private float _soundFadeSpeedByPlayerSpeed = 2f;
    [SerializeField] private float _brushingMagnitudeScale = 300f;
    /// <summary>
    /// Bubble emission rate at full normalized speed.
    /// </summary>
    [SerializeField] private float _maxBubblesEmission = 50f;

    [Header("Washing Tool")] 
    [SerializeField] private WashState _appropriateWashingState;
    
    [SerializeField] private BoxCollider _coll;

    [Inject] private AudioClipDataBase _audioClipDataBase; 
    [Inject] private InputController _inputController;
    
    private Vector3 _lastPos = Vector3.zero;
    private Vector3 _lastAudioPos = Vector3.zero;
    private MoveAutonomously _move;
    private ParticleSystem _currParticles;
    private bool _rubbing;
    private AnimalInfo _currentAnimal;
    private AudioSource _audioSource;
    /// <summary>
    /// Playback position saved when audio stops, so the clip resumes there instead of restarting.
    /// </summary>
    private float _audioSourceTime;

    private float _volumeTarget;
    private float _actualVolume;
    private bool _calculateMagnitude;
    private float _magnitude;

    /// <summary>
    /// Soaping and bubbles run before CalculateSpeed, so they read the _magnitude sampled in the
    /// previous frame.
    /// </summary>
    private void Update()
    {
        TryToSoapAnimal();
        WhileRubbing();
        ControllAudio();
        CalculateSpeed();
    }

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        _move = GetComponent<MoveAutonomously>();
    }

    protected override void Initialize()
    {
        base.Initialize();

        // Takes the first non-trigger BoxCollider; if there is none, the serialized _coll is kept.
        BoxCollider[] colls = GetComponents<BoxCollider>();
        foreach (BoxCollider coll in colls)
        {
            if (!coll.isTrigger)
            {
                _coll = coll;
                break;
            }
        }
        _audioSource = GetComponent<AudioSource>();
        _audioSource.clip = _audioClipDataBase.GetClip(SoundID.Tool_Sponge);
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        _coll.enabled = false;
    }

    public override void OnDrop()
    {
        base.OnDrop();
        EndRubbingAnimal();
        _coll.enabled = true;
    }

    protected override void OnEnterUsableMode()
    {
        base.OnEnterUsableMode();
        _currentAnimal = (_player.FocusedInteractable() as AnimalInteraction).AnimalInfo;
        _currentAnimal.Interaction.ChangeToMeshCollider(false);
        StartRubbingAnimal();

        _calculateMagnitude = true;
        
        // Divided back in OnExitUsableMode; both must use the same animal scale or the renderer
        // drifts in size.
        MyRenderer.transform.localScale *= _currentAnimal.Interaction.ScaleOfInteractables;
        // Resets the speed baseline so the first sample doesn't include the jump made before
        // usable mode.
        _lastPos = transform.position;
    }

    private void ControllAudio()
    {
        // Keeps running after leaving usable mode until the volume has faded to zero.
        if (!InUsableMode && _actualVolume <= 0) return;
        
        // Focus-point movement per frame divided by frame time; at speed 2
        // (_soundFadeSpeedByPlayerSpeed) volume and pitch reach their maximum.
        float speed = Vector3.Magnitude(_player.FocusedPoint() - _lastAudioPos) * 20 / Time.smoothDeltaTime;
        
        float targetVolume = Mathf.Lerp(0, _volumeTarget, speed / _soundFadeSpeedByPlayerSpeed);

        float pitch = Mathf.Lerp(_pitchMin, _pitchMax, speed / _soundFadeSpeedByPlayerSpeed);

        // Eases the real volume toward the target at rate _soundFadeSpeed per second; the speed
        // Lerps above clamp their factor to 0..1.
        _actualVolume = Mathf.Lerp(_actualVolume, targetVolume, Time.deltaTime * _soundFadeSpeed);
        
        _audioSource.volume = _actualVolume;
        _audioSource.pitch = pitch;

        // Above zero the clip plays, resuming from the saved time; at zero it stops and remembers
        // its position.
        if (_actualVolume > 0f)
        {
            if (!_audioSource.isPlaying)
            {
                _audioSource.time = _audioSourceTime;
                _audioSource.Play();
            }
        }
        else
        {
            if (_audioSource.isPlaying)
            {
                _audioSourceTime = _audioSource.time;
                _audioSource.Stop();
            }
        }

        _lastAudioPos = _player.FocusedPoint();
    }

    private void StartRubbingAnimal()
    {
        if (_currentAnimal)
        {
            _currentAnimal.AnimalBehaviourController.Animation.PattingAnimationController.EnablePattingAnimation(this);
        }
        
        _move.StartMovingAutonomously();

        UpdatePosAndRot = false;
        // Bubble particles come from the animal's BubbleManager and are handed back in
        // EndRubbingAnimal.
        _currParticles = _currentAnimal.BubbleManager.GetParticleSystem();
        _currParticles.Play();
        _rubbing = true;
        _coll.enabled = false;
    }

    /// <summary>
    /// Called from both OnDrop and OnExitUsableMode. It zeroes emission before stopping the
    /// particles, then clears both references.
    /// </summary>
    private void EndRubbingAnimal()
    {
        if (_currentAnimal)
        {
            _currentAnimal.AnimalBehaviourController.Animation.PattingAnimationController.DisablePattingAnimation(this);
        }

        if (_currParticles)
        {
            if (_currentAnimal != null)
            {
                _currentAnimal.BubbleManager.SetupEmission(0);
            }
            _currParticles.Stop();
        }
        _move.EndMovingAutonomously();
        UpdatePosAndRot = true;
        _volumeTarget = 0;
        _rubbing = false;
        _coll.enabled = true;

        _currParticles = null;
        _currentAnimal = null;
    }

    private void WhileRubbing()
    {
        // Rubbing stops counting as soon as focus leaves the bound animal: bubbles and target
        // volume drop to zero.
        if (!_rubbing || ((_player.FocusedInteractable() as AnimalInteraction) != _currentAnimal.Interaction))
        {
            if (_currentAnimal != null)
            {
                _currentAnimal.BubbleManager.SetupEmission(0);
            }
            
            _volumeTarget = 0;
            return;
        }
        
        // Sound is wanted whenever the bound animal is rubbed, even before shampoo; bubbles are
        // not.
        _volumeTarget = 1;
        
        if (!_currentAnimal.WashAnimal.Shampooned)
        {
            _currentAnimal.BubbleManager.SetupEmission(0);
            return;
        }
        
        _currParticles.transform.position = _player.FocusedPoint() + Vector3.up * 0.1f;

        // Emission follows stroke speed: _magnitude 1 of max 2 gives 0.5 × 50 = 25.
        _currentAnimal.BubbleManager.SetupEmission(NormalizedMagnitude() * _maxBubblesEmission);
    }

    protected override void OnExitUsableMode()
    {
        // Uses _currentAnimal before EndRubbingAnimal clears it, so this order is required.
        _currentAnimal.Interaction.ChangeToGeneralCollider();
        MyRenderer.transform.localScale /= _currentAnimal.Interaction.ScaleOfInteractables;

        EndRubbingAnimal();
        _calculateMagnitude = false;

        base.OnExitUsableMode();
    }

    private void TryToSoapAnimal()
    {
        if (!InUsableMode) return;
        
        if (!_currentAnimal.WashAnimal.Shampooned) return;
        
        // Slow strokes do nothing, because normalized speed must exceed 0.2. E.g. _magnitude 1
        // gives 0.5, so strength 10 times frame time is applied to both clean and soap.
        float soapStrength = NormalizedMagnitude() > 0.2f ? _soapStrength * NormalizedMagnitude() : 0f;
        
        _currentAnimal?.ShaderController.CleanOnPoint(_player.FocusedPoint(), soapStrength * Time.deltaTime, _soapSize);
        _currentAnimal?.ShaderController.SoapOnPoint(_player.FocusedPoint(), soapStrength * Time.deltaTime, _soapSize);
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        // While already rubbing, tooltips are left as they are.
        if (InUsableMode)
            return;
        
        if (interactable.InteractableType == InteractableTypes.Animal)
        {
            AnimalInteraction animal = interactable as AnimalInteraction;
            interactable.TooltipsHandler.UseMyTarget();
            if (!animal.IsOnModule(ModuleFunctionType.Shower))
            {
                InteractionOfType(InteractableTypes.Animal).ActionForbidden = true;

                interactable.TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.red,  new TranslationParameter(TranslationKeys.ItemKey,
                    TranslationKeys.GetItemNameKeyFromID(ItemID.Furniture_WashingPadlingPool)));
                interactable.TooltipsHandler.ShowCursor(CursorType.NoInteraction);
                interactable.OnEnterNoInteraction();
                return;
            }

            // Unshampooed animals are not forbidden but show a red hint and the no-interaction
            // cursor.
            if (!animal.AnimalInfo.WashAnimal.Shampooned)
            {
                InteractionOfType(InteractableTypes.Animal).ActionForbidden = false;

                interactable.TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.PourShampooBeforeWashing, Color.red);
                interactable.TooltipsHandler.ShowCursor(CursorType.NoInteraction);
                interactable.OnEnterCrossInteraction();
                return;
            }

            // Only a matching wash state clears the flag; otherwise it keeps whatever value it
            // had.
            if (animal.AnimalInfo.WashAnimal.GetWashState() == _appropriateWashingState)
            {
                InteractionOfType(InteractableTypes.Animal).ActionForbidden = false;
            }
            
            interactable.OnEnterCrossInteraction();
            animal.AnimalInfo.WashAnimal.ShowInfo();
        }
        else
        {
            InteractionOfType(InteractableTypes.Animal).ActionForbidden = false;
            base.ShowInteractInfoWithOtherObject(interactable);
        }
    }

    private void CalculateSpeed()
    {
        if (!_calculateMagnitude) return;
        
        // Squared focus movement × 20 × scale per second, clamped to 0.._maxMagnitude. E.g. 0.001
        // units in 1/60 s with a mouse: 0.000001 × 20 × 300 × 60 = 0.36, normalized 0.18, below
        // the soap threshold.
        _magnitude = Mathf.Clamp(Vector3.SqrMagnitude(_player.FocusedPoint() - _lastPos) * 20 * GetBrushingMagnituedScale() / Time.deltaTime, 0f, _maxMagnitude);
        _lastPos = _player.FocusedPoint();
    }

    private float GetBrushingMagnituedScale()
    {
        // Gamepad input gets four times the scale, so the same movement counts as a faster stroke.
        if (_inputController.GetCurrentDevice() == Device.Gamepad)
            return _brushingMagnitudeScale*4;
        return _brushingMagnitudeScale;
    }

    private float NormalizedMagnitude()
    {
        return _magnitude / _maxMagnitude;
    }
}

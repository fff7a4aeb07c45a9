/*
 * Moves a cleaning tool across an InteractableGround patch under the player's focus point and
 * cleans that patch's texture where the tool moves. Entering usable mode stores the focused
 * ground, its X scale, and whether its type matches either accepted dirt type. Each physics step
 * then places and orients the tool. CleanOnPoint is called only while the player still focuses the
 * stored ground and the tool is moving. Each frame computes that movement speed and fades a
 * looping sound whose volume and pitch follow the focus point's motion toward the _volumeTarget
 * set in the physics step.
 */
using UnityEngine;
using Zenject;

public class Broom : Interactable
{
    [Inject] private AudioClipDataBase _audioClipDataBase;
    public InteractableTypes ToDirtType = InteractableTypes.Dirt;
    public InteractableTypes SecondDirtType;
    [SerializeField] private float _strength = 1f;
    [SerializeField] private float _punishPercent = 0.4f;
    [SerializeField] private float _size = 0.8f;
    [SerializeField] private Transform _endOfMop;
    [SerializeField] private float _pitchMax = 1.1f;
    [SerializeField] private float _pitchMin = 0.7f;
    [SerializeField] private float _soundFadeSpeed = 25;
    [SerializeField] private float _soundFadeSpeedByPlayerSpeed = 0.01f;
    [SerializeField] private SoundID _soundID = SoundID.Tool_Mop;
    [SerializeField] private float _maxMagnitude = 0.02f;
    /// <summary>
    /// Local X scale of the current ground, copied on entering usable mode. It multiplies the
    /// cleaning strength and divides the brush size.
    /// </summary>
    private float _dirtsScale = .3f;
    /// <summary>
    /// Squared focus-point travel per second, clamped to _maxMagnitude. Values of 0.01 or less
    /// count as standing still and clean nothing.
    /// </summary>
    private float _magnitude;
    private Vector3 _lastPos = Vector3.zero;
    private Vector3 _lastAudioPos = Vector3.zero;

    private InteractableGround _currDirt;
    private bool _wrongDirt;


    private AudioSource _audioSource;
    private float _audioSourceTime;
    private float _volumeTarget;
    private float _actualVolume;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        _audioSource = GetComponent<AudioSource>();
    }

    protected override void Initialize()
    {
        base.Initialize();
        _lastPos = transform.position;
        _audioSource.clip = _audioClipDataBase.GetClip(_soundID);
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        _lastPos = _player.FocusedPoint();
    }

    public override void OnDrop()
    {
        base.OnDrop();
        _magnitude = 0;
        if (_endOfMop)
        {
            _endOfMop.localRotation = Quaternion.Euler(Vector3.up);
        }
    }

    private void Update()
    {
        ControllAudio();
        CalculateSpeed();
    }

    private void FixedUpdate()
    {
        WhileUsing();
    }

    private void ControllAudio()
    {
        // Keeps running after usable mode ends until the volume has faded to zero, so the sound
        // fades out instead of cutting off.
        if (!InUsableMode && _actualVolume <= 0) return;

        float playerSpeed =
            Vector3.Magnitude(_player.FocusedPoint() - _lastAudioPos) * Time.smoothDeltaTime * 20;
        float newVolumeTarget = Mathf.Lerp(0, _volumeTarget, playerSpeed / _soundFadeSpeedByPlayerSpeed);
        float newPitch = Mathf.Lerp(_pitchMin, _pitchMax, playerSpeed / _soundFadeSpeedByPlayerSpeed);

        _actualVolume = Mathf.Lerp(_actualVolume, newVolumeTarget, Time.deltaTime * _soundFadeSpeed);

        _audioSource.volume = _actualVolume;
        _audioSource.pitch = newPitch;
        if (_actualVolume > 0)
        {
            if (!_audioSource.isPlaying)
            {
                // Resumes from the stored position so the loop continues where it was stopped
                // instead of starting over.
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

    private void WhileUsing()
    {
        // Reset every physics step and set to 1 only below, once the stored ground is still
        // focused, so looking away fades the sound.
        _volumeTarget = 0;
        if (!InUsableMode) return;        

        if (_endOfMop)
        {
            // Keeps only the yaw of the mop end, so it stays level however the handle is tilted.
            _endOfMop.rotation = Quaternion.AngleAxis(_endOfMop.eulerAngles.y, Vector3.up);
        }

        Rotate();
        Position();

        if (!_currDirt) return;

        if (_player.FocusedInteractable() != _currDirt) return;

        _volumeTarget = 1;

        // Not moving enough: the progress bar stays visible but no cleaning happens.
        if (_magnitude <= 0.01f)
        {
            _currDirt.ShowProgressBar(3);
            return; 
        }
        
        // Strength grows with the ground scale; size shrinks with it and drops to _punishPercent
        // on wrong dirt. Example: strength 1, scale 0.5, step 0.02 gives 0.1; size 0.8 gives
        // 0.8*3/0.5 = 4.8, or 1.92 on wrong dirt.
        _currDirt.CleanOnPoint(_player.FocusedTexturePoint(), _strength * 10 * Time.fixedDeltaTime * _dirtsScale,
            _size * 3 * (_wrongDirt ? _punishPercent : 1) / _dirtsScale);
        _currDirt.ShowProgressBar(3);
    }


    void Position() { transform.position = _player.FocusedPoint(); }

    void Rotate()
    {
        var pointDirection = _player.FocusedPoint() - _player.transform.position;
        // Faces back along the line from the player to the focus point, then tilts 90 degrees
        // about X.
        transform.rotation = (Quaternion.LookRotation(-pointDirection, Vector3.up) * Quaternion.Euler(90, 0, 0));
    }

    protected override void OnEnterUsableMode()
    {
        base.OnEnterUsableMode();
        _currDirt = _player.FocusedInteractable() as InteractableGround;
        // The cast result is used without a null check, so entering usable mode requires the
        // focused interactable to be an InteractableGround.
        _wrongDirt = _currDirt.InteractableType != ToDirtType && _currDirt.InteractableType != SecondDirtType;
        _dirtsScale = _currDirt.transform.localScale.x;
        // Cleared while cleaning and set again on exit; during that time Position and Rotate place
        // the tool.
        UpdatePosAndRot = false;
        // Resets the speed reference so the first sample does not count the jump from the tool's
        // previous spot.
        _lastPos = _player.FocusedPoint();
        
        _signalBus.Fire<ToolTipsSendInteractableInfoEvent>(new ToolTipsSendInteractableInfoEvent
        {
            InteractableObject = _currDirt
        });
    }

    protected override void OnExitUsableMode()
    {
        // The ground is notified before the reference is cleared at the end of this method.
        _currDirt.Exited();
        base.OnExitUsableMode();
        base.HideInfo();
        _volumeTarget = 0;
        _currDirt = null;
        UpdatePosAndRot = true;
    }

    private void CalculateSpeed()
    {
        if (!_isHeld)
        {
            return;
        }

        if (!InUsableMode)
        {
            return;
        }

        _magnitude = Vector3.SqrMagnitude(_player.FocusedPoint() - _lastPos);

        // Dividing by frame time turns the squared step into a per-second rate before clamping
        // (default cap 0.02).
        _magnitude /= Time.deltaTime;

        _magnitude = Mathf.Clamp(_magnitude, 0f, _maxMagnitude);
        
        _lastPos = _player.FocusedPoint();
    }
    
    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        // Ground targets show their own info instead of the tool's interaction hint.
        if (interactable as InteractableGround)
        {
            interactable.ShowInfo();
            return;
        }
        
        base.ShowInteractInfoWithOtherObject(interactable);
    }

    public override void HideInfo()
    {
        // Keeps the info visible for the whole cleaning session.
        if (InUsableMode)
        {
            return;
        }
        
        base.HideInfo();
    }
}

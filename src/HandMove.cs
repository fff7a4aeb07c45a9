/*
 * A hand that, while moving autonomously, follows the player's focus point and plays a rubbing
 * sound whose volume and pitch follow its speed. Enabling snaps it to the focus point facing into
 * the hit surface, and starts autonomous movement and a self-repeating speed sample; disabling
 * stops both. Over an animal it keeps a fixed gap from the focus point and turns toward the
 * surface. Elsewhere it stays on the view ray at the last remembered distance. The TrySet methods
 * move it only while autonomous movement is off.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class HandMove : MoveAutonomously
{
    [SerializeField] private AudioSource _audioSource;
    /// <summary>
    /// Playback position saved on stop, so the clip resumes where it left off.
    /// </summary>
    private float _audioSourceTime;
    private float _volumeTarget;
    private float _actualVolume;
    private float _magnitude;

    /// <summary>
    /// Gap kept between the hand and the focus point while an animal is focused.
    /// </summary>
    [SerializeField] float _distToPoint = 0.2f;
    [SerializeField] float _moveSpeed = 30f;
    [SerializeField] float _rotationSpeed = 2f;
    /// <summary>
    /// Focus range sent to the player while moving autonomously; EndMovingAutonomously sends the
    /// event without a Range.
    /// </summary>
    [SerializeField] private float _focusDist = 3f;

    [SerializeField] private float _maxMagnitude = 2f;
    [SerializeField] private float _pitchMax = 1f;
    [SerializeField] private float _pitchMin = .7f;
    [SerializeField] private float _soundFadeSpeed = 15f;
    [SerializeField] private float _soundFadeSpeedByPlayerSpeed = 2f;
    [SerializeField] private float _volume = 20f;

    private Vector3 _lastPos = Vector3.zero;

    private Vector3 _lastAudioPos = Vector3.zero;

    [Inject] private AudioClipDataBase _audioClipDataBase;
    [Inject] readonly SignalBus _signalBus = null;
    /// <summary>
    /// Where EndMovingAutonomously puts the hand back.
    /// </summary>
    protected override Vector3 StartPosition => _player.GetPlayerFocus().FocusPoint().position;

    private void Awake()
    {
        // OnEnable reads _camera, and Unity runs Awake before OnEnable, so the camera is set here.
        _camera = Camera.main;
        _audioSource = gameObject.GetComponent<AudioSource>();
        _audioSource.clip = _audioClipDataBase.GetClip(SoundID.Tool_Sponge);
    }

    private void Update()
    {
        ControllAudio();
    }

    /// <summary>
    /// Eye-to-hand distance kept while no animal is focused; it is refreshed while one is.
    /// </summary>
    private float _lastDistanceToPoint;

    private Camera _camera;

    private void OnEnable()
    {
        var eyesPos = _camera.transform.position;

        transform.position = _player.GetPlayerFocus().FocusPoint().position;
        var dl = transform.position - eyesPos;
        _lastDistanceToPoint = dl.magnitude;

        // The hand faces opposite the hit normal, that is, into the surface.
        var lookRot = Quaternion.LookRotation(-_player.HitPoint().normal);
        transform.rotation = lookRot;

        CalculateSpeed();
        StartMovingAutonomously();
    }

    private void OnDisable()
    {
        CancelInvoke(nameof(CalculateSpeed));
        EndMovingAutonomously();
    }

    /// <summary>
    /// PuppyPattingAction, the one caller that gives no time, gets one second.
    /// </summary>
    public void DisableMoveTimely(float time = 1f)
    {
        if (!_moveAutonomously) return;

        EndMovingAutonomously();
        // Cancelling first makes repeated calls extend the pause. For example, calls at 0 s and
        // 0.5 s with time 1 restart movement only at 1.5 s.
        CancelInvoke(nameof(StartMovingAutonomously));
        Invoke(nameof(StartMovingAutonomously), time);
    }

    public void TrySetPosition(Vector3 pos, float time)
    {
        if (_moveAutonomously) return;

        transform.DOMove(pos, time, false);
    }

    public void TrySetPosition(Vector3 pos)
    {
        if (_moveAutonomously) return;

        transform.position = pos;
    }

    public void TrySetRotation(Quaternion rot)
    {
        if (_moveAutonomously) return;

        transform.rotation = rot;
    }

    public override void StartMovingAutonomously()
    {
        // The guard keeps the layer change and the focus event from repeating when the hand is
        // already moving.
        if (_moveAutonomously) return;

        ChangeToHeldObjectLayer();

        _signalBus.Fire(new SetPlayersFocusRange() {Range = _focusDist});

        base.StartMovingAutonomously();
    }

    public override void EndMovingAutonomously()
    {
        if (!_moveAutonomously) return;

        _signalBus.Fire(new SetPlayersFocusRange());
        // The base EndMovingAutonomously is not called; the flag is cleared here. The hand then
        // returns to the focus point unless the player has no focus.
        _moveAutonomously = false;
        if (_player.GetPlayerFocus() == null) return;
        transform.position = StartPosition;
    }

    protected override void UpdatePosition()
    {
        var eyesPos = _camera.transform.position;
        var dl = _player.GetPlayerFocus().FocusPoint().position - eyesPos;
        dl = dl.normalized;

        Vector3 seargePoint;
        if (_player.FocusedInteractable() == null ||
            _player.FocusedInteractable().InteractableType != InteractableTypes.Animal)
        {
            seargePoint = eyesPos + dl * _lastDistanceToPoint;
        }
        else
        {
            // The remembered distance is updated from the hand's current distance. The target sits
            // _distToPoint short of the focus point along the view ray, so a focus 2 m away with a
            // gap of 0.2 gives a target 1.8 m from the eyes.
            var dif = transform.position - eyesPos;
            _lastDistanceToPoint = dif.magnitude;
            seargePoint = _player.GetPlayerFocus().FocusPoint().position - dl * _distToPoint;
        }

        // The step factor is fixedDeltaTime × _moveSpeed; with a 0.02 s step and speed 30 that is
        // 0.6, or 60% of the remaining way.
        transform.position = Vector3.Slerp(transform.position, seargePoint, Time.fixedDeltaTime * _moveSpeed);
    }

    protected override void UpdateRotation()
    {
        // Rotation updates only over an animal; elsewhere the last rotation is kept.
        if (_player.FocusedInteractable() == null ||
            _player.FocusedInteractable().InteractableType != InteractableTypes.Animal) return;
        var lookRot = Quaternion.LookRotation(Vector3.Slerp(transform.forward, -_player.HitPoint().normal,
            _rotationSpeed * Time.deltaTime));

        transform.rotation = lookRot;
    }

    private void CalculateSpeed()
    {
        // The method reschedules itself first, sampling every 0.05 s until OnDisable cancels it.
        // Distance moved × 20 is units per second, so 0.05 units in one interval gives 1.
        Invoke(nameof(CalculateSpeed), .05f);
        _magnitude = Mathf.Clamp(Vector3.Magnitude(transform.position - _lastPos) * 20, 0f, _maxMagnitude);
        _lastPos = transform.position;
    }

    private void ControllAudio()
    {
        bool IsPattingAnimal()
        {
            if (!_moveAutonomously) return false;
            if (_player.FocusedInteractable() == null) return false;
            if (_player.FocusedInteractable().InteractableType != InteractableTypes.Animal) return false;
            return true;
        }

        _volumeTarget = IsPattingAnimal() ? _volume : 0f;
        // Updates continue after patting ends, so the volume can fade out; they stop once the hand
        // is idle and silent.
        if (!_moveAutonomously && _actualVolume <= 0f) return;

        // Movement since the last frame × fixedDeltaTime × 20. With 0.1 units and a 0.02 s step
        // this gives 0.04, which divided by 2 makes the lerp factor 0.02.
        var magnitude = Vector3.Magnitude(transform.position - _lastAudioPos) * Time.fixedDeltaTime * 20f;
        var volumeTarget = Mathf.Lerp(0f, _volumeTarget, magnitude / _soundFadeSpeedByPlayerSpeed);

        var pitchTarget = Mathf.Lerp(_pitchMin, _pitchMax, magnitude / _soundFadeSpeedByPlayerSpeed);

        _actualVolume = Mathf.Lerp(_actualVolume, volumeTarget, Time.fixedDeltaTime * _soundFadeSpeed);

        _audioSource.volume = _actualVolume;
        _audioSource.pitch = pitchTarget;

        // At zero volume the clip is stopped and its time saved; once the volume rises it resumes
        // from that time.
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

        _lastAudioPos = transform.position;
    }

    public void ChangeToHeldObjectLayer()
    {
        gameObject.layer = LayerMask.NameToLayer("Held Object");
    }

    /// <summary>
    /// Undoes ChangeToHeldObjectLayer by using the Ignore All layer.
    /// </summary>
    public void ChangeToDefaulLayer()
    {
        gameObject.layer = LayerMask.NameToLayer("Ignore All");
    }
}

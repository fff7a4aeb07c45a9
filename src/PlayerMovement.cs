/*
 * Drives a first-person rigidbody player. Update samples look and crouch input. FixedUpdate damps
 * velocity, pushes the body with forces, yaws the body, pitches the camera, bobs the camera while
 * firing footstep signals, and applies any queued or usable-mode forced rotation. Bus signals
 * block or unblock movement per caller, reset position or camera, change the field of view, and
 * switch a usable mode. In usable mode free look stops and the view is steered toward a focus
 * target by the simulated cursor. Order in FixedUpdate matters because the later forced rotations
 * overwrite what RotatePlayer and RotateCam set in the same step.
 */
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class PlayerMovement : MonoBehaviour
{
    [Inject] private readonly InputData _input;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly PlayerHandle _playerHandle;
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly GameSetting _gameSetting;
    [Inject] private readonly InputController _inputController;

    public float Speed = 33;
    public float RotateSpeed = 10;
    public float RunMultiplier = 1.4f;
    public float StepSpeed = 1f;

    public AnimationCurve StepHeight;
    public AnimationCurve StepWidth;

    [SerializeField] private float _usableModeRotSpeed = 1f;
    [SerializeField] private float _slowedMoveSpeedForUsableMode = 0.8f;
    [SerializeField] private Transform _cam;
    [SerializeField] private float _crouchYHeight = -.4f;
    [SerializeField] private float _lowerCrouchYHeight = -.8f;

    private Rigidbody _rig;

    private float _currSpeed = 33;
    private float _stepHighTiming;
    private float _stepWidthTiming;
    private float _camDefaultY;
    private float _camDefaultX;

    private float _mouseInputX;
    private float _mouseInputY;

    private float _currCrouchHeight;

    public bool AutoRotate;

    /// <summary>
    /// Set of objects currently blocking the player. Movement, look and crouch input run only while
    /// it is empty, so two systems can block independently and the player stays blocked until both
    /// release.
    /// </summary>
    private List<object> _blockPlayerCallers = new List<object>();
    private bool _usableMode;
    private Transform _interactTarget;
    private float _currUsableAddAngleX;
    private float _currUsableAddAngleY;

    /// <summary>
    /// Minimum distance to the usable-mode target; closer than this, forward input is cancelled.
    /// Each EnterUsableModeEvent replaces it.
    /// </summary>
    private float _distToTargetUsableMode = 1f;


    public float CroachingSpeed = 11f;
    [SerializeField] private float _crouchSpeed = 11f;
    private bool _crouched;
    private Quaternion nextStep;
    private bool _shouldForceRotation;
    private EllipseCalculator _ellipseCalculator;
    private Camera _mainCamera;

    public bool Enabled => _blockPlayerCallers.Count == 0;

    private void OnEnable()
    {
        _signalBus.Subscribe<ResetPlayerEvent>(ResetPlayer);
        _signalBus.Subscribe<BlockPlayerEvent>(Toggle);
        _signalBus.Subscribe<ResetPlayerCameraEvent>(ResetCamera);
        _signalBus.Subscribe<EnterUsableModeEvent>(EnterUsableMode);
        _signalBus.Subscribe<RotateCameraWhileUsableModeEvent>(RotateWhileUsableMode);
        _signalBus.Subscribe<ExitUsableModeEvent>(ExitUsableMode);
        _signalBus.Subscribe<SaveSettingsEvent>(SetCameraFOV);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<ResetPlayerEvent>(ResetPlayer);
        _signalBus.Unsubscribe<BlockPlayerEvent>(Toggle);
        _signalBus.Unsubscribe<ResetPlayerCameraEvent>(ResetCamera);
        _signalBus.Unsubscribe<EnterUsableModeEvent>(EnterUsableMode);
        _signalBus.Unsubscribe<RotateCameraWhileUsableModeEvent>(RotateWhileUsableMode);
        _signalBus.Unsubscribe<ExitUsableModeEvent>(ExitUsableMode);
        _signalBus.Unsubscribe<SaveSettingsEvent>(SetCameraFOV);
    }

    private void Awake()
    {
        // Snaps the main camera to the player's camera holder before the first frame, so the view
        // starts at the player.
        _mainCamera = Camera.main;
        _mainCamera.transform.position = _cam.transform.position;
        SetCameraFOV();
    }

    void Start()
    {
        _currSpeed = Speed;
        _rig = GetComponent<Rigidbody>();
        // The camera's starting local offset is the rest position that step bobbing and crouching
        // are added to.
        _camDefaultY = _cam.localPosition.y;
        _camDefaultX = _cam.localPosition.x;
        
        // The ellipse calculator is optional; without it, usable-mode movement gets no extra
        // slowdown.
        gameObject.TryGetComponent(out _ellipseCalculator);
    }

    void FixedUpdate()
    {
        LimitVelocity();
        MovePlayer();
        RotatePlayer();
        RotateCam();
        SimulateSteps();
        CheckIfShouldForceRotate();
        RotateWhileUsableMode();
    }

    void Update()
    {
        GetMouseInputs();
        GetCrouchInput();
        SetSpeed();
    }

    public void ResetCamera()
    {
        _cam.DOLocalRotate(Vector3.zero, .2f);
    }

    public Quaternion GetCameraRotation()
    {
        return _cam.rotation;
    }

    public void SetCameraRotation(Quaternion rotation)
    {
        _cam.localRotation = rotation;
    }

    private void ResetPlayer()
    {
        // Moves the body and the main camera to fixed coordinates. The rigidbody position is set
        // directly, so no velocity is added.
        _rig.position = new Vector3(45.5f, 0.828f, -16.5f);
        _mainCamera.transform.position = new Vector3(45.5f, 1.5f, -16.5f);
    }

    private void SetSpeed()
    {
        // MovePlayer applies the run multiplier on top of this base, so crouched running is
        // _crouchSpeed times RunMultiplier.
        _currSpeed = _crouched ? _crouchSpeed : Speed;
    }
    
    private void SetCameraFOV()
    {
        _cam.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView = _gameSetting.FieldOfView;
    }

    private void GetMouseInputs()
    {
        if (!Enabled)
            return;

        // Look values are zeroed before the usable-mode check, so leftover mouse motion cannot
        // keep turning the view once usable mode starts.
        _mouseInputX = 0;
        _mouseInputY = 0;

        if (_usableMode)
            return;
        
        if (!Enabled)
            return;

        var mouseInput = _inputController.LookWithSensivitySetting();
        // Dividing the per-frame look delta by the smoothed frame time gives a per-second rate, so
        // turn speed does not depend on frame rate; for example, a delta of 0.5 at 0.01 s gives
        // 50.
        _mouseInputX = mouseInput.x / Time.smoothDeltaTime;
        _mouseInputY = mouseInput.y / Time.smoothDeltaTime;
    }

    private void GetCrouchInput()
    {
        if (!Enabled)
            return;

        if (_input.CrouchPressed)
            StartCrouch();

        if (_input.CrouchReleased)
            EndCrouch();
    }
    
    private void CheckIfShouldForceRotate()
    {
        if (!_shouldForceRotation)
            return;
        
        // Applies the rotation queued by RotateTowards on the next physics step, then clears the
        // flag so it is used once.
        ForceRotation(nextStep);
        _shouldForceRotation = false;
    }

  

    private float CrouchHeight()
    {
        // The six cage, run and building locations use the deeper crouch offset; every other
        // location uses the normal one.
        if (_player.LocationChecker.CurrentLocation == LocationType.KittyCage ||
            _player.LocationChecker.CurrentLocation == LocationType.PuppyCage ||
            _player.LocationChecker.CurrentLocation == LocationType.KittyRun ||
            _player.LocationChecker.CurrentLocation == LocationType.PuppyRun ||
            _player.LocationChecker.CurrentLocation == LocationType.KittyBuilding ||
            _player.LocationChecker.CurrentLocation == LocationType.PuppyBuilding)
            return _lowerCrouchYHeight;

        return _crouchYHeight;
    }

    private void StartCrouch()
    {
        DOTween.Kill(_currCrouchHeight);
        _crouched = true;
        // Tweens the camera's crouch offset over 0.2 s in the fixed update loop, matching
        // SimulateSteps, which reads it in FixedUpdate.
        DOTween.To(() => _currCrouchHeight, x => _currCrouchHeight = x, CrouchHeight(), .2f).SetUpdate(UpdateType.Fixed);
    }

    private void EndCrouch()
    {
        DOTween.Kill(_currCrouchHeight);
        _crouched = false;
        DOTween.To(() => _currCrouchHeight, x => _currCrouchHeight = x, 0, .2f).SetUpdate(UpdateType.Fixed);
    }

    private void LimitVelocity()
    {
        // Damps velocity every physics step in the player's local frame. Sideways speed is halved
        // and forward speed divided by 1.2, so a local velocity of (4, 0, 6) becomes (2, 0, 5).
        // Vertical speed is kept, so falling is untouched.
        Vector3 localVel = transform.InverseTransformDirection(_rig.velocity);

        localVel.x = localVel.x / 2;
        localVel.z = localVel.z / 1.2f;

        _rig.velocity = transform.TransformDirection(localVel);
    }

    private void MovePlayer()
    {
        if (!Enabled)
            return;

        // Example: base 33 running at 1.4 gives 46.2, and usable mode at 0.8 lowers that to 36.96.
        float moveSpeed = _input.IsRunning ? _currSpeed * RunMultiplier : _currSpeed;

        moveSpeed *= _usableMode ? _slowedMoveSpeedForUsableMode : 1;


        var inputMoveZ = _input.VerticalMovement;
        var inputMoveX = _input.HorizontalMovement;


        if (_usableMode && _interactTarget)
        {
            // Slow down movement in ellipse calculator

            if (_ellipseCalculator != null && _ellipseCalculator.IsEllipseCalculatorActive())
                moveSpeed *= _ellipseCalculator.RotationSpeedModifier;


            // Near the target only forward input is removed, so the player can still back away or
            // strafe.
            if (Vector3.Distance(transform.position, _interactTarget.position) < _distToTargetUsableMode)
                inputMoveZ = inputMoveZ > 0 ? 0 : inputMoveZ;
        }

        // VelocityChange adds speed directly regardless of mass. With a 0.02 s step and full
        // forward input at speed 33, that is 0.66 per step before LimitVelocity damps it. Strafing
        // uses double the speed.
        _rig.AddForce(transform.forward * moveSpeed * inputMoveZ * Time.fixedDeltaTime, ForceMode.VelocityChange);
        _rig.AddForce(transform.right * moveSpeed * 2 * inputMoveX * Time.fixedDeltaTime, ForceMode.VelocityChange);
    }
    
    private void RotatePlayer()
    {
        if (!Enabled)
            return;

        if (_usableMode)
            return;

        if (float.IsNaN(_mouseInputX))
            return;

        if (float.IsNaN(_rig.rotation.eulerAngles.y))
            return;

        Quaternion nextRotation = Quaternion.Euler(0,
            _rig.rotation.eulerAngles.y + (AutoRotate ? 10 : _mouseInputX) * RotateSpeed, 0);


        // Skips the rotation if any quaternion component is NaN, so a bad input frame cannot
        // corrupt the rigidbody rotation.
        if (float.IsNaN(nextRotation.x) || float.IsNaN(nextRotation.y) || float.IsNaN(nextRotation.z) ||
            float.IsNaN(nextRotation.w))
            return;

        _rig.MoveRotation(nextRotation);
    }

    private void RotateCam()
    {
        if (!Enabled)
            return;

        if (_usableMode)
            return;

        if (float.IsNaN(_mouseInputY))
            return;

        Vector3 camCurrentRot = new Vector3(-_mouseInputY, 0, 0) * RotateSpeed;

        var camRotation = _cam.localRotation.eulerAngles + camCurrentRot;

        // Local eulerAngles report pitch from 0 to 360. Values above 180 are mapped to negative,
        // so 350 becomes -10, before clamping to ±77 degrees.
        camRotation.x = camRotation.x > 180 ? camRotation.x -= 360 : camRotation.x;
        camRotation.x = Mathf.Clamp(camRotation.x, -77, 77);

        if (camRotation.sqrMagnitude == 0)
            return;

        if (float.IsNaN(camRotation.x) || float.IsNaN(camRotation.y) || float.IsNaN(camRotation.z))
            return;

        _cam.localRotation = Quaternion.Euler(camRotation);
    }

    /// <summary>
    /// Splits a world rotation into yaw for the body and pitch for the camera, wrapping and
    /// clamping pitch the same way as RotateCam.
    /// </summary>
    public void ForceRotation(Quaternion rot)
    {
        Vector3 rotation = rot.eulerAngles;
        Vector3 playerRotation = new Vector3(_rig.transform.rotation.x, rotation.y, _rig.transform.rotation.z);
        _rig.MoveRotation(Quaternion.Euler(playerRotation));

        Vector3 camRotation = new Vector3(rotation.x, 0, 0);

        camRotation.x = camRotation.x > 180 ? camRotation.x -= 360 : camRotation.x;
        camRotation.x = Mathf.Clamp(camRotation.x, -77, 77);

        _cam.localRotation = Quaternion.Euler(camRotation);
    }

    /// <summary>
    /// Only queues a rotation; it is applied on the next FixedUpdate. The step is the angle to the
    /// target times speed times deltaTime, so each call covers a fixed share of the remaining gap:
    /// 40 degrees off at speed 5 and 0.02 s moves 4 degrees.
    /// </summary>
    public void RotateTowards(Vector3 pos, float speed = 5)
    {
        var current = _cam.transform.position;
        Vector3 dir = pos - current;
        Quaternion lookRot = Quaternion.LookRotation(dir.normalized);

        float rotationAngle = Quaternion.Angle(lookRot, _cam.transform.rotation);

        nextStep = Quaternion.RotateTowards(_cam.transform.rotation, lookRot,
            Time.deltaTime * speed * rotationAngle);

        _shouldForceRotation = true;
    }

    private void SimulateSteps()
    {
        var currentPos = _cam.localPosition;

        // Both timers grow with distance moved, scaled by StepSpeed. At 5 units per second,
        // StepSpeed 1 and a 0.02 s step, each gains 0.1 per step.
        _stepHighTiming += StepSpeed * Time.fixedDeltaTime * _rig.velocity.magnitude;
        _stepWidthTiming += StepSpeed * Time.fixedDeltaTime * _rig.velocity.magnitude;

        // The height timer wraps every 1 and the width timer every 2, each firing a footstep. On
        // the step where the width timer reaches 2, the height timer also reaches 1, but only the
        // width check handles it, so one sound fires.
        if (_stepHighTiming >= 1f && _stepWidthTiming < 2)
        {
            _stepHighTiming = 0;
            _signalBus.Fire(new PlayPlayerFootStepEvent());
        }

        if (_stepWidthTiming >= 2)
        {
            _stepWidthTiming = 0;
            _stepHighTiming = 0;
            _signalBus.Fire(new PlayPlayerFootStepEvent());
        }

        // The crouch offset always applies to height; only the curve bob depends on the game
        // setting.
        currentPos.y = _gameSetting.SimulateStepVertically
            ? _camDefaultY + _currCrouchHeight + StepHeight.Evaluate(_stepHighTiming)
            : _camDefaultY + _currCrouchHeight;

        currentPos.x = _gameSetting.SimulateStepHorizontally
            ? _camDefaultX + StepWidth.Evaluate(_stepWidthTiming)
            : _camDefaultX;


        _cam.localPosition = currentPos;
    }


    /// <summary>
    /// Treats the caller list as a set: a repeated block from the same caller is ignored, and an
    /// unblock removes only that caller.
    /// </summary>
    private void Toggle(BlockPlayerEvent blockPlayer)
    {
        if (blockPlayer.Blocked)
        {
            if (!_blockPlayerCallers.Contains(blockPlayer.Caller))
                _blockPlayerCallers.Add(blockPlayer.Caller);

            return;
        }

        _blockPlayerCallers.Remove(blockPlayer.Caller);
    }

    private void EnterUsableMode(EnterUsableModeEvent myEvent)
    {
        _currUsableAddAngleX = 0;
        _currUsableAddAngleY = 0;
        _interactTarget = myEvent.FocusPoint;
        _usableMode = true;
        _distToTargetUsableMode = myEvent.MinDist;
    }

    private void RotateWhileUsableMode()
    {
        if (!_usableMode)
            return;

        if (!_interactTarget)
            return;

        if (!Enabled)
            return;

        // Maps the simulated cursor to a view offset of up to 50 degrees each way. On a 1920-wide
        // screen, x 0 at the left edge gives 50, the centre gives 0 and the right edge gives -50.
        // The vertical axis works the same way using screen height.
        float targetAngle = 50f * ((Screen.width / 2 - _playerHandle.GetPlayerFocus().SimulatedMousePos().x) / (Screen.width / 2));
        float targetAngleY = 50f * ((-Screen.height / 2 + _playerHandle.GetPlayerFocus().SimulatedMousePos().y) / (Screen.height / 2));

        float rotSpeed = _usableModeRotSpeed * _gameSetting.CurrentSetting.CameraSpeedDuringInteraction;
        
        
        // Lerping by fixedDeltaTime times speed eases the offsets toward their targets instead of
        // snapping.
        _currUsableAddAngleX = Mathf.Lerp(_currUsableAddAngleX, targetAngleY,
            Time.fixedDeltaTime * rotSpeed);
        _currUsableAddAngleY = Mathf.Lerp(_currUsableAddAngleY, targetAngle,
            Time.fixedDeltaTime * rotSpeed);

        // The target direction is measured from the player's horizontal position at camera height,
        // so looking at it pitches the view to the target's height.
        Vector3 targetPoint = _interactTarget.position - new Vector3(transform.position.x,
            _cam.transform.position.y, transform.position.z);

        targetPoint = targetPoint.normalized;

        Quaternion q = Quaternion.LookRotation(targetPoint, Vector3.up) *
                       Quaternion.Euler(-_currUsableAddAngleX, -_currUsableAddAngleY, 0);

        if (_usableMode)
            ForceRotation(q);
    }

    private void ExitUsableMode(ExitUsableModeEvent myEvent)
    {
        // Clearing the target also stops RotateWhileUsableMode and the near-target forward block.
        _interactTarget = null;
        _usableMode = false;
    }
}

/*
 * Records player input and pose during play and replays them to drive the player automatically.
 * Return toggles recording: a coroutine snapshots camera rotation, position and UI cursor at fixed
 * intervals. Each non-continuous action routed into the public OnPlayerInputActionTriggered goes
 * into _recordedActions and also becomes an extra snapshot carrying that action, all stamped with
 * _timePassed. Space toggles playback: with recorded actions it restores the captured start pose
 * and walks the snapshots in order, tweening pose, warping the cursor and re-sending actions
 * through InputController. Otherwise it restores the inspector start pose and runs the manual
 * action list, with input locked until EndPlayback.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Zenject;

public class InputSimulator : MonoBehaviour
{
    /// <summary>
    /// Filled by RecordAction while recording. Its first entry also triggers capture of the start
    /// pose, and a non-empty list selects the recorded branch in PlaybackController.
    /// </summary>
    [SerializeField] private List<InputActionObject> _recordedActions = new List<InputActionObject>();
    [SerializeField] private List<InputActionReferenceObject> _manuallyAddedActions = new List<InputActionReferenceObject>();

    /// <summary>
    /// Time-ordered snapshots from both the interval coroutine and per-action captures. Playback
    /// consumes a queue copy, so the list survives for repeated replays.
    /// </summary>
    [SerializeField] private List<PlayerState> _recordedPlayerStates = new List<PlayerState>();

    [SerializeField] private float _timeBetweenRecordingPlayerStates = 1f;
    /// <summary>
    /// Length of every position and rotation tween during playback, independent of the time gap
    /// between snapshots.
    /// </summary>
    [SerializeField] private float _timeBetweenPlayingPlayerStates = 1f;

    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly InputController _inputController;
    [Inject] private readonly InputData _inputData;

    [SerializeField] private Vector3 _startCameraPositionManual;
    [SerializeField] private Vector3 _startCameraRotationManual;
    [SerializeField] private Vector3 _startPlayerPositionManual;
    [SerializeField] private Vector3 _startPlayerRotationManual;

    [SerializeField] private Image _IconPanel;
    [SerializeField] private Sprite _recordingIcon;
    [SerializeField] private Sprite _playingIcon;
    [SerializeField] private Sprite _stopIcon;
    [SerializeField] private TextMeshProUGUI _textPanel;

    [SerializeField] private PlayerInput _playerInput;

    /// <summary>
    /// Seconds since recording or playback began; stamps snapshots and actions, and is reset by
    /// StartPlayback and RecordController.
    /// </summary>
    private float _timePassed;

    private bool _isRecordingActions;
    private bool _isPlayingActions;

    private Vector3 _startPlayerPosition;
    private Vector3 _startCameraPosition;

    private Quaternion _startPlayerRotation;
    private Quaternion _startCameraRotation;

    /// <summary>
    /// Handles kept so EndPlayback can stop the running playback chain and its current step.
    /// </summary>
    private Coroutine _currentCoroutine;
    private Coroutine _currentSubCoroutine;
    private Coroutine _recordingPlayerStatesCoroutine;

    /// <summary>
    /// Helper transform used only as a tween target; its rotation is copied to the player on each
    /// tween update.
    /// </summary>
    private Transform _cameraTransformSimulation;
    
    #region Unity Methods

    /// <summary>
    /// Replaces any inspector PlayerInput with the one owned by InputController and subscribes to
    /// it, so every triggered action reaches the private callback below.
    /// </summary>
    private void Start()
    {
        _playerInput = _inputController.PlayerInput;
        _playerInput.onActionTriggered += OnPlayerInputActionTriggered;
        
        _cameraTransformSimulation = new GameObject("Camera simulation").transform;
    }

    private void Update()
    {
        PanelController();
        
        if (Input.GetKeyDown(KeyCode.Space))
            PlaybackController();

        if (Input.GetKeyDown(KeyCode.Return))
            RecordPlayerStates();

        if (_isRecordingActions || _isPlayingActions)
            _timePassed += Time.deltaTime;
    }
    
    /// <summary>
    /// Fixed steps counted since DoAction last reset it; only used for its log.
    /// </summary>
    private int framesCounted;

    private void FixedUpdate()
    {
        framesCounted++;
    }

    #endregion

    #region States

    /// <summary>
    /// Snapshot of camera rotation, player position and UI cursor at a recording time, plus any
    /// actions that occurred at that moment.
    /// </summary>
    [Serializable]
    public class PlayerState
    {
        public float Time;
        public Quaternion Rotation;
        public Vector3 Position;
        public Vector2 MousePosition;

        public List<InputActionObject> Actions = new List<InputActionObject>();

        public PlayerState(Quaternion rotation, Vector3 position, Vector2 mousePosition, float time)
        {
            Time = time;
            Rotation = rotation;
            Position = position;
            MousePosition = mousePosition;
        }

        public void AddAction(InputActionObject action)
        {
            Actions.Add(action);
        }
    }

    /// <summary>
    /// A second press stops the interval coroutine. A first press clears both recorded lists and
    /// starts it; the timer is not reset here.
    /// </summary>
    private void RecordPlayerStates()
    {
        if (_isRecordingActions)
        {
            _isRecordingActions = false;
            StopCoroutine(_recordingPlayerStatesCoroutine);
            return;
        }

        _recordedPlayerStates.Clear();
        _recordedActions.Clear();

        _isRecordingActions = true;

        _recordingPlayerStatesCoroutine = StartCoroutine("RecordingStates");
    }

    /// <summary>
    /// Takes one snapshot, waits the interval, then starts a fresh copy of itself by name and
    /// stores its handle, so the stored handle points at the live link of the chain that
    /// RecordPlayerStates stops.
    /// </summary>
    private IEnumerator RecordingStates()
    {
        var state = new PlayerState(_player.PlayerMovement.GetCameraRotation(), _player.PlayerMovement.transform.position, _inputData.CursorPositionUI, _timePassed);
        _recordedPlayerStates.Add(state);

        yield return new WaitForSeconds(_timeBetweenRecordingPlayerStates);

        _recordingPlayerStatesCoroutine = StartCoroutine("RecordingStates");
    }
    
        /// <summary>
        /// Replays one snapshot per call, then restarts itself with the same, now shorter, queue.
        /// The wait equals the gap to the next snapshot, or 1 second for the last; snapshots at 0,
        /// 1.0 and 1.4 wait 1.0, 0.4 and 1. Attached actions fire only after the wait and one fixed
        /// step.
        /// </summary>
        private IEnumerator DoRecordedPlayerStates(Queue<PlayerState> playerStates)
        {
            // An empty queue ends playback, which also covers replaying an empty recording.
            if (playerStates.Count <= 0)
            {
                EndPlayback();
                yield break;
            }
            
            var duration = 1f;
            var currentState = playerStates.Dequeue();
    
            if (playerStates.TryPeek(out var nextState)) 
                duration = nextState.Time - currentState.Time;
    
            RotatePlayerSmoothlyTo(currentState.Rotation);
            MovePlayerSmoothlyTo(currentState.Position);
            
            Mouse.current.WarpCursorPosition(currentState.MousePosition);
            
            yield return new WaitForSeconds(duration);

            if (currentState.Actions.Count > 0)
                yield return new WaitForFixedUpdate();

            foreach (var action in currentState.Actions)
            {
                SimulateAction(action);
            }

            _currentCoroutine = StartCoroutine("DoRecordedPlayerStates", playerStates);
        }

    /// <summary>
    /// Moves the player's root transform linearly over the fixed playback tween time.
    /// </summary>
    private void MovePlayerSmoothlyTo(Vector3 pos)
    {
        _player.transform.DOMove(pos, _timeBetweenPlayingPlayerStates).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Rotates the helper transform and pushes its rotation to the player on each update, so the
    /// camera turns smoothly instead of jumping.
    /// </summary>
    private void RotatePlayerSmoothlyTo(Quaternion rotation)
    {
        _cameraTransformSimulation.DORotateQuaternion(rotation, 
            _timeBetweenPlayingPlayerStates).OnUpdate(() =>
        {
            _player.PlayerMovement.ForceRotation(_cameraTransformSimulation.rotation);
        }).SetUpdate(UpdateType.Normal).SetEase(Ease.Linear);
    }

    #endregion

    #region Playback Recorded

    /// <summary>
    /// Sends one recorded action after a physics step, buttons with a zero vector and value actions
    /// with the recorded vector, then holds for duration by summing frame deltas.
    /// </summary>
    private IEnumerator DoRecordedAction(InputActionObject actionObject, float duration)
    {
        Debug.Log($"Starting action: {actionObject.InputAction.name}, Phase: {actionObject.Phase}");
        
        yield return new WaitForFixedUpdate();
        
        if (actionObject.InputAction.type == InputActionType.Button)
            _inputController.OnPlayerInputActionTriggered(actionObject.InputAction, actionObject.Phase, new Vector2());
        else if (actionObject.InputAction.type == InputActionType.Value)
            _inputController.OnPlayerInputActionTriggered(actionObject.InputAction, actionObject.Phase, actionObject.Vector);

        var timer = 0f;

        while(timer < duration)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        
        Debug.Log($"Ending action: {actionObject.InputAction.name}, Phase: {actionObject.Phase}");
    }
    
    /// <summary>
    /// Replays _recordedActions by timing. It waits the first action's start time, then holds each
    /// action for the gap to the next one, or 0.5 seconds for the last; start times 0.2 and 0.7
    /// give a 0.2 wait, then 0.5 and 0.5. Each step is awaited, so actions never overlap. Does
    /// nothing while recording or already playing.
    /// </summary>
    private IEnumerator DoRecordedActions(List<InputActionObject> actions)
    {
        if (_isRecordingActions) yield break;
        if (_isPlayingActions) yield break;
        if (actions.Count <= 0) yield break;
        StartPlayback(actions.Count);
        yield return new WaitForSeconds(actions[0].StartTime);
        for (var i = 0; i < actions.Count; i++)
        {
            var duration = i+1 < actions.Count ? actions[i+1].StartTime - actions[i].StartTime:0.5f;
            yield return _currentSubCoroutine = StartCoroutine(DoRecordedAction(actions[i], duration));
        }
        EndPlayback();
    }
    
    #endregion

    #region PlaybackManual

    /// <summary>
    /// Inspector-authored step: an action reference, the phase to send, a vector for value actions
    /// and how long to hold before the next step.
    /// </summary>
    [Serializable]
    public class InputActionReferenceObject
    {
        public InputActionReference ActionReference;
        public InputActionPhase Phase;
        public Vector2 Vector;
        public float Duration;

        public InputActionReferenceObject(InputActionReference actionReference, InputActionPhase phase, Vector2 vector, float duration)
        {
            ActionReference = actionReference;
            Phase = phase;
            Vector = vector;
            Duration = duration;
        }
    }

    /// <summary>
    /// Sends one authored action a frame after starting, then waits one more frame plus Duration.
    /// The fixed-step counter is reset right before sending, so the final log shows how many
    /// physics steps passed during the step.
    /// </summary>
    private IEnumerator DoAction(InputActionReferenceObject actionObject)
    {
        Debug.Log($"Starting action: {actionObject.ActionReference.name}, Phase: {actionObject.Phase}");
        
        yield return null;
        
        framesCounted = 0;
        
        if (actionObject.ActionReference.action.type == InputActionType.Button)
            _inputController.OnPlayerInputActionTriggered(actionObject.ActionReference.action, actionObject.Phase, new Vector2());
        else if (actionObject.ActionReference.action.type == InputActionType.Value)
            _inputController.OnPlayerInputActionTriggered(actionObject.ActionReference.action, actionObject.Phase, actionObject.Vector);
        
        yield return null;
        yield return new WaitForSeconds(actionObject.Duration);
        
        Debug.Log($"Frames counted: {framesCounted}");
        
        Debug.Log($"Ending action: {actionObject.ActionReference.name}, Phase: {actionObject.Phase}");
    }
    
    /// <summary>
    /// Runs the authored steps one after another, each preceded by a physics step; refuses to start
    /// while recording or already playing.
    /// </summary>
    private IEnumerator DoActions(List<InputActionReferenceObject> actions)
    {
        if (_isRecordingActions) yield break;
        if (_isPlayingActions) yield break;
        if (actions.Count <= 0) yield break;
        StartPlayback(actions.Count);

        for (var i = 0; i < actions.Count; i++)
        {
            yield return new WaitForFixedUpdate();
            yield return _currentSubCoroutine = StartCoroutine(DoAction(actions[i]));
        }
        EndPlayback();
    }

    #endregion

    #region Playback Controller

    /// <summary>
    /// A press during playback stops it. Otherwise input is locked and the branch depends on
    /// whether any action was recorded. The recorded branch restores the captured start pose and
    /// replays the snapshot list; the manual branch restores the inspector pose and runs the
    /// authored steps, which call StartPlayback themselves.
    /// </summary>
    private void PlaybackController()
    {
        if (_isPlayingActions)
        {
            EndPlayback();
            return;
        }
        
        _inputController.LockInput(true);

        if (_recordedActions.Count > 0)
        {
            MovePlayerAndCameraToStartPositionAndRotation(
                _startCameraPosition, 
                _startCameraRotation, 
                _startPlayerPosition, 
                _startPlayerRotation);
            
            StartPlayback(_recordedPlayerStates.Count);
            _currentCoroutine = StartCoroutine(DoRecordedPlayerStates(new Queue<PlayerState>(_recordedPlayerStates)));
        }
        else
        {
            MovePlayerAndCameraToStartPositionAndRotation(
                _startCameraPositionManual, 
                _startCameraRotationManual, 
                _startPlayerPositionManual, 
                _startPlayerRotationManual);
            
            _currentCoroutine = StartCoroutine(DoActions(_manuallyAddedActions));
        }
    }

    /// <summary>
    /// Marks playback active and restarts the timer; count only feeds the log.
    /// </summary>
    private void StartPlayback(int count = 0)
    {
        _isPlayingActions = true;
        _timePassed = 0f;
        
        if (count > 0)
            Debug.Log($"Playback STARTED with {count} actions");
    }

    /// <summary>
    /// Stops the stored coroutines, clears the playing flag and releases the input lock taken in
    /// PlaybackController.
    /// </summary>
    private void EndPlayback()
    {
        if (_currentSubCoroutine != null)
            StopCoroutine(_currentSubCoroutine);
        
        if (_currentCoroutine != null)
            StopCoroutine(_currentCoroutine);
        
        _isPlayingActions = false;
        
        _inputController.LockInput(false);
        
        Debug.Log("Playback ENDED");
    }
    
    /// <summary>
    /// Delivers a recorded action to both the player and UI handlers of InputController. Value
    /// actions carry their vector only to the player handler; the UI handler always receives a zero
    /// vector.
    /// </summary>
    private void SimulateAction(InputActionObject actionObject)
    {
        if (actionObject.InputAction.type == InputActionType.Button)
        {
            _inputController.OnPlayerInputActionTriggered(actionObject.InputAction, actionObject.Phase, new Vector2());
            _inputController.OnUIInputActionTriggered(actionObject.InputAction, actionObject.Phase, new Vector2());
        }
        else if (actionObject.InputAction.type == InputActionType.Value)
        {
            _inputController.OnUIInputActionTriggered(actionObject.InputAction, actionObject.Phase, new Vector2());
            _inputController.OnPlayerInputActionTriggered(actionObject.InputAction, actionObject.Phase, actionObject.Vector);
        }
    }

    #endregion

    #region Record Controller

    /// <summary>
    /// Toggles the recording flag and restarts the timer, clearing recorded actions when turning
    /// on.
    /// </summary>
    private void RecordController()
    {
        if (!_isRecordingActions)
        {
            _recordedActions.Clear();
            Debug.Log("Recording STARTED");
        }
        else
            Debug.Log($"Recording ENDED with {_recordedActions.Count} actions");

        _timePassed = 0;
        _isRecordingActions = !_isRecordingActions;
    }

    /// <summary>
    /// One captured action: its phase, its vector, the recording time it happened at and the frame
    /// delta at capture.
    /// </summary>
    public class InputActionObject
    {
        public InputAction InputAction;
        public InputActionPhase Phase;
        public Vector2 Vector;
        
        public InputActionObject(InputAction inputAction, InputActionPhase phase, Vector2 vector, float startTime, float deltaTime)
        {
            InputAction = inputAction;
            Phase = phase;
            Vector = vector;
            StartTime = startTime;
            DeltaTime = deltaTime;
        }

        public float StartTime;
        public float DeltaTime;
    }

    /// <summary>
    /// Ignored unless recording. The first action of a recording also captures the start pose used
    /// by playback. Performed is stored as Started, while other phases are kept as they are.
    /// </summary>
    public void RecordAction(InputAction action, InputActionPhase phase, Vector2 vector)
    {
        if (!_isRecordingActions)
            return;
        
        var vectorToRecord = vector;
        if (_recordedActions.Count == 0)
            RecordPlayerAndCameraStartPositionAndRotation();
        if(phase == InputActionPhase.Performed)
            phase = InputActionPhase.Started;
        
        _recordedActions.Add(new InputActionObject(action, phase, vectorToRecord, _timePassed, Time.deltaTime));
        
        Debug.Log($"Action added: {action.name}, Phase: {phase}, Vector: X:{vector.x}, Y:{vector.y}, Time: {_timePassed}");
        Debug.Log($"Actions on the list: {_recordedActions.Count}");
    }

    /// <summary>
    /// Captures the pose that PlaybackController restores before replaying recorded snapshots.
    /// </summary>
    private void RecordPlayerAndCameraStartPositionAndRotation()
    {
        _startCameraPosition = Camera.main.transform.position;
        _startCameraRotation = _player.PlayerMovement.GetCameraRotation();

        _startPlayerPosition = _player.PlayerMovement.transform.position;
        _startPlayerRotation = _player.PlayerMovement.transform.rotation;
    }

    private void MovePlayerAndCameraToStartPositionAndRotation(Vector3 cameraPosition, Quaternion cameraRotation, Vector3 playerPosition, Quaternion playerRotation)
    {
        Camera.main.transform.position = cameraPosition;
        _player.PlayerMovement.SetCameraRotation(cameraRotation);

        _player.PlayerMovement.transform.position = playerPosition;
        _player.PlayerMovement.transform.rotation = playerRotation;
    }
    
    
    /// <summary>
    /// Overload for inspector values given as Euler angles in degrees.
    /// </summary>
    private void MovePlayerAndCameraToStartPositionAndRotation(Vector3 cameraPosition, Vector3 cameraRotation, Vector3 playerPosition, Vector3 playerRotation)
    {
        Camera.main.transform.position = cameraPosition;
        _player.PlayerMovement.SetCameraRotation(Quaternion.Euler(cameraRotation));

        _player.PlayerMovement.transform.position = playerPosition;
        _player.PlayerMovement.transform.rotation = Quaternion.Euler(playerRotation);
    }

    public void RecordAction(InputAction action, InputActionPhase phase)
    {
        RecordAction(action, phase, Vector2.zero);
    }

    #endregion

    #region Input Panel

    /// <summary>
    /// Shows the icon and label for playing, recording or idle; while both flags are true no branch
    /// matches and the panel keeps its last state.
    /// </summary>
    private void PanelController()
    {
        if(_isPlayingActions && !_isRecordingActions)
        {
            _IconPanel.GetComponent<Image>().sprite = _playingIcon;
            _textPanel.text = "Playback";
        }
           
        if(!_isPlayingActions && _isRecordingActions)
        {
            _IconPanel.GetComponent<Image>().sprite = _recordingIcon;
            _textPanel.text = "Recording...";
        }

        if(!_isPlayingActions && !_isRecordingActions)
        {
            _IconPanel.GetComponent<Image>().sprite = _stopIcon;
            _textPanel.text = string.Empty;
        }
    }

    #endregion

    /// <summary>
    /// Value actions are read as Vector2 before forwarding; other actions forward with the default
    /// zero vector.
    /// </summary>
    private void OnPlayerInputActionTriggered(InputAction.CallbackContext context)
    {
        if (context.action.type == InputActionType.Value)
        {
            var input = context.action.ReadValue<Vector2>();
            OnPlayerInputActionTriggered(context.action, context.action.phase, input);
        }
        else
            OnPlayerInputActionTriggered(context.action, context.action.phase);
    }

    /// <summary>
    /// Continuous movement, look and cursor actions are filtered out, so only discrete actions are
    /// recorded. RecordAction receives no vector, while the snapshot created alongside keeps
    /// optionalInput, and playback sends that snapshot copy through SimulateAction.
    /// </summary>
    public void OnPlayerInputActionTriggered(InputAction action, InputActionPhase phase, Vector2 optionalInput = new Vector2())
    {
        var name = action.name;

        if(name == InputActions.Move)
            return;
        if(name == InputActions.Look)
            return;
        if(name == InputActions.LookUI)
            return;
        if(name == InputActions.CursorPosition)
            return;
        if(name == InputActions.CursorPositionUI)
            return;
        
        RecordAction(action, phase);

        if (_isRecordingActions)
        {
            var state = new PlayerState(_player.PlayerMovement.GetCameraRotation(), _player.PlayerMovement.transform.position, _inputData.CursorPositionUI, _timePassed);
            _recordedPlayerStates.Add(state);
            state.AddAction(new InputActionObject(action, phase, optionalInput, 0, 0));
        }
    }
}

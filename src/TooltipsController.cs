/*
 * Places a tooltip anchor in screen space over a target received by signal, and switches between
 * centre and corner tooltip layouts. A target arrives as a renderer and/or a transform with screen
 * and world offsets. The transform is preferred, otherwise the renderer's bounds centre is used;
 * the point is projected through the main camera and then shifted by the screen offset. The
 * position is refreshed on every fixed step, on each new target and on toggle, and targets are
 * ignored while the player is in usable mode.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;
using Cursor = UnityEngine.Cursor;

public class TooltipsController : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalbus;
    [Inject] private readonly PlayerHandle _player;
    [SerializeField] private Transform _center;
    [SerializeField] private GameObject _tooltipsCenter;
    [SerializeField] private GameObject _tooltipsCorner;

    private Vector2 _screenOffset = Vector2.zero;
    private Vector3 _worldOffset = Vector3.zero;
    private Renderer _targetByRenderer = null;
    private Transform _targetByTransform = null;
    /// <summary>
    /// Taken again on every enable, so a camera swapped while this object was inactive is picked
    /// up.
    /// </summary>
    private Camera _mainCamera;

    /// <summary>
    /// Checked by UpdateCursorPosition; while it is false the anchor stays where it is.
    /// </summary>
    private bool _updatePos = true;
    
    private void Awake()
    {
        // Subscribing in Awake lets toggle events reach this object while it is inactive and
        // switch it back on.
        _signalbus.Subscribe<ToggleTooltipEvent>(ToggleTooltip);
        _signalbus.Subscribe<PassTooltipTargetEvent>(ReciveTarget);
    }

    private void Start()
    {
        _tooltipsCenter.SetActive(true);
        // Begins in centre layout; ChangeMode flips both objects, so exactly one of them stays
        // active.
        _tooltipsCorner.SetActive(false);
    }

    private void OnEnable()
    {
        _mainCamera = Camera.main;
    }

    private void OnDestroy()
    {
        _signalbus.Unsubscribe<ToggleTooltipEvent>(ToggleTooltip);
        _signalbus.Unsubscribe<PassTooltipTargetEvent>(ReciveTarget);
    }

    /// <summary>
    /// Runs on the physics step, so the anchor updates at the fixed rate, not every frame.
    /// </summary>
    private void FixedUpdate()
    {
        UpdateCursorPosition();
    }

    private void Update()
    {
        ChangeMode();
    }

    private void ToggleTooltip(ToggleTooltipEvent myEvent)
    {
        // Positioned before activation so the tooltip does not appear for a frame at its old spot.
        UpdateCursorPosition();
        gameObject.SetActive(myEvent.Enabled);
    }

    private void ReciveTarget(PassTooltipTargetEvent myEvent)
    {
        // In usable mode the previous target and offsets are kept.
        if (_player.UsableMode) return;
        
        _targetByRenderer = myEvent.Target;
        _targetByTransform = myEvent.TargetByTransform;
        _screenOffset = myEvent.ScreenOffset;
        _worldOffset = myEvent.WorldOffset;
        
        UpdateCursorPosition();
    }

    private void UpdateCursorPosition()
    {
        // With no live target the anchor keeps its last position.
        if ((!_targetByRenderer && !_targetByTransform) || !_updatePos) return;
        
        Vector2 screenPos = new Vector2(Screen.width / 2, Screen.height / 2);
        
        if (_targetByTransform)
        {
            // Example: a target projected to (800, 400) with a screen offset of (0, 50) puts the
            // anchor at (800, 450); the depth from WorldToScreenPoint is dropped.
            screenPos = _mainCamera.WorldToScreenPoint(_targetByTransform.position + _worldOffset);
        }
        else if( _targetByRenderer)
        {
            screenPos = _mainCamera.WorldToScreenPoint(_targetByRenderer.bounds.center + _worldOffset);
        }
                
        screenPos += _screenOffset;
        
        _center.position = screenPos;
    }

    private void ChangeMode()
    {
        // Uses the raw keyboard, not the input bindings, so the V key cannot be remapped.
        if(Keyboard.current.vKey.wasPressedThisFrame)
        {
            _tooltipsCenter.SetActive(!_tooltipsCenter.activeSelf);
            _tooltipsCorner.SetActive(!_tooltipsCorner.activeSelf);
        }
    }
}

/*
 * Each frame, unless game time is stopped or focus is disabled, casts a ray from the main camera
 * to track which object and which Interactable the player is looking at. In usable mode the ray
 * instead goes through a simulated cursor, which is kept inside a screen margin. A hit moves the
 * focus transform to the hit point and stores the hit and its texture coordinate; a miss parks the
 * transform at a fixed distance. When focus changes, exit handling always runs before enter
 * handling, updating the focused Interactable, the held Interactable and the hologram system.
 * Detection range, mask and on/off state can be changed through public methods or through signals,
 * which are subscribed only while the component is enabled.
 */
using UnityEngine;
using Zenject;

public class PlayerFocus : MonoBehaviour
{
    [SerializeField] private Transform _focusPoint;
    /// <summary>
    /// Fraction of screen width and height kept as a margin for the simulated cursor; for example,
    /// 0.1 on a 1920-wide screen clamps x to 192..1728.
    /// </summary>
    [SerializeField] private float _simulationScreenPercentBoundaries;
    
    [SerializeField] private LayerMask _emptyHandDetectionMask = ~0;
    [SerializeField] private float _emptyHandDetectionDist = 1.7f;
    [SerializeField] private float _usableModeMouseSpeedScale = 1;

    private Transform _camPos;
    private Camera _cam;
    
    private RaycastHit _hitPoint;
    
    private GameObject _focusedObject;
    private Interactable _focusedInteractable;
    private Vector3 _lastFocusPos;
    
    /// <summary>
    /// Serialized, but Start overwrites it through ResetDetectionSettings with the empty-hand mask
    /// minus the excluded layers.
    /// </summary>
    [SerializeField] private LayerMask _currDetectionMask = ~0;
    /// <summary>
    /// Stays 3 only until Start replaces it with _emptyHandDetectionDist.
    /// </summary>
    private float _currDetectionDist = 3;
    
    /// <summary>
    /// Texture coordinate of the latest hit, widened from a Vector2 so z and w are zero; a miss
    /// leaves the old value in place.
    /// </summary>
    private Vector4 _focusedTexturePoint = Vector4.zero;
    
    private Vector2 _simulatedMousePos = Vector2.one;

    private bool _enabled = true;
    
    [Inject] private readonly PlayerHandle _playerHandle;
    [Inject] private readonly HologramSystem _hologramSystem;
    [Inject] private readonly InputController _inputController;
    [Inject] private readonly GameTimeController _gameTime;
    [Inject] private readonly SignalBus _signalBus;


    private void OnEnable()
    {
        _signalBus.Subscribe<SetPlayersFocusRange>(SetFocusDistance);
        _signalBus.Subscribe<ToggleFocusEvent>(ToggleFocus);
        _signalBus.Subscribe<RefreshPlayerFocusEvent>(RefreshPlayerFocus);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<SetPlayersFocusRange>(SetFocusDistance);
        _signalBus.Unsubscribe<ToggleFocusEvent>(ToggleFocus);
        _signalBus.Unsubscribe<RefreshPlayerFocusEvent>(RefreshPlayerFocus);
    }

    private void Start()
    {
        ResetDetectionSettings();
        _camPos = Camera.main.transform;
        _cam = Camera.main;
        // A language change drops the current focus, so the next frame re-enters the object and
        // shows its info again.
        I2.Loc.LocalizationManager.OnLocalizeEvent += RefreshFocus;
    }

    private bool _usableMode;
    private bool _usableModeMoveBlocked;
    private bool _dontInvokeOnEnter;

    private void Update()
    {
        if (_gameTime.TimeIsStopped()) return;
        
        CheckFocus();
    }

    private void CheckFocus()
    {
        if (!_enabled) return;
        
        RaycastHit hit;
        Ray ray = new Ray(_camPos.position, _camPos.forward);
        

        if (_usableMode)
        {
            Vector2 mouseMove = _inputController.UsableModeLookWithSensivitySetting();
            // While movement is blocked, the position freezes but is still clamped below.
            if (!_usableModeMoveBlocked) _simulatedMousePos += mouseMove * _usableModeMouseSpeedScale;
            
            // Clamping keeps the cursor inside the margin even if the screen shrinks or input
            // overshoots.
            _simulatedMousePos.x = Mathf.Clamp(_simulatedMousePos.x,
                Screen.width * _simulationScreenPercentBoundaries,
                Screen.width * (1 - _simulationScreenPercentBoundaries)
                );

            _simulatedMousePos.y = Mathf.Clamp(_simulatedMousePos.y,
                Screen.height * _simulationScreenPercentBoundaries,
                Screen.height * (1-_simulationScreenPercentBoundaries)
                );

            ray = _cam.ScreenPointToRay(_simulatedMousePos);
        }
        
        // Trigger colliders are ignored, so only solid colliders stop the ray.
        if (!Physics.Raycast(ray, out hit, _currDetectionDist, _currDetectionMask, QueryTriggerInteraction.Ignore))
        {
            if (!_usableMode)
            {
                ResetFocusPoint();
            }
            else
            { 
                // In usable mode the focus point follows the cursor ray at the empty-hand
                // distance, rather than pointing straight ahead.
                ResetFocusPointWhileUsableMode(ray);
            }
            
            CheckForOnOverExit();
            return;
        }

        _focusedTexturePoint = hit.textureCoord;
        _hitPoint = hit;
        SetFocusPoint(hit.point);
        // A refused object becomes null, so the exit below clears focus and the enter then returns
        // early because _focusedObject is already null; obj.layer is never read on null.
        GameObject obj = AbleToFocusObject(hit.collider.gameObject) ? hit.collider.gameObject : null;
        // Exit must come first, because it nulls _focusedObject, which lets the enter check pass
        // for the new object.
        CheckForOnOverExit(obj);
        CheckForNewEnteredObject(obj);
    }

    private void RefreshPlayerFocus(RefreshPlayerFocusEvent refreshPlayerFocusEvent)
    {
        if (_focusedInteractable == null) return;
        // An event with no Interactable refreshes whatever is focused; an event naming a different
        // Interactable is ignored.
        if (refreshPlayerFocusEvent.Interactable != null && refreshPlayerFocusEvent.Interactable != _focusedInteractable) return;
        
        if (_playerHandle.IsHolding())
        {
            _playerHandle.HeldInteractable().ShowInteractInfoWithOtherObject(_focusedInteractable);
        }
        else
        {
            _focusedInteractable.ShowInfo();
            _focusedInteractable.OnFocus();
        }
        
    }
    
    private void ResetFocusPoint()
    {
        // Parks the point on its parent's local forward axis at the current detection distance.
        _focusPoint.localPosition = new Vector3(0,0,_currDetectionDist);
    }
    
    
    private void ResetFocusPointWhileUsableMode(Ray ray)
    {
        _focusPoint.position = _camPos.position + ray.direction * _emptyHandDetectionDist;
    }

    private void SetFocusPoint(Vector3 pos)
    {
        _focusPoint.position = pos;
        _lastFocusPos = pos;
    }

    private void CheckForOnOverExit(GameObject obj = null)
    {
        // Also returns when both are null, so repeated misses do nothing.
        if (_focusedObject == obj) return;
    
        // _focusedInteractable may survive this when obj belongs to the same Interactable, even
        // though _focusedObject is cleared.
        OnInteractableExit(obj);
        _hologramSystem.NoFocus();
        _focusedObject = null;
    }
    
    private void CheckForNewEnteredObject(GameObject obj)
    {
        if (_focusedObject == obj) return;
        
        OnInteractableEnter(obj);
        _hologramSystem.FocusedNewLayer(obj.layer);
        _focusedObject = obj;
    }

    private void OnInteractableEnter(GameObject obj)
    {
        // Searches obj itself and then its ancestors, so any child collider resolves to its
        // Interactable.
        Interactable interactable = obj.GetComponentInParent<Interactable>();
        if (interactable == null) return;
        
        //if already focused on this, don't do anything
        if (interactable == _focusedInteractable) return;
        
        // Recorded before the projecting and suppression checks, so a later exit still calls
        // OnEndFocus on it.
        _focusedInteractable = interactable;
        
        if (_playerHandle.Projecting) return;
        if (_dontInvokeOnEnter) return;
        
        if (_playerHandle.IsHolding())
        {
            _playerHandle.HeldInteractable().ShowInteractInfoWithOtherObject(interactable);
        }
        else
        {
            interactable.ShowInfo();
            interactable.OnFocus();
        }
    }

    private void OnInteractableExit(GameObject obj)
    {
        if (_focusedInteractable == null) return;
        
        if (obj != null)
        {
            Interactable interactable = obj.GetComponentInParent<Interactable>();
            if (interactable != null && interactable == _focusedInteractable) return;
        }
        
        //if projecting don't stop focusing
        if (_playerHandle.Projecting) return;

        // After this, LastFocusToFocusDist reads zero until the focus point moves.
        _lastFocusPos = _focusPoint.transform.position;
        _focusedInteractable.OnEndFocus();
        
        if (_playerHandle.IsHolding())
        {
            _playerHandle.HeldInteractable().HideInfo();
            _playerHandle.HeldInteractable().OnExitFocusWithOther(_focusedInteractable);
        }
        else
        {
            _focusedInteractable.HideInfo();
        }
        
        _focusedInteractable = null;
    }

    public void SetDetectonSettings(float detectDistance, LayerMask detectionMask)
    {
        _currDetectionMask = detectionMask;
        // Layers 10, 8, 1 and "Held Object" are always removed, whatever mask is passed; passing
        // ~0 leaves every other layer.
        _currDetectionMask &= ~(1 << 10);
        _currDetectionMask &= ~(1 << 8);
        _currDetectionMask &= ~(1 << 1);
        _currDetectionDist = detectDistance;
        _currDetectionMask &= ~LayerMask.GetMask("Held Object");
    }
    
    public void EnterUsableMode()
    {
        // Integer division: a 1921-pixel-wide screen gives x = 960.
        _simulatedMousePos = new Vector2(Screen.width / 2, Screen.height / 2);
        _usableMode = true;
    }

    public Vector2 SimulatedMousePos()
    {
        return _simulatedMousePos;
    }

    
    public void ExitUsableMode()
    {
        _usableMode = false;
    }

    
    
    public void ToggleOnEnterFunction(bool enable)
    {
        // Stored inverted: enable=false sets the suppression flag.
        _dontInvokeOnEnter = !enable;
    }
    
    

    public void ResetDetectionSettings()
    {
        SetDetectonSettings(_emptyHandDetectionDist, _emptyHandDetectionMask);
    }

    public void RefreshFocus()
    {
        CheckForOnOverExit();
    }


    public Transform FocusPoint()
    {
        return _focusPoint;
    }

    public float LastFocusToFocusDist()
    {
        // Squared distance, so compare it against squared thresholds; a 3-unit gap returns 9.
        return (_focusPoint.position - _lastFocusPos).sqrMagnitude;
    }

    public Interactable FocusedInteractable()
    {
        return _focusedInteractable;
    }

    public bool IsFocusedAnInteractable()
    {
        // Unity's implicit bool conversion gives false for null and also for a destroyed
        // Interactable.
        return _focusedInteractable;
    }

    public Vector4 FocusedTexturePoint()
    {
        return _focusedTexturePoint;
    }

    public RaycastHit HitPoint()
    {
        return _hitPoint;
    }

    public GameObject FocusedObject()
    {
        return _focusedObject;
    }

    public void LockMovingMouseInUsableMode()
    {
        _usableModeMoveBlocked = true;
    }

    public void UnlockMovingMouseInUsableMode()
    {
        _usableModeMoveBlocked = false;
    }

    private void ToggleFocus(ToggleFocusEvent myEvent)
    {
        _enabled = myEvent.Enable;
        
        // Disabling releases focus at once, because CheckFocus stops running while _enabled is
        // false.
        if (!_enabled) CheckForOnOverExit();
    }

    private void SetFocusDistance(SetPlayersFocusRange myEvent)
    {
        // -1 restores the empty-hand distance; the detection mask is left unchanged.
        if (myEvent.Range == -1)
        {
            _currDetectionDist = _emptyHandDetectionDist;
            return;
        }
        
        _currDetectionDist = myEvent.Range;
    }

    private bool AbleToFocusObject(GameObject obj)
    {
        // Returns false only when something is held and the hit object's own Interactable (not a
        // parent's) has ExitUsableModeWithDist set, and the player handle reports that usable mode
        // can be exited at that distance.
        if (!_playerHandle.HeldInteractable()) return true;
        if (!obj) return true;
        
        Interactable interactable = obj.GetComponent<Interactable>();
        
        if (!interactable) return true;
        if (!interactable.ExitUsableModeWithDist) return true;
        
        return !(_playerHandle.AbleToExitUsableModeWithDist(interactable.DistToExitUsableMode, interactable.transform));
    }
    
}

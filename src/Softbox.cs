/*
 * Controls a studio light through a UI panel. Use, when the player holds nothing, switches input
 * to the UI map, blocks the player, hides tooltips and status UI, enables the item camera and
 * canvas, and sets _inUse; EndUse undoes these steps. While _inUse is set, Update passes the
 * stored movement requests to the furniture lift every frame. The Lift and Rotate methods only
 * store an index and a direction, and ResetMovement stops all motion. The light's colour comes
 * from preset buttons or two gradient sliders, and its intensity from a slider.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class Softbox : Interactable
{
    [Inject] readonly AudioClipDataBase _audioDatabase;

    [SerializeField] GameObject _canvas;
    [SerializeField] ItemCameraController _cameraController;
    [SerializeField] FurnitureLift _furnitureLift;
    [SerializeField] Light _light;
    [SerializeField] Button[] _colors;
    [SerializeField] Gradient _customColorGradient;
    [SerializeField] Gradient _blackWhiteGradient;
    [SerializeField] Slider _blackWhiteSlider;
    [SerializeField] Slider _colorsSlider;
    [SerializeField] Slider _intensitySlider;
    [Range(0, 300f), SerializeField] float _maxIntensity = 100f;
    [SerializeField] Image[] _imagesToUpdateByColor = default;

    [SerializeField] AudioSource _audioColorSrc = default;
    [SerializeField] AudioSource _audioLightSrc = default;

    bool _inUse = false;
    /// <summary>
    /// An index of -1 means no motion on that axis; any index of 0 or more is sent to the lift
    /// every frame until ResetMovement.
    /// </summary>
    int _liftIndex = -1;
    int _rotateLeftRightIndex = -1;
    bool _rotateLeft = false;
    int _rotateForwardBackwardIndex = -1;
    bool _rotateBackward = false;
    bool _liftUp = false;

    protected override void Initialize()
    {
        _audioColorSrc.clip = _audioDatabase.GetClip(SoundID.Softbox_Color_Switch);
        _audioLightSrc.clip = _audioDatabase.GetClip(SoundID.Softbox_Light_Switch);
    }

    void Start()
    {
        PreparePredefinedColor();
        // Applies the slider's starting value so the light matches the UI from the start.
        UpdateCustomIntensity();
    }

    private void Update()
    {
        if(!_inUse)
            return;
        
        ProcessMovement();
    }

    void PreparePredefinedColor()
    {
        foreach (Button button in _colors)
        {
            // The foreach variable is a fresh one per iteration, so each listener uses its own
            // button's colour.
            button.onClick.AddListener(() =>
            {
                ChangeColor(button.image.color);
            });

            button.onClick.AddListener(() =>
            {
                _audioColorSrc.Play();
            });
        }
    }

    void ChangeColor(Color color)
    {
        _light.color = color;
    }

    public override void Use()
    {
        base.Use();

        // With something in hand, only base Use runs and the panel stays closed.
        if (_player.HeldInteractable())
            return;

        _player.LockInteractions();
        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
        _signalBus.Fire(new BlockPlayerEvent(true, this, true));
        _signalBus.Fire(new ToggleTooltipEvent {Enabled = false});
        _signalBus.Fire(new HideAnimalStatusesUIEvent());
        _signalBus.Fire(new ChangeCursorEvent {Cursor = CursorType.Hidden});
        _signalBus.Fire(new ChangeCursorUIEvent {Cursor = CursorUIType.Normal});
        _cameraController.ToggleCameraController(true);
        _canvas.gameObject.SetActive(true);
        _inUse = true;
        // The outline stays on while the panel is open and focus-end handling runs; EndUse turns
        // the outline off and calls OnFocus.
        ToggleOutline(true);
        OnEndFocus();
    }

    public void EndUse()
    {
        _cameraController.ToggleCameraController(false);
        _canvas.gameObject.SetActive(false);
        _inUse = false;
        _player.UnlockInteractions();
        _signalBus.Fire(new ToggleTooltipEvent {Enabled = true});
        _signalBus.Fire(new BlockPlayerEvent(false, this, true));
        _signalBus.Fire(new UndoInputActionMapEvent(this));
        _signalBus.Fire(new ChangeCursorUIEvent {Cursor = CursorUIType.Hidden});
        _player.GetPlayerFocus().RefreshFocus();
        ToggleOutline(false);
        OnFocus();
    }

    public void UpdateCustomColor()
    {
        // The colour slider picks a hue from the custom gradient. That hue replaces colour key 1
        // of the black-white gradient, so the second slider blends along a gradient ending in that
        // hue. The gradient needs at least two colour keys.
        Color sliderColor = _customColorGradient.Evaluate(_colorsSlider.value);
        GradientColorKey[] colorKey = _blackWhiteGradient.colorKeys;
        colorKey[1].color = sliderColor;
        // colorKeys returns an array, so edits to it only take effect through SetKeys.
        _blackWhiteGradient.SetKeys(colorKey, _blackWhiteGradient.alphaKeys);
        foreach (Image image in _imagesToUpdateByColor)
        {
            image.color = sliderColor;
        }

        ChangeColor(_blackWhiteGradient.Evaluate(_blackWhiteSlider.value));
    }

    public void UpdateCustomIntensity()
    {
        // Example: slider 0.5 with _maxIntensity 100 gives 0.5 * 100 * 10000 = 500000.
        _light.intensity = _intensitySlider.value * _maxIntensity * 10000;
    }

    Color CombineColors(Color[] colors)
    {
        Color actualColor = new Color(0, 0, 0, 1);
        foreach (Color color in colors)
        {
            actualColor += color;
        }
        actualColor /= colors.Length;
        return actualColor;
    }

    /// <summary>
    /// These handlers only record intent; ProcessMovement applies it each frame while the panel is
    /// in use.
    /// </summary>
    public void LiftUp(int index)
    {
        _liftIndex = index;
        _liftUp = true;
    }
    
    public void LiftDown(int index)
    {
        _liftIndex = index;
        _liftUp = false;
    }

    public void RotateLeft(int index)
    {
        _rotateLeftRightIndex = index;
        _rotateLeft = true;
    }
    
    public void RotateRight(int index)
    {
        _rotateLeftRightIndex = index;
        _rotateLeft = false;
    }

    
    public void RotateForward(int index)
    {
        _rotateBackward = false;
        _rotateForwardBackwardIndex = index;
    }
    
    public void RotateBackward(int index)
    {
        _rotateBackward = true;
        _rotateForwardBackwardIndex = index;
    }

    public void ToggleLight()
    {
        // Toggles the light's GameObject rather than the component, so colour and intensity remain
        // set while it is off.
        _light.gameObject.SetActive(!_light.gameObject.activeSelf);
        _audioLightSrc.Play();
    }

    public void ResetMovement()
    {
        _rotateLeftRightIndex = -1;
        _rotateForwardBackwardIndex = -1;
        _liftIndex = -1;
    }

    private void ProcessMovement()
    {
        // Each axis is checked on its own, so lifting and both rotations can run in the same
        // frame.
        if(_liftIndex >= 0 )
        {
            if(_liftUp) 
                _furnitureLift.Lift(_liftIndex);
            else 
                _furnitureLift.Lower(_liftIndex);
        }
        
        if(_rotateLeftRightIndex >= 0)
        {
            print(_rotateLeft);
            if(_rotateLeft)
                _furnitureLift.RotateLeft(_rotateLeftRightIndex);
            else
                _furnitureLift.RotateRight(_rotateLeftRightIndex);
        }

        if(_rotateForwardBackwardIndex >= 0)
        {
            if(_rotateBackward)
                _furnitureLift.RotateForward(_rotateForwardBackwardIndex);
            else
                _furnitureLift.RotateBackwards(_rotateForwardBackwardIndex);
        }
    }
}

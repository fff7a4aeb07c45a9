/*
 * Drives an in-camera settings panel that changes a photo camera's field of view and roll and the
 * HDRP post-processing overrides for depth of field, exposure, color adjustments and vignette
 * while the camera is held close to the eyes. Update watches the CameraInfo flag to close the
 * panel or read input. While the panel is open, up and down move the highlighted row and left and
 * right change the selected setting. Each Set method writes its effect value and then copies that
 * value into the matching slider, so the sliders hold the state that SetSetting steps from.
 * Enabling the component restores every default except zoom.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering.HighDefinition;
using Zenject;
using I2.Loc;

public class CameraMoreSettingController : MonoBehaviour
{
    #region Injections

    [Inject] private readonly InputData _input;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly KeyIconHandler _keyIconHandler;
    

    #endregion

    #region Variables

    [SerializeField] private CameraInfo _cameraInfo;
    [SerializeField] private Camera _camera;
    [SerializeField] private Volume _postProcessingVolume;
    [SerializeField] private GameObject _settingObject;
    /// <summary>
    /// Rows of the panel in navigation order; each row is found by its Setting value, and the Set
    /// methods update only the first row whose Setting matches.
    /// </summary>
    [SerializeField] private List<SettingPanel> _settingPanels = new List<SettingPanel>();
    [SerializeField] private LocalizationParamsManager _toolTipText;
    [SerializeField] private InputActionIconIndexType _actionType;

    /// <summary>
    /// Index into _settingPanels of the highlighted row; SelectSetting wraps it at both ends to
    /// keep it in range.
    /// </summary>
    private int _actualSelectedSetting;
    /// <summary>
    /// Values applied by SetDefaultSettings; field of view and roll are in degrees, and the rest go
    /// straight into the matching volume override parameters.
    /// </summary>
    private float _fovDefaultValue = 60;
    private float _rollDefaultValue = 0;
    private float _focusDistanceDefaultValue = 10;
    private float _apertureDefaultValue = 5;
    private float _exposureDefaultValue = 12;
    private float _contrastDefaultValue = 0;
    private float _saturationDefaultValue = 0;
    private float _vighetteDefaultValue = 0.161f;
    /// <summary>
    /// SetDefaultSettings passes the negation of this to SetFocus, so false here ends with depth of
    /// field switched off.
    /// </summary>
    private bool _focusDefaultValue = false;

    /// <summary>
    /// Last aperture applied, kept so SetFocusDistance can place the far focus start at
    /// nearFocusEnd plus this gap; with the defaults 10 and 5 the far start is 15.
    /// </summary>
    private float _actualAperture = 5;

    #endregion


    private void OnEnable()
    {
        // Passing true keeps the camera's current field of view and only copies it into the zoom
        // slider, so re-enabling does not undo a zoom.
        SetDefaultSettings(true);
        _actualSelectedSetting = 0;
        // Starting at row 0 also refreshes the highlight image on every row.
        SelectSetting(_actualSelectedSetting);
        // Fills the KEYINDEX parameter of the localized tooltip with the icon for the configured
        // input action.
        _toolTipText.SetParameterValue("KEYINDEX", _keyIconHandler.GetInputIcon(_actionType, 0, 0, ""), true);
    }

    #region Setting Settings

    private void SetDefaultSettings(bool ignoreZoom = false)
    {
        // Without a camera nothing here can be applied, so the component logs and disables its own
        // GameObject instead.
        if (!_camera)
        {
            Debug.LogError("Missing camera in camera more setting controller");
            gameObject.SetActive(false);
            return;
        }

        // Only the Reset row calls this with ignoreZoom false, which also returns the field of
        // view to 60.
        if (!ignoreZoom) SetFov(_fovDefaultValue);
        else
        {
            for (int i = 0; i < _settingPanels.Count; i++)
            {
                if (_settingPanels[i].Setting == PhotoCameraSetting.Zoom)
                {
                    _settingPanels[i].Slider.value = _camera.fieldOfView;
                    break;
                }
            }
        }

        SetRoll(_rollDefaultValue);
        // Distance goes before aperture: SetFocusDistance uses the previous _actualAperture, then
        // SetAperture recomputes the far focus start from the new near end and the default
        // aperture, so both end consistent.
        SetFocusDistance(_focusDistanceDefaultValue);
        SetAperture(_apertureDefaultValue);
        SetExposure(_exposureDefaultValue);
        SetContrast(_contrastDefaultValue);
        SetSaturation(_saturationDefaultValue);
        SetVighette(_vighetteDefaultValue);
        SetFocus(!_focusDefaultValue);
    }

    #endregion

    #region Handle Inputs

    private void Update()
    {
        // Moving the camera away from the eyes closes an open panel, and no input is read until
        // the camera is raised again.
        if (!_cameraInfo._closeToEyes && _settingObject.activeSelf) TurnOff();
        if (!_cameraInfo._closeToEyes) return;
        InputListener();
    }

    private void TurnOn()
    {
        // The activeSelf guards here and in TurnOff make the action-map switch and its undo fire
        // only on a real change of state, so they stay paired.
        if (_settingObject.activeSelf)
            return;

        _settingObject.SetActive(true);
        _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
        _signalBus.Fire(new ToggleCursorUIEvent() { EnableCursor = false });
    }

    private void TurnOff()
    {
        if (!_settingObject.activeSelf)
            return;

        _settingObject.SetActive(false);
        _signalBus.Fire(new UndoInputActionMapEvent(this));
    }

    private void InputListener()
    {
        // HUDMoreInfoPressed opens the panel from gameplay input.
        if (_input.HUDMoreInfoPressed)
            TurnOn();

        if (_input.HUDMoreInfoUIPressed)
            TurnOn();

        if (_input.HUDMoreInfoUIPressed)
            TurnOff();

        // Navigation and value changes are read only while the panel is shown.
        if (!_settingObject.activeSelf)
            return;

        // Down moves to the next row and up to the previous one; SelectSetting wraps at both ends.
        if (_input.DownUIPressed)
            SelectSetting(_actualSelectedSetting + 1);

        if (_input.UpUIPressed)
            SelectSetting(_actualSelectedSetting - 1);

        // Toggle rows react once per press, while slider rows use the held state, so a slider
        // keeps stepping every frame the direction is held and its rate follows the frame rate.
        if (_settingPanels[_actualSelectedSetting].ItsBool)
        {
            if (_input.LeftUIPressed)
                SetSetting(true);

            if (_input.RightUIPressed)
                SetSetting(false);
        }
        else
        {
            if (_input.LeftUIHeld)
                SetSetting(true);

            if (_input.RightUIHeld)
                SetSetting(false);
        }
    }

    private void SelectSetting(int index)
    {
        // With 9 rows, index 9 becomes 0 and index -1 becomes 8.
        if (index >= _settingPanels.Count)
            index = 0;

        if (index < 0)
            index = _settingPanels.Count - 1;

        _actualSelectedSetting = index;

        // Only the selected row keeps its SettingImage enabled, which marks it as highlighted.
        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (i == _actualSelectedSetting)
                _settingPanels[i].SettingImage.enabled = true;
            else
                _settingPanels[i].SettingImage.enabled = false;
        }
    }

    /// <summary>
    /// Steps the selected row's slider by a fixed amount per call and applies the slider's
    /// resulting value, so the slider's own minimum and maximum clamp each setting. Left lowers and
    /// right raises, except for exposure. Zoom has no case, so left and right do nothing on that
    /// row.
    /// </summary>
    private void SetSetting(bool left = false)
    {
        switch (_settingPanels[_actualSelectedSetting].Setting)
        {
            //1 degree = 1 
            case PhotoCameraSetting.Roll:
                if (left)
                    _settingPanels[_actualSelectedSetting].Slider.value -= 1;
                else
                    _settingPanels[_actualSelectedSetting].Slider.value += 1;

                SetRoll(_settingPanels[_actualSelectedSetting].Slider.value);
                break;
            //1 m = 1
            case PhotoCameraSetting.FocusDistance:
                // Focus distance and aperture stay unchanged while the profile has no DepthOfField
                // override or its mode is Off, which matches the locked sliders that SetFocus
                // sets.
                if (_postProcessingVolume.profile.TryGet(out DepthOfField depth))
                {
                    if (depth.focusMode.value == DepthOfFieldMode.Off) break;
                }
                else break;

                if (left)
                    _settingPanels[_actualSelectedSetting].Slider.value -= 0.3f;
                else
                    _settingPanels[_actualSelectedSetting].Slider.value += 0.3f;

                SetFocusDistance(_settingPanels[_actualSelectedSetting].Slider.value);
                break;
            case PhotoCameraSetting.Aperture:
                if (_postProcessingVolume.profile.TryGet(out DepthOfField depth2))
                {
                    if (depth2.focusMode.value == DepthOfFieldMode.Off) break;
                }
                else break;

                if (left)
                    _settingPanels[_actualSelectedSetting].Slider.value -= 0.3f;
                else
                    _settingPanels[_actualSelectedSetting].Slider.value += 0.3f;

                SetAperture(_settingPanels[_actualSelectedSetting].Slider.value);
                break;
            case PhotoCameraSetting.Exposure:
                // Exposure runs the other way: left adds 0.1 and right subtracts it.
                if (left)
                    _settingPanels[_actualSelectedSetting].Slider.value += 0.1f;
                else
                    _settingPanels[_actualSelectedSetting].Slider.value -= 0.1f;

                SetExposure(_settingPanels[_actualSelectedSetting].Slider.value);
                break;
            //1 = 1
            case PhotoCameraSetting.Contrast:
                if (left)
                    _settingPanels[_actualSelectedSetting].Slider.value -= 1f;
                else
                    _settingPanels[_actualSelectedSetting].Slider.value += 1f;

                SetContrast(_settingPanels[_actualSelectedSetting].Slider.value);
                break;
            //1 = 1
            case PhotoCameraSetting.Saturation:
                if (left)
                    _settingPanels[_actualSelectedSetting].Slider.value -= 1;
                else
                    _settingPanels[_actualSelectedSetting].Slider.value += 1;

                SetSaturation(_settingPanels[_actualSelectedSetting].Slider.value);
                break;
            //0.01 = 1
            case PhotoCameraSetting.Vighette:
                if (left)
                    _settingPanels[_actualSelectedSetting].Slider.value -= 0.01f;
                else
                    _settingPanels[_actualSelectedSetting].Slider.value += 0.01f;

                SetVighette(_settingPanels[_actualSelectedSetting].Slider.value);
                break;
            // Left calls SetFocus(true), which turns focus off; right turns it on.
            case PhotoCameraSetting.FocusToggle:
                SetFocus(left);
                break;
            case PhotoCameraSetting.Reset:
                // The Reset row restores all defaults, field of view included.
                ResetSettings();
                break;

        }
    }

    private void ResetSettings()
    {
        SetDefaultSettings();
    }

    #endregion


    #region Set values

    /// <summary>
    /// Like every Set method below, it applies the value and then mirrors it into the first
    /// matching slider, so the panel stays in step even when the value did not come from that
    /// slider.
    /// </summary>
    private void SetFov(float value)
    {
        _camera.fieldOfView = value;

        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (_settingPanels[i].Setting == PhotoCameraSetting.Zoom)
            {
                _settingPanels[i].Slider.value = value;
                break;
            }
        }
    }

    private void SetRoll(float value)
    {
        // Roll replaces the camera's whole local rotation with a rotation about z only, so any
        // local x or y rotation is set back to 0.
        Vector3 angle = new Vector3(0, 0, value);
        _camera.transform.localEulerAngles = angle;

        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (_settingPanels[i].Setting == PhotoCameraSetting.Roll)
            {
                _settingPanels[i].Slider.value = value;
                break;
            }
        }
    }

    private void SetFocusDistance(float value)
    {
        if (_postProcessingVolume.profile.TryGet(out DepthOfField depth))
        {
            // The far focus start follows the near end by the stored aperture gap; for example,
            // value 12 with aperture 5 gives a far start of 17.
            depth.nearFocusEnd.value = value;
            depth.farFocusStart.value = depth.nearFocusEnd.value + _actualAperture;
        }

        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (_settingPanels[i].Setting == PhotoCameraSetting.FocusDistance)
            {
                _settingPanels[i].Slider.value = value;
                break;
            }
        }
    }

    private void SetAperture(float value)
    {
        if (_postProcessingVolume.profile.TryGet(out DepthOfField depth))
        {
            // Aperture is the gap between the near focus end and the far focus start; near 10 with
            // value 5.3 gives a far start of 15.3. _actualAperture changes only when the override
            // exists.
            depth.farFocusStart.value = depth.nearFocusEnd.value + value;
            _actualAperture = value;
        }

        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (_settingPanels[i].Setting == PhotoCameraSetting.Aperture)
            {
                _settingPanels[i].Slider.value = value;
                break;
            }
        }
    }

    private void SetExposure(float value)
    {
        if (_postProcessingVolume.profile.TryGet(out Exposure exposure))
        {
            exposure.fixedExposure.value = value;
        }

        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (_settingPanels[i].Setting == PhotoCameraSetting.Exposure)
            {
                _settingPanels[i].Slider.value = value;
                break;
            }
        }
    }

    private void SetContrast(float value)
    {
        // Contrast and saturation both write into the same ColorAdjustments override.
        if (_postProcessingVolume.profile.TryGet(out ColorAdjustments color))
        {
            color.contrast.value = value;
        }

        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (_settingPanels[i].Setting == PhotoCameraSetting.Contrast)
            {
                _settingPanels[i].Slider.value = value;
                break;
            }
        }
    }

    private void SetSaturation(float value)
    {
        if (_postProcessingVolume.profile.TryGet(out ColorAdjustments color))
        {
            color.saturation.value = value;
        }

        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (_settingPanels[i].Setting == PhotoCameraSetting.Saturation)
            {
                _settingPanels[i].Slider.value = value;
                break;
            }
        }
    }

    private void SetVighette(float value)
    {
        if (_postProcessingVolume.profile.TryGet(out Vignette vighette))
        {
            vighette.intensity.value = value;
        }

        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (_settingPanels[i].Setting == PhotoCameraSetting.Vighette)
            {
                _settingPanels[i].Slider.value = value;
                break;
            }
        }
    }

    private void SetFocus(bool value)
    {

        if (_postProcessingVolume.profile.TryGet(out DepthOfField depth))
        {
            

            // True means focus off and sets mode Off; false selects Manual, which uses the near
            // and far range set by the methods above.
            if (value) depth.focusMode.value = DepthOfFieldMode.Off;
            else depth.focusMode.value = DepthOfFieldMode.Manual;

            // Locks and greys the distance and aperture rows while focus is off; this pass runs
            // only when the profile has a DepthOfField override.
            for (int i = 0; i < _settingPanels.Count; i++)
            {
                if (_settingPanels[i].Setting == PhotoCameraSetting.FocusDistance)
                {
                    _settingPanels[i].Slider.interactable = !value;
                    if (_settingPanels[i].Text)
                    {
                        _settingPanels[i].Text.color = value ? Color.gray : Color.white;
                    }
                }
                if (_settingPanels[i].Setting == PhotoCameraSetting.Aperture)
                {
                    _settingPanels[i].Slider.interactable = !value;
                    if (_settingPanels[i].Text)
                    {
                        _settingPanels[i].Text.color = value ? Color.gray : Color.white;
                    }
                }
            }
        }
        // The toggle row updates even without an override. It shows the left arrow while focus is
        // on and the right arrow while it is off, matching the direction that changes it, and
        // switches the localized On/Off term.
        for (int i = 0; i < _settingPanels.Count; i++)
        {
            if (_settingPanels[i].Setting == PhotoCameraSetting.FocusToggle)
            {
                _settingPanels[i].LeftArrow.SetActive(!value);
                _settingPanels[i].RightArrow.SetActive(value);

                if (value)
                {
                    _settingPanels[i].BoolText.SetTerm("Camera/Advance setting/Off");
                }
                else
                {
                    _settingPanels[i].BoolText.SetTerm("Camera/Advance setting/On");
                }
                break;
            }
        }
    }

    #endregion

    /// <summary>
    /// One row of the panel as set up in the inspector.
    /// </summary>
    [System.Serializable]
    public class SettingPanel
    {
        public Slider Slider;
        public Image SettingImage;
        public TextMeshProUGUI Text;
        /// <summary>
        /// Selects pressed rather than held input for this row in InputListener.
        /// </summary>
        public bool ItsBool;
        /// <summary>
        /// BoolText and the two arrows are used only by the FocusToggle row.
        /// </summary>
        public Localize BoolText;
        public GameObject LeftArrow;
        public GameObject RightArrow;
        /// <summary>
        /// Key for every row lookup and for the SetSetting switch.
        /// </summary>
        public PhotoCameraSetting Setting;
    }
}

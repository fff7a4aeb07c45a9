/*
 * Shows a single need bar. Every frame it colors the fill and icon from the fill level and toggles
 * a warning animation near the critical threshold. Every _checkIntervel seconds, UpdateArrows
 * compares the fill with the previous sample and shows at most one of six rise or fall arrows. The
 * fill amount itself is set from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class Need : MonoBehaviour
{
    [Header("Fill")]
    [SerializeField] private Image _fill = default;
    [SerializeField] private Gradient _fillColorChange = new Gradient();

    [Header("Icon")]
    [SerializeField] private Image _icon = default;
    [SerializeField] private Gradient _iconColorChange = new Gradient();
    [SerializeField] private Animator _iconWarningState = default;

    [Header("Arrows (% per second)")]
    [SerializeField] private GameObject _arrowSlowRise = default;
    [SerializeField] private float _arrowSlowRiseChange = 0.1f;
    [SerializeField] private GameObject _arrowMediumRise = default;
    [SerializeField] private float _arrowMediumRiseChange = 0.2f;
    [SerializeField] private GameObject _arrowQuickRise = default;
    [SerializeField] private float _arrowQuickRiseChange = 1f;

    [SerializeField] private GameObject _arrowSlowFall = default;
    [SerializeField] private float _arrowSlowFallChange = -0.1f;
    [SerializeField] private GameObject _arrowMediumFall = default;
    [SerializeField] private float _arrowMediumFallChange = -0.2f;
    [SerializeField] private GameObject _arrowQuickFall = default;
    [SerializeField] private float _arrowQuickFallChange = -1f;

    [SerializeField] private float _checkIntervel = 0.5f;

    private float _oldNeedValue;
    private bool _showingWarning;

    [Inject] private AnimalSetting _animalSetting;

    private void Start()
    {
        // The first sample is taken 0.1 s after start, so the first arrow check at 0.5 s measures
        // the change from that sample.
        Invoke("SetStartValue", 0.1f);
        InvokeRepeating("UpdateArrows", _checkIntervel, _checkIntervel);
    }

    private void Update()
    {
        UpdateVisualState();
    }

    private void UpdateVisualState()
    {
        float status = _fill.fillAmount;
        _fill.color = _fillColorChange.Evaluate(status);
        _icon.color = _iconColorChange.Evaluate(status);

        // The _showingWarning flag makes SetBool fire only on crossings. With
        // CriticalStateThreshold.x at 20, the warning turns on at fill 0.2 or below and off once
        // the fill goes above 0.2.
        if(!_showingWarning && status <= _animalSetting.CriticalStateThreshold.x / 100f)
        {
            _iconWarningState.SetBool("Show", true);
            _showingWarning = true;
        }
        else if(_showingWarning && status > _animalSetting.CriticalStateThreshold.x / 100f)
        {
            _iconWarningState.SetBool("Show", false);
            _showingWarning = false;
        }
    }

    private void UpdateArrows()
    {
        // Thresholds are in percent per second, converted to fill units per tick. With a 0.5 s
        // interval, quick rise 1 becomes 0.005, medium 0.2 becomes 0.001, and slow 0.1 becomes
        // 0.0005. A change of 0.002 shows the medium-rise arrow. The checks run from strongest to
        // weakest, so the first threshold met wins.
        float change = _fill.fillAmount - _oldNeedValue;
        if (change >= _arrowQuickRiseChange / 100f * _checkIntervel)
        {
            _arrowSlowRise.SetActive(false);
            _arrowMediumRise.SetActive(false);
            _arrowQuickRise.SetActive(true);

            _arrowSlowFall.SetActive(false);
            _arrowMediumFall.SetActive(false);
            _arrowQuickFall.SetActive(false);
        }
        else if (change >= _arrowMediumRiseChange / 100f * _checkIntervel)
        {
            _arrowSlowRise.SetActive(false);
            _arrowMediumRise.SetActive(true);
            _arrowQuickRise.SetActive(false);

            _arrowSlowFall.SetActive(false);
            _arrowMediumFall.SetActive(false);
            _arrowQuickFall.SetActive(false);
        }
        else if (change >= _arrowSlowRiseChange / 100f * _checkIntervel)
        {
            _arrowSlowRise.SetActive(true);
            _arrowMediumRise.SetActive(false);
            _arrowQuickRise.SetActive(false);

            _arrowSlowFall.SetActive(false);
            _arrowMediumFall.SetActive(false);
            _arrowQuickFall.SetActive(false);
        }
        else if (change <= _arrowQuickFallChange / 100f * _checkIntervel)
        {
            _arrowSlowRise.SetActive(false);
            _arrowMediumRise.SetActive(false);
            _arrowQuickRise.SetActive(false);

            _arrowSlowFall.SetActive(false);
            _arrowMediumFall.SetActive(false);
            _arrowQuickFall.SetActive(true);
        }
        else if (change <= _arrowMediumFallChange / 100f * _checkIntervel)
        {
            _arrowSlowRise.SetActive(false);
            _arrowMediumRise.SetActive(false);
            _arrowQuickRise.SetActive(false);

            _arrowSlowFall.SetActive(false);
            _arrowMediumFall.SetActive(true);
            _arrowQuickFall.SetActive(false);
        }
        else if (change <= _arrowSlowFallChange / 100f * _checkIntervel)
        {
            _arrowSlowRise.SetActive(false);
            _arrowMediumRise.SetActive(false);
            _arrowQuickRise.SetActive(false);

            _arrowSlowFall.SetActive(true);
            _arrowMediumFall.SetActive(false);
            _arrowQuickFall.SetActive(false);
        }
        else
        {
            _arrowSlowRise.SetActive(false);
            _arrowMediumRise.SetActive(false);
            _arrowQuickRise.SetActive(false);

            _arrowSlowFall.SetActive(false);
            _arrowMediumFall.SetActive(false);
            _arrowQuickFall.SetActive(false);
        }

        // The sample is updated on every tick, so each arrow reflects only the change during the
        // last interval.
        _oldNeedValue = _fill.fillAmount;
    }

    private void SetStartValue()
    {
        _oldNeedValue = _fill.fillAmount;
    }
}

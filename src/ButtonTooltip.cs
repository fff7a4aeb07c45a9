/*
 * Shows a tooltip object for a UI element in one of two modes. In OnOver mode, pointer enter
 * starts a coroutine that activates the tooltip after an unscaled delay; in OnClick mode, Update
 * shows it while the pointer is over and the injected UI interaction input is held, and hides it
 * otherwise. Pointer exit stops any pending delay and hides it. Update and both pointer handlers
 * do nothing while an attached BuildModeButtonTooltip reports its tooltip empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class ButtonTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private GameObject _tooltip;
    [SerializeField] private float _tooltipDelay = 0.5f;
    [SerializeField] private ShowType _showType;

    private bool _over;
    private WaitForSecondsRealtime _wait;
    private Coroutine _coroutine;
    private BuildModeButtonTooltip _buttonTooltip;
    
    [Inject] private readonly InputData _input;

    private void Start()
    {
        // A realtime wait keeps counting when the time scale is zero; the one instance is reused
        // for every hover.
        _wait = new WaitForSecondsRealtime(_tooltipDelay);
        _buttonTooltip = _tooltip.GetComponent<BuildModeButtonTooltip>();
    }

    private void Update()
    {
        if(_buttonTooltip != null && _buttonTooltip.IsTooltipEmpty() == true) return;

        if (_showType == ShowType.OnClick)
            if (_over == true)
            {
                if (_input.InteractionUIIsHeld == true)
                    _tooltip.SetActive(true);
                else
                    Hide();
            }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(_buttonTooltip != null && _buttonTooltip.IsTooltipEmpty() == true) return;
        
        _over = true;
        if (_showType != ShowType.OnOver) return;
        _coroutine = StartCoroutine(Show());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(_buttonTooltip != null && _buttonTooltip.IsTooltipEmpty() == true) return;
        
        _over = false;
        if (_coroutine != null)
            StopCoroutine(_coroutine);
        Hide();
    }

    private IEnumerator Show()
    {
        yield return _wait;
        _tooltip.SetActive(true);
    }

    private void Hide()
    {
        _tooltip.SetActive(false);
    }

    private enum ShowType { OnOver, OnClick }
}

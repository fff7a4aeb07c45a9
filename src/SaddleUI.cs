/*
 * Updates the riding HUD: a stamina bar coloured by a gradient, a run icon whose sprite follows
 * the ride status, and a stop icon that shakes when the horse is stopped. The stop icon gives way
 * to the run icon once vertical input is no longer negative.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SaddleUI : MonoBehaviour
{
    [SerializeField] private Image _staminaBar;
    [SerializeField] private Image _runImage;
    [SerializeField] private Image _stopImage;
    [SerializeField] private Gradient _staminaBarColors = new Gradient();
    [SerializeField] private List<RideStatus> _statusList; 
    [Inject] private readonly InputData _input;

    private void Update()
    {
        
        // Every frame the stop icon is hidden unless vertical input is negative, so it stays only
        // while the player holds back.
        HandleStopIcon();
    }

    public void SetStaminaBar(float fill)
    {
        _staminaBar.fillAmount = fill;
        _staminaBar.color = _staminaBarColors.Evaluate(fill);
    }

    public void SetStatus(SaddleUIStatus status)
    {
        // The status needs an entry in _statusList; otherwise Find returns null and reading Sprite
        // throws.
        _runImage.sprite = _statusList.Find(x => x.Status == status).Sprite;
    }

    public void StopHorse()
    {
        // Skipped while the stop icon is shown, so a running shake is not restarted.
        if(_stopImage.gameObject.activeInHierarchy)
            return;
        
        _runImage.gameObject.SetActive(false);
        _stopImage.gameObject.SetActive(true);

        // Shakes right to 5, left to -5 and back to 0 over 0.4 seconds; afterwards the run icon
        // returns only if the player is no longer holding back.
        _stopImage.rectTransform.DOAnchorPosX(5f, 0.1f).OnComplete(() =>
        {
            _stopImage.rectTransform.DOAnchorPosX(-5f, 0.2f).OnComplete(() =>
            {
                _stopImage.rectTransform.DOAnchorPosX(0f, 0.1f);
                if (_input.VerticalMovement < 0f)
                    return;
                _stopImage.gameObject.SetActive(false);
                _runImage.gameObject.SetActive(true);
            });
        });
    }

    private void HandleStopIcon()
    {
        if (_input.VerticalMovement < 0f)
            return;
        
        _stopImage.gameObject.SetActive(false);
        _runImage.gameObject.SetActive(true);
    }
}

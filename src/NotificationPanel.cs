/*
 * Displays a single localized message with a close callback shared by two buttons and CloseSelf.
 * It can also tint its background to mark the message as important, or kill its tweens and destroy
 * itself.
 */
using UnityEngine;
using System;
using I2.Loc;
using TMPro;
using DG.Tweening;

public class NotificationPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private UnityEngine.UI.Button _exitButton;
    [SerializeField] private UnityEngine.UI.Button _xButton;
    [SerializeField] private Color _importantNotificationColor;
    [SerializeField] private UnityEngine.UI.Image _bg;
    private Localize _localize;
    private LocalizationParamsManager _translationParams;
    private Action _closeAction;
    
    public void ChangeText(NotificationInfo info)
    {
        // Localization components are added on first use, so later calls reuse the same pair.
        TryToCreateLocalizeComponents();
        
        _localize.SetTerm(info.TranslationKey);
        foreach (var par in info.Parameters)
        {
            _translationParams.SetParameterValue(par.Key, par.Value);
        }
    }

    public void SetAsImportant()
    {
        _bg.color = _importantNotificationColor;
    }

    private void TryToCreateLocalizeComponents()
    {
        if (_localize == null)
            _localize = _text.gameObject.AddComponent<Localize>();
        if (_translationParams == null)
            _translationParams = _text.gameObject.AddComponent<LocalizationParamsManager>();
    }

    public void CloseSelf()
    {
        _closeAction?.Invoke();
    }

    public void SetCloseAction(Action close)
    {
        _closeAction = close;
        // Both listeners read _closeAction at click time, so the buttons and CloseSelf run
        // whichever callback was stored last.
        _exitButton.onClick.AddListener(() =>
        {
            _closeAction?.Invoke();
        });
        
        _xButton.onClick.AddListener(() =>
        {
            _closeAction?.Invoke();
        });
    }

    public void DestroyPanel()
    {
        // Killing the tweens on this transform before destroying it keeps DOTween from animating
        // an object that no longer exists.
        transform.DOKill();
        Destroy(gameObject);
    }
}

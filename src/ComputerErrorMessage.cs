/*
 * Whenever a SendComputerMessageEvent arrives while enabled, creates a notification window under
 * _errorParent with the translated message, and tints it with the error or normal color.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;
using TMPro;

public class ComputerErrorMessage : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;

    [SerializeField] private GameObject _notificationWindows;
    [SerializeField] private Transform _errorParent;

    [SerializeField] private Color _errorColor;
    [SerializeField] private Color _normalColor;

    private void OnEnable()
    {
        _signalBus.Subscribe<SendComputerMessageEvent>(ShowComputerNotification);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SendComputerMessageEvent>(ShowComputerNotification);
    }

    /// <summary>
    /// Windows are not reused, so several can stack; DestroyNotification removes one.
    /// </summary>
    private void ShowComputerNotification(SendComputerMessageEvent sendEvent)
    {
        var notificationScreen = Instantiate(_notificationWindows, _errorParent).GetComponent<ComputerErrorNotificationScreen>();

        notificationScreen.Text.text = TranslationKeys.Translate(sendEvent.Message);
        notificationScreen.BackgroundImage.color = sendEvent.ItsError ? _errorColor : _normalColor;
    }
}

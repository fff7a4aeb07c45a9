/*
 * Turns each CreateNotificationEvent into a Notification dialog created under this object's
 * transform. It passes on the event's parameters, terms, callbacks and positive-only flag.
 */
using UnityEngine;
using I2.Loc;
using TMPro;
using Zenject;

public class NotificationController : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DiContainer _container;
    [SerializeField] private GameObject _notificationPrefab;

    private void OnEnable()
    {
        _signalBus.Subscribe<CreateNotificationEvent>(GenerateNotification);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<CreateNotificationEvent>(GenerateNotification);
    }

    private void GenerateNotification(CreateNotificationEvent myEvent)
    {
        if (_notificationPrefab == null)
        {
            Debug.LogError("Notification prefab is null");
            return;
        }
        // Instantiating through the DiContainer fills the [Inject] fields of the new dialog, and
        // its Start needs them to fire the pause signals.
        var notification = _container.InstantiatePrefab(_notificationPrefab, gameObject.transform).GetComponent<Notification>();
        // Parameters are applied before the terms are set. The dialog skips null parameter arrays.
        notification.SetParameters(myEvent.NotificationTranslationParameters);
        notification.SetTitleParameters(myEvent.TitleTranslationParameters);
        notification.SetNotificationTranslations(myEvent.NotificationKey, myEvent.TitleKey, myEvent.PositiveButtonKey, myEvent.NegativeButtonKey, myEvent.PositiveAction, myEvent.NegativeAction, myEvent.PositiveAnswerOnly);
    }
}

/*
 * Fires DisplayingTheNotificationCompletedEvent on the signal bus, which
 * ComputerNotificationsReceiver handles by freeing its panel for the next queued notification.
 */
using UnityEngine;
using Zenject;

public class ComputerNotificationEndAnimationEvent : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    
    public void InvokeEndAnimation()
    {
        _signalBus.Fire(new DisplayingTheNotificationCompletedEvent());
    }
}

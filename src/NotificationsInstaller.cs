/*
 * Declares signal types for notifications, the more-info mode, HUD alerts and animal condition
 * changes. No objects are bound here, only signals.
 */
using UnityEngine;
using Zenject;

public class NotificationsInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<SendNotificationEvent>();
        Container.DeclareSignal<SendReceivedNotificationEvent>();
        Container.DeclareSignal<ToggleMoreInfoModeReceiverEvent>();
        Container.DeclareSignal<CloseMoreInfoModeEvent>();
        Container.DeclareSignal<HUDAlertStateChanged>();
        Container.DeclareSignal<AnimalConditionChangedEvent>();
    }
}

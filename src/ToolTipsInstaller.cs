/*
 * Declares the signals that tooltip and cursor code exchange so they can be fired through
 * SignalBus. They carry interactable info, tooltip text, icons, targets, progress bars, locking,
 * visibility and cursor changes.
 */
using UnityEngine;
using Zenject;

public class ToolTipsInstaller : MonoInstaller
{
    public override void InstallBindings()
	{
		Container.DeclareSignal<ToolTipsSendInteractableInfoEvent>();
		Container.DeclareSignal<HidePlayerCursorEvent>();
		Container.DeclareSignal<LockToolTipsEvent>();
		Container.DeclareSignal<SetAdditionalStatusEvent>();
		Container.DeclareSignal<SetTooltipEvent>();
		Container.DeclareSignal<SetTooltipIconEvent>();
		Container.DeclareSignal<ToggleTooltipEvent>();
		Container.DeclareSignal<PassTooltipTargetEvent>();
		Container.DeclareSignal<PassTooltipProgressBarEvent>();
		Container.DeclareSignal<ChangeCursorEvent>();
		Container.DeclareSignal<ChangeCursorUIEvent>();
		Container.DeclareSignal<ToggleCursorUIEvent>();
	}
}

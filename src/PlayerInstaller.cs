/*
 * Binds the scene's active PlayerFocus and HoldPosition, found while installing and resolved at
 * startup. Then declares the player signal types for focus, footsteps, position smoothing, pick up
 * and drop.
 */
using UnityEngine;
using Zenject;

public class PlayerInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<PlayerFocus>().FromInstance((FindObjectOfType(typeof(PlayerFocus))) as PlayerFocus).AsSingle().NonLazy();
        Container.Bind<HoldPosition>().FromInstance((FindObjectOfType(typeof(HoldPosition))) as HoldPosition).AsSingle().NonLazy();

        Container.DeclareSignal<PlayerFocusEvent>();
        Container.DeclareSignal<PlayPlayerFootStepEvent>();
        Container.DeclareSignal<ForceSmoothPositionEvent>();

        Container.DeclareSignal<PlayPickUpEvent>();
        Container.DeclareSignal<PlayDropEvent>();


    }
}

/*
 * Declares the two signals for a camera being put on and taken from a tripod.
 */
using UnityEngine;
using Zenject;

public class PhotographDLCInstaller : MonoInstaller
{ 
    public override void InstallBindings()
    {
        Container.DeclareSignal<CameraPutOnTripodEvent>();
        Container.DeclareSignal<CameraTakenFromTripodEvent>();
    }
}

/*
 * Binds the assigned prefab under the GameObject type, so any injected GameObject request receives
 * it.
 */
using UnityEngine;
using Zenject;


public class InteractablesInfoInstaller : MonoInstaller
{
    public GameObject InfoPref;

    public override void InstallBindings()
    {
        Container.Bind<GameObject>().FromInstance(InfoPref);
    }
}

/*
 * Editor-created asset installer that binds the DLCManager assigned in the inspector, along with
 * its interfaces, as a single instance.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "DLCInstaller", menuName = "Installers/DLCInstaller")]
public class DLCInstaller : ScriptableObjectInstaller<DLCInstaller>
{
    public DLCManager DLCManager;

    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<DLCManager>().FromInstance(DLCManager).AsSingle().NonLazy();
        // Queues the assigned manager for injection, because the container did not create it.
        Container.QueueForInject(DLCManager);
    }
}

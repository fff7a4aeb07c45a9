/*
 * Asset installer that hands the two objects assigned on it to the container as single shared
 * instances, resolved at startup. They are not queued for injection here.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "HumanDatabaseInstaller", menuName = "Installers/HumanDatabaseInstaller")]
public class HumanDatabaseInstaller : ScriptableObjectInstaller<HumanDatabaseInstaller>
{
    public HumanPortraitsDatabase HumanPortraits;
    public HumanConditionManager HumanConditionManager;
    public override void InstallBindings()
    {
        Container.Bind<HumanPortraitsDatabase>().FromInstance(HumanPortraits).AsSingle().NonLazy();
        Container.Bind<HumanConditionManager>().FromInstance(HumanConditionManager).AsSingle().NonLazy();
    }
}

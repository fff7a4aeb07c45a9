using UnityEngine;
using Zenject;

/// <summary>
/// The generic argument is a different installer type from this class.
/// </summary>
[CreateAssetMenu(fileName = "HumanDatabaseInstaller", menuName = "Installers/HumanDatabaseInstaller")]
public class HumanDatabaseInstaller : ScriptableObjectInstaller<AchievmentsInstaller>
{
    /// <summary>
    /// Both fields are assigned in the inspector. Either can be null if left unset.
    /// </summary>
    public HumanPortraitsDatabase HumanPortraits;
    public HumanConditionManager HumanConditionManager;
    public override void InstallBindings()
    {
        Container.Bind<HumanPortraitsDatabase>().FromInstance(HumanPortraits).AsSingle().NonLazy();
        Container.Bind<HumanConditionManager>().FromInstance(HumanConditionManager).AsSingle().NonLazy();
    }
}

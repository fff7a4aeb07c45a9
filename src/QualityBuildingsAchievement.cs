/*
 * Checks three building achievements after each module build: exactly three buildings at level 3,
 * more than ten buildings in total, and both level-3 horse free-run and level-3 stable present.
 * The subscription is made only when at least one of the three is still locked.
 */
using Zenject;
using UnityEngine;
using System;

/// <summary>
/// Klasa odpowiedzialna za zaliczanie osiągnięć związanych z budowaniem i ulepszaniem budynków
/// </summary>
public class QualityBuildingsAchievement : MonoBehaviour
{
    [SerializeField]
    private string _threeBuildingsThirdLevelAchName = "";

    [SerializeField]
    private string _developerAchName = "";

    [SerializeField]
    private string _stableMaxLevelBuildings = "";

    [Inject]
    private readonly SignalBus _signalBus;
    
    [Inject]
    private readonly ShelterDatabase _shelterDatabase;
    
    [Inject]
    private readonly SteamCommunicator _steamCommunicator;



    private void OnEnable()
    {
        // The nested checks skip subscribing only when all three achievements are already held;
        // any locked one leads to the subscription.
        if(_steamCommunicator.GetAchievement(_threeBuildingsThirdLevelAchName))
        {
            if(_steamCommunicator.GetAchievement(_developerAchName))
            {
                if(_steamCommunicator.GetAchievement(_stableMaxLevelBuildings))
                {
                    return;
                }
            }
        }

        _signalBus.Subscribe<ModuleBuildEvent>(OnBuildModule);
    }

    private void OnDisable()
    {
        // TryUnsubscribe is used because OnEnable may have returned without subscribing.
        _signalBus.TryUnsubscribe<ModuleBuildEvent>(OnBuildModule);
    }

    private void OnBuildModule()
    {
        // The count must be exactly three; for example, four buildings at level 3 do not satisfy
        // this check.
        if(_shelterDatabase.GetAmountOfBuildingsOfLevel(3) == 3)
        {
            _steamCommunicator.SetAchievement(_threeBuildingsThirdLevelAchName);
        }

        // More than ten means at least 11 buildings are needed.
        if(_shelterDatabase.GetAmountOfBuildings() > 10)
        {
            _steamCommunicator.SetAchievement(_developerAchName);
        }

        // Both level-3 modules must exist at once; either alone does not unlock it.
        if(_shelterDatabase.Modules.Find(module => module.Info.ID == ItemID.Building_HorseFreeRunlvl3) != null)
        {
            if(_shelterDatabase.Modules.Find(module => module.Info.ID == ItemID.Building_Stablelvl3) != null)
            {
                _steamCommunicator.SetAchievement(_stableMaxLevelBuildings);
            }
        }
    }
}

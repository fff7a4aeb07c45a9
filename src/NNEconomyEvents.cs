/*
 * Payloads for equipment slot parents, dirt state, funds, reputation, leagues, leaderboards,
 * cleanliness, happiness and health tests.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetCustomParentsForEqSlots
{
    public bool TakingIn;
    public Transform ScrollableParent;
    public Transform BackpackParent;
}

public class ChangedDirtState
{
    public ShelterName ShelterName;
    public AbleToThrowOut Object;
    /// <summary>
    /// Starts true, so an event left unset reports the object as dirtied.
    /// </summary>
    public bool Dirted = true;
}

public class PayRemittanceEvent
{
    public int Value;
}

public class UpdateAccountStateEvent
{
    public int AvailableFunds;
    public int Remittance;
    public int Donations;
    public int Paid;

    public UpdateAccountStateEvent() {}

    /// <summary>
    /// Assigns in the order funds, remittance, donations, paid; the parameterless constructor
    /// leaves all four at 0.
    /// </summary>
    public UpdateAccountStateEvent(int availableFounds, int remittance, int donations, int paid)
    {
        AvailableFunds = availableFounds;
        Remittance = remittance;
        Donations = donations;
        Paid = paid;
    }
}

/// <summary>
/// Defaults describe a 0 to 100 range, with Value at its midpoint 50 and Level at 2.
/// </summary>
public class RefreshShelterReputationEvent //DEPRECATED
{
    public ShelterName ShelterName;
    public float Min = 0;
    public float Max = 100f;
    public float Value = 50f;
    public int Level = 2;
}

public class RefreshLeaderBoardEvent
{
    /// <summary>
    /// Stores the caller's list reference, not a copy, so later changes to that list show through
    /// Infos.
    /// </summary>
    public RefreshLeaderBoardEvent(List<LeaderboardShelterInfo> infos)
    {
        Infos = infos;
    }

    public List<LeaderboardShelterInfo> Infos = null;
}

public class RefreshLeagueEvent
{
    /// <summary>
    /// Defaults to ShelterName.Main and League 0.
    /// </summary>
    public ShelterName ShelterName = ShelterName.Main;
    public int League = 0;
}

public class RefreshShelterCleanlinessStatisticsEvent
{
    public ShelterName ShelterName;
    public float Percent;
}

public class CustomerHappinessEvent
{
    /// <summary>
    /// Percent is an int here, while the cleanliness statistics event above uses a float.
    /// </summary>
    public int Percent;
}

public class ToggleLockFundsProcessEvent
{
    public bool Lock;
}

public class AddFundsEvent
{
    public int Value;
}

public class ForceToPassGrantsEvent
{
}

public class ChangeReputationEvent
{
    public int ReputationChange;
    public ShelterName ShelterName;
    /// <summary>
    /// AutoNotification starts true, unlike the flags in the other events here; ReputationChange is
    /// an int and can be negative.
    /// </summary>
    public bool AutoNotification = true;
}

/// <summary>
/// Bundles one animal's key, name and type with disease and medicine lists, a sampler type and a
/// timer; both lists stay null unless assigned.
/// </summary>
public class SendHealthTestEvent
{
    public string AnimalsKey;
    public string AnimalName;
    public AnimalType animalType;
    public List<Diseases> ToCheckDiseases;
    public List<Medicine> MedicineNeeded;
    public SamplerType SamplerType;
    public float Timer;
}

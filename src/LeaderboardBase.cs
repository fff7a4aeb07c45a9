using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

[System.Serializable]
public class LeaderboardLeague
{
    public string NameKey;
    public List<LeaderboardShelterInfo> CompetetiveShelters = new List<LeaderboardShelterInfo>();
}

[System.Serializable]
public class LeaderboardBase : IInitializable
{
    [SerializeField] private List<LeaderboardLeague> _leaderboardLeagues = new List<LeaderboardLeague>();
    [field: SerializeField] public Sprite PlayersIcon { get; private set; }

    /// <summary>
    /// Sorts each league's rivals by points, highest first; rank lookups in LeaderboardManager rely
    /// on this order.
    /// </summary>
    public void Initialize()
    {
        foreach (LeaderboardLeague league in _leaderboardLeagues)
        {
            league.CompetetiveShelters = league.CompetetiveShelters.OrderByDescending(o => o.Points).ToList();
        }
    }

    public List<LeaderboardShelterInfo> GetCorrectCompetetiveSheltersList(int level)
    {
        return GetCorrectCompetetiveLeague(level).CompetetiveShelters;
    }

    public LeaderboardLeague GetCorrectCompetetiveLeague(int level)
    {
        // Out-of-range levels map to the nearest league; for example, with three leagues, level 5
        // gives league 2.
        level = Mathf.Clamp(level, 0, _leaderboardLeagues.Count - 1);
        return _leaderboardLeagues[level];
    }

    /// <summary>
    /// One past the last league marks a shelter that has won the last one, so that win is not
    /// counted again; the league lookups map it back to the last league.
    /// </summary>
    public int ClampedLeagueID(int level)
    {
        return Mathf.Clamp(level, 0, _leaderboardLeagues.Count);
    }
}

using System.Collections.Generic;
using Player;

/// <summary>What the Economy tests add to the started shelter.</summary>
internal static class EconomyWorld
{
    /// <summary>
    /// Gives every league these rivals in place of the data's, highest first, so a reputation change ranks the
    /// shelter among known points.
    /// </summary>
    public static void SetRivals(params int[] points)
    {
        LeaderboardBase leaderboard = Boot.Resolve<LeaderboardBase>();
        for (int league = 0; league <= leaderboard.ClampedLeagueID(int.MaxValue); league++)
        {
            List<LeaderboardShelterInfo> rivals = leaderboard.GetCorrectCompetetiveSheltersList(league);
            rivals.Clear();
            foreach (int p in points)
            {
                rivals.Add(new LeaderboardShelterInfo("Rival " + p, p, null, ShelterName.Main));
            }
        }
    }
}

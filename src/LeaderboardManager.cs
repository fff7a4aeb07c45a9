/*
 * Keeps a leaderboard entry for each player shelter, Main and Horses, and ranks it against the
 * competitor list of its current league from LeaderboardBase. Reputation events update the entry's
 * points. Being first before an update promotes the shelter, and moving up or down a place sends
 * an email. Initialize must run before reputation events count: Start runs it for a new game, and
 * LoadGame runs it for a saved game after reputation is loaded. Only each shelter's league is
 * written to and read from the save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class LeaderboardManager : MonoBehaviour
{
    [Inject] private readonly LeaderboardBase _leaderboardBase = null;
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly CourierManager _courierManager = null;
    [Inject] private readonly ShelterNameController _shelterNameController = null;
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager = null;
    [Inject] private readonly ReputationManager _reputationManager = null;

    private List<LeaderboardShelterInfo> _myShelters = new List<LeaderboardShelterInfo>();
    /// <summary>
    /// Until this is set, reputation events are ignored, so entries are first created from the
    /// reputation read in Initialize.
    /// </summary>
    private bool _initialized = false;

    public int CurrentLeague(ShelterName shelterType)
    {
        LeaderboardShelterInfo shelter = GetShelter(shelterType);
        if (shelter != null)
            return shelter.CurrentLeague;

        return 0;
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<RefreshShelterReputationEvent>(OnRefreshReputation);
        _signalBus.Subscribe<ShelterNameUpdatedEvent>(ShelterNameChanged);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
        _signalBus.Subscribe<ReputationLoadedEvent>(LoadGame);

        // Entries take the current shelter name again each time this is enabled.
        _myShelters.ForEach(delegate (LeaderboardShelterInfo shelter)
        {
            shelter.Rename(_shelterNameController.AnimalShelterName);
        });
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<RefreshShelterReputationEvent>(OnRefreshReputation);
        _signalBus.Unsubscribe<ShelterNameUpdatedEvent>(ShelterNameChanged);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
        _signalBus.Unsubscribe<ReputationLoadedEvent>(LoadGame);
    }

    private void Start()
    {
        // A saved game waits for ReputationLoadedEvent instead, which calls LoadGame.
        if (!_saveLoadGameManager.IsGameSaved())
            Initialize();
    }

    private void Initialize()
    {
        if (_initialized)
            return;
        _initialized = true;
        OnRefreshReputation(_reputationManager.ReputationInfo(ShelterName.Main, true));
        OnRefreshReputation(_reputationManager.ReputationInfo(ShelterName.Horses, true));
    }

    private void OnRefreshReputation(RefreshShelterReputationEvent myEvent)
    {
        if (!_initialized)
            return;

        LeaderboardShelterInfo shelter = GetShelter(myEvent.ShelterName);
        // The first event for a shelter only creates its entry, with no ranking email and no
        // promotion.
        if (shelter == null)
        {
            shelter = new LeaderboardShelterInfo(_shelterNameController.AnimalShelterName, (int)myEvent.Value, _leaderboardBase.PlayersIcon, myEvent.ShelterName, true);
            _myShelters.Add(shelter);
            _signalBus.Fire(new RefreshLeaderBoardEvent(WholeList(myEvent.ShelterName)));
            return;
        }

        int prevReputation = shelter.Points;
        shelter.SetPoints((int)myEvent.Value);
        // Uses the place held before this update, so a shelter already above every competitor
        // moves to the next league. Past the last league the lookup still uses the last list: with
        // 3 leagues, a shelter at 3 stays at 3 and InformAboutNewLeague(3) sends nothing.
        if (CurrentPlaceIndex(prevReputation, myEvent.ShelterName) == 0)
        {
            // The league held before the promotion decides which award is sent.
            int levelOfLeaderboard = shelter.CurrentLeague;
            GoToLeague(shelter.CurrentLeague + 1, myEvent.ShelterName);
            InformAboutNewLeague(levelOfLeaderboard);
        }
        else if (ReachedNextTreshold(prevReputation, shelter.Points, myEvent.ShelterName))
            InformAboutGoingUp();
        else if (FellDown(prevReputation, shelter.Points, myEvent.ShelterName))
            InformAboutFallingDawn();

        _signalBus.Fire(new RefreshLeaderBoardEvent(WholeList(myEvent.ShelterName)));
    }

    private void GoToLeague(int league, ShelterName shelterType)
    {
        LeaderboardShelterInfo shelter = GetShelter(shelterType);

        if (shelter == null)
            return;

        // Clamped to at most one past the last league.
        shelter.CurrentLeague = _leaderboardBase.ClampedLeagueID(league);
        // The event carries the shelter name so displays filtering by shelter update the right one.
        _signalBus.Fire(new RefreshLeagueEvent(){League = shelter.CurrentLeague, ShelterName = shelterType});
    }

    private void ShelterNameChanged(ShelterNameUpdatedEvent myEvent)
    {
        _myShelters.ForEach(delegate (LeaderboardShelterInfo shelter)
        {
            shelter.Rename(_shelterNameController.AnimalShelterName);
        });
    }

    private void InformAboutGoingUp()
    {
        _signalBus.Fire(new SendEmailEvent(TranslationKeys.NewPlaceInRanking));
    }

    private void InformAboutFallingDawn()
    {
        _signalBus.Fire(new SendEmailEvent(TranslationKeys.DropInRanking));
    }

    /// <summary>
    /// Receives the league that was just won. League 2 gives the first-place email and the global
    /// award; leagues 1 and 0 give the present email with the regional or the local award; other
    /// values send nothing.
    /// </summary>
    private void InformAboutNewLeague(int league)
    {
        if (league == 2)
        {
            _signalBus.Fire(new SendEmailEvent(TranslationKeys.FirstPlace));
            _courierManager.OrderItem(ItemID.Decorations_Award_WinGlobalRanking);
            _signalBus.Fire(new PassActionEvent() {Action = PlayerAction.FirstOnGoldLeague});
        }
        else if (league == 1)
        {
            _signalBus.Fire(new SendEmailEvent(TranslationKeys.Present));
            _courierManager.OrderItem(ItemID.Decorations_Award_WinRegionalRanking);
            _signalBus.Fire(new PassActionEvent() {Action = PlayerAction.FirstOnSilverLeague});
        }
        else if (league == 0)
        {
            _signalBus.Fire(new SendEmailEvent(TranslationKeys.Present));
            _courierManager.OrderItem(ItemID.Decorations_Award_WinLocalRanking);
            _signalBus.Fire(new PassActionEvent() {Action = PlayerAction.FirstOnBronzeLeague});
        }
    }

    public int CurrentPlaceIndex(int reputation, ShelterName shelterName)
    {
        LeaderboardShelterInfo shelter = GetShelter(shelterName);

        if (shelter == null)
            return 0;

        // LeaderboardBase.Initialize sorts the competitor list by points, descending, so the first
        // competitor with fewer points marks the place. Example: with 500, 300 and 100, a
        // reputation of 350 gives index 1 and 50 gives 3, the count; a tie ranks the shelter below
        // that competitor.
        List<LeaderboardShelterInfo> competeshelters = new List<LeaderboardShelterInfo>(_leaderboardBase.GetCorrectCompetetiveSheltersList(shelter.CurrentLeague));
        foreach (LeaderboardShelterInfo info in competeshelters)
        {
            if (info.Points < reputation)
                return Mathf.Clamp(competeshelters.IndexOf(info), 0, competeshelters.Count);
        }
        return competeshelters.Count;
    }

    private bool ReachedNextTreshold(int oldReputation, int newReputation, ShelterName shelterType)
    {
        return CurrentPlaceIndex(newReputation, shelterType) < CurrentPlaceIndex(oldReputation, shelterType);
    }

    private bool FellDown(int oldReputation, int newReputation, ShelterName shelterType)
    {
        return CurrentPlaceIndex(newReputation, shelterType) > CurrentPlaceIndex(oldReputation, shelterType);
    }

    public List<LeaderboardShelterInfo> WholeList(ShelterName shelterType)
    {
        LeaderboardShelterInfo shelter = GetShelter(shelterType);

        // Null until the shelter has an entry; Leaderboard skips a null list.
        if (shelter == null)
            return null;


        // A copy, so adding the player's entry leaves the league's own list unchanged.
        List<LeaderboardShelterInfo> competeShelters = new List<LeaderboardShelterInfo>(_leaderboardBase.GetCorrectCompetetiveSheltersList(shelter.CurrentLeague));
        competeShelters.Add(shelter);
        return competeShelters.OrderByDescending(o => o.Points).ToList();
    }

    public LeaderboardShelterInfo GetShelter(ShelterName shelterType)
    {
        return _myShelters.Find(shelter => shelter.ShelterType == shelterType);
    }

    private void SaveGame()
    {
        // Only leagues are saved; points come back through the reputation events.
        LeaderboardShelterInfo myShelter = GetShelter(ShelterName.Main);
        LeaderboardShelterInfo horseShelter = GetShelter(ShelterName.Horses);

        if (myShelter != null)
            _saveLoadGameManager.SaveData.CurrentLeaderboard = myShelter.CurrentLeague;
        if (horseShelter != null)
            _saveLoadGameManager.SaveData.CurrentHorseLeaderboard = horseShelter.CurrentLeague;
    }

    private void LoadGame()
    {
        // Makes sure both entries exist before the saved leagues are applied to them.
        Initialize();
        LeaderboardShelterInfo myShelter = GetShelter(ShelterName.Main);
        LeaderboardShelterInfo horseShelter = GetShelter(ShelterName.Horses);

        if (myShelter != null)
            myShelter.CurrentLeague = _saveLoadGameManager.SaveData.CurrentLeaderboard;

        if (horseShelter != null)
            horseShelter.CurrentLeague = _saveLoadGameManager.SaveData.CurrentHorseLeaderboard;
    }

}

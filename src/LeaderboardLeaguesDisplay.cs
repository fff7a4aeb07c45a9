/*
 * Lights one of three league indicators for a shelter, taken from the parent ComputerManager or
 * set to Main when there is none. Each indicator is a pair of on and off objects. Every update
 * first turns all three off, then switches one on. It reads the league from LeaderboardManager
 * when enabled and follows RefreshLeagueEvent while enabled.
 */
using UnityEngine;
using Zenject;

public class LeaderboardLeaguesDisplay : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly LeaderboardManager _leaderboardManager = null;
    [SerializeField] private GameObject _league1On = null;
    [SerializeField] private GameObject _league1Off = null;
    [SerializeField] private GameObject _league2On = null;
    [SerializeField] private GameObject _league2Off = null;
    [SerializeField] private GameObject _league3On = null;
    [SerializeField] private GameObject _league3Off = null;

    private ComputerManager _computerManager = null;

    private void Awake()
    {
        _computerManager = GetComponentInParent<ComputerManager>();
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<RefreshLeagueEvent>(SetUpLeague);
        SetUpLeague(_leaderboardManager.CurrentLeague(GetShelterName()));
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<RefreshLeagueEvent>(SetUpLeague);
    }

    private void TurnOffEverything()
    {
        _league1On.SetActive(false);
        _league1Off.SetActive(true);

        _league2On.SetActive(false);
        _league2Off.SetActive(true);

        _league3On.SetActive(false);
        _league3Off.SetActive(true);
    }

    private void SetUpLeague(RefreshLeagueEvent myEvent)
    {
        // Events for other shelters are ignored, so a display for the horse shelter is not changed
        // by the main shelter's league.
        if (GetShelterName() != myEvent.ShelterName)
            return;

        SetUpLeague(myEvent.League);
    }

    private void SetUpLeague(int league)
    {
        TurnOffEverything();
        switch (league)
        {
            case 0:
                _league1On.SetActive(true);
                _league1Off.SetActive(false);
                break;

            case 1:
                _league2On.SetActive(true);
                _league2Off.SetActive(false);
                break;

            // Every value other than 0 and 1 lights the third indicator. That includes the value
            // one past the last league, which LeaderboardBase.ClampedLeagueID allows after the
            // last league is won.
            default:
                _league3Off.SetActive(false);
                _league3On.SetActive(true);
                break;
        }
    }

    private ShelterName GetShelterName()
    {
        if (!_computerManager)
            return ShelterName.Main;

        return _computerManager.GetItemInfo().LocationChecker.ShelterName;
    }
}

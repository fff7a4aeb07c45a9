/*
 * Tracks play time, horse ride time and walk time as Steam stats. Second counts start from Steam's
 * stored values. Once a second, the game-time stat goes up by 1. Horse ride and walk time go up by
 * 1 for each matching PassActionEvent. Each time a local counter reaches a whole multiple of 3600,
 * the matching hour stat goes up by one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenject;

public class TimeAchievements : MonoBehaviour
{
    [SerializeField]
    private string _steamHoursStatName = "HOURS";

    [SerializeField]
    private string _secondsDuringHorseRide = "Seconds During Horse Ride";
    [SerializeField]
    private string _hoursDuringHorseRide = "Hours During Horse Ride";

    [SerializeField]
    private string _secondsDuringWalk = "Seconds During Walk";

    [SerializeField]
    private string _hourseDuringWalk = "Minutes During Walk";

    [SerializeField] int _maxPlayedHours = 10;
    [SerializeField] bool _countPlayedTime = true;

    private int _previousSecondsDuringHorseRide;
    private int _previousSecondsDuringWalk;
    private float _previousSecondsInGame;

    private const string _timeInGameStat = "Seconds Played";

    [Inject]
    private readonly SignalBus _signalBus;
    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(OnPlayerAction);
        // The local counters start at Steam's stored totals, so the hour checks below line up with
        // the lifetime count and not with this session.
        _previousSecondsDuringHorseRide = _steamCommunicator.GetIntStat(_secondsDuringHorseRide);
        _previousSecondsDuringWalk = _steamCommunicator.GetIntStat(_secondsDuringWalk);
        _previousSecondsInGame = _steamCommunicator.GetFloatStat(_timeInGameStat);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(OnPlayerAction);
    }

    void Start()
    {
        if(_steamCommunicator.GetIntStat(_steamHoursStatName) >= _maxPlayedHours)
        {
            _countPlayedTime = false;
        }
        _previousSecondsInGame = _steamCommunicator.GetFloatStat(_timeInGameStat);
        StartCoroutine(EverySecond());
    }

    IEnumerator EverySecond()
    {
        // Each run waits one second, counts it and starts a new copy of itself. This repeats for
        // as long as the object's coroutines keep running.
        yield return new WaitForSeconds(1f);

        _previousSecondsInGame++;

        _steamCommunicator.AddToStat(_timeInGameStat, 1f);

        // The float counter is truncated before the check. For example, a stored 7199 becomes 7200
        // after one tick and adds an hour.
        if ((int)_previousSecondsInGame % 3600 == 0)
        {
            _steamCommunicator.AddToStat(_steamHoursStatName, 1);
        }

        StartCoroutine(EverySecond());
    }

    private void OnPlayerAction(PassActionEvent myEvent)
    {
        // Each horse ride or walk event stands for one second. For example, a walk counter at 3599
        // reaches 3600 on the next event, and the hour stat goes up.
        if(myEvent.Action == PlayerAction.SecondsDuringHorseRide)
        {
            _steamCommunicator.AddToStat(_secondsDuringHorseRide, 1);
            _previousSecondsDuringHorseRide++;

            if(_previousSecondsDuringHorseRide % 3600 == 0)
            {
                _steamCommunicator.AddToStat(_hoursDuringHorseRide, 1);
            }
        }

        if (myEvent.Action == PlayerAction.SecondsDuringWalk)
        {
            _steamCommunicator.AddToStat(_secondsDuringWalk, 1);
            _previousSecondsDuringWalk++;

            if (_previousSecondsDuringWalk % 3600 == 0)
            {
                _steamCommunicator.AddToStat(_hourseDuringWalk, 1);
            }
        }
    }
}

/*
 * Runs a countdown every frame. Each time it expires, it resets to the configured interval and,
 * with the configured chance, places the crocodile prefab at a random empty cage and sends a
 * notification. The remaining countdown and a spawn flag are written to save data on the save
 * signal and read back on the first-load signal. Two simulation methods print tables of outcomes
 * for the chosen interval and chance: one is a deterministic expectation, the other a random trial
 * over many players.
 */
using UnityEngine;
using Zenject; 
using NaughtyAttributes; 
using System;

public class CrocodileSpawner : MonoBehaviour
{
    [Inject] private readonly SaveLoadGameManager _saveLoadGameManager;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly ShelterDatabase _shelterDatabase;
#pragma warning disable
    /// <summary>
    /// Seconds of scaled game time between spawn rolls; 1800 is one roll every half hour.
    /// </summary>
    [SerializeField] private float _secondsToTrySpawn = 1800;
    /// <summary>
    /// Probability per roll, compared against UnityEngine.Random.value, which lies in 0–1; 0.1
    /// means about one roll in ten spawns.
    /// </summary>
    [SerializeField] private float _chanceToSpawn = 0.1f;
    [Header("Simulation")]
    [SerializeField] private int _statisticalSample = 1000;
    [SerializeField] private int _maxSimulations = 100; 
    #pragma warning restore
    [SerializeField] private GameObject _crocodile; 

    /// <summary>
    /// The timer starts at 0, so the first Update rolls immediately unless Load has set it first.
    /// </summary>
    private float _timer;
    private bool _trySpawn = true;

    void Start()
    {
        if(!_saveLoadGameManager.IsGameSaved())
            _trySpawn = true; 
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<SaveGameEvent>(Save);
        _signalBus.Subscribe<FirstLoadGameEvent>(Load);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<SaveGameEvent>(Save);
        _signalBus.Unsubscribe<FirstLoadGameEvent>(Load);
    }
    void Update()
    {
        Timer(); 
    }

    private void StatisticSimulation()
    {
        int players = _statisticalSample;
        int simulationCount = 0;
        string s = $"Simulated players: {_statisticalSample}\n";
        s += $"Maximum simulated tries: {_maxSimulations} \n\n";
        s += "Try".PadRight(10) + "Time elapsed".PadRight(20) + "Least players \n";

        while (simulationCount <= _maxSimulations)
        {

            simulationCount++; 
            // Each step removes the whole-number share of remaining players who would get a
            // crocodile. With 1000 players at 0.1, this leaves 900, then 810, then 729.
            players -= (int)((players) * _chanceToSpawn);

            // Elapsed time after this try; with 1800 seconds, try 3 gives 5400 s, shown as 1h:30m.
            TimeSpan time = TimeSpan.FromSeconds(_secondsToTrySpawn * simulationCount);

            string attempt = simulationCount.ToString();
            string timeE = string.Format("{0}h:{1:D2}m", time.Hours, time.Minutes);
            s += string.Format($"{attempt.PadRight(10)}{timeE.PadRight(20)}{players}\n");
            
            // Stops once the next step would remove nobody; at 0.1 that happens when fewer than 10
            // players remain, because (int)(9 * 0.1) is 0.
            if((int)((players) * _chanceToSpawn) == 0)
            {
                s += "Amount of players getting crocodile in next step is 0, breaking simulation\n";
                break; 
            }
        }

        print(s); 
    }
    private void PlayerSimulation()
    {
        int maxAttempts = _maxSimulations;
        int[] tryNumber = new int[maxAttempts];
        int losers = 0;
        string s = $"Simulation counts: { _statisticalSample}\n";
        s += $"Available tickets during one simulation: {_maxSimulations} \n\n";
        s += "Draw".PadRight(10) + "Time elapsed".PadRight(20) + "Winning draws \n";

        for (int players = 0; players < _statisticalSample; players++) {
            // Each simulated player rolls up to maxAttempts times. tryNumber counts the attempt on
            // which the first spawn happened, and a player with no spawn on any attempt is counted
            // as a loser.
            for (int attempt = 0; attempt < maxAttempts; attempt++)
            {
                // A value above the chance is a miss, the same test TrySpawn uses.
                if (UnityEngine.Random.value > _chanceToSpawn)
                {
                    if(attempt + 1 == maxAttempts)
                        losers++;
                    continue;
                }
                tryNumber[attempt]++;
                break;
            }
        }

        for (int i = 0; i < maxAttempts; i++)
        {
            // Draw i is reached after i + 1 intervals, so index 0 shows 0h:30m with the default
            // 1800 seconds.
            TimeSpan time = TimeSpan.FromSeconds(_secondsToTrySpawn * (i+1));
            string loser = (i + 1).ToString();
            string timeElapsed = string.Format("{0}h:{1:D2}m", time.Hours, time.Minutes);
            s += string.Format($"{loser.PadRight(10)}{timeElapsed.PadRight(20)}{tryNumber[i]}\n");
        }
        s += $"{losers} Losers!!!! \n\n";

        Debug.Log(s);
    }

    private void Timer()
    {
        // Counts down with Time.deltaTime, which is scaled, so the timer pauses while timeScale is
        // 0.
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            return; 
        }

        // The timer is reset before rolling, so every expiry gives exactly one roll whether or not
        // a crocodile appears.
        _timer = _secondsToTrySpawn;

        TrySpawn();
    }

    private void TrySpawn()
    {
        if (UnityEngine.Random.value > _chanceToSpawn)
            return; 

        // When no empty cage is found, Spawn receives null and does nothing.
        Cage cage = _shelterDatabase.GetRandomEmptyCage();

        Spawn(cage);
    }
    private void Spawn(Cage cage)
    {
        if (cage == null)
            return;

        if (_crocodile == null)
            return; 

        // The notification is sent only after both the cage and the prefab are confirmed present.
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CrocodileAppeared));

        Instantiate(_crocodile, cage.transform.position, Quaternion.identity); 
    }

    private void Save()
    {
        _saveLoadGameManager.SaveData.CrocodileSpawned = _trySpawn;
        // The remaining countdown is stored, so a reload resumes mid-interval instead of rolling
        // immediately.
        _saveLoadGameManager.SaveData.TimeToTrySpawnCrocodile = _timer; 
    }

    private void Load()
    {
        _trySpawn = _saveLoadGameManager.SaveData.CrocodileSpawned;
        _timer = _saveLoadGameManager.SaveData.TimeToTrySpawnCrocodile;
    }
}

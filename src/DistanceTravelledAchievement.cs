/*
 * Measures the player's movement about once per second and adds it to a Steam stat, but only while
 * the player holds a Leash with an animal attached. The last position is updated after every
 * sample, so distance covered without a leashed animal is dropped, not saved for later.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Zaliczmy dystans przebyty przez gracza z pupilem na smyczy
/// </summary>
public class DistanceTravelledAchievement : MonoBehaviour
{
    [UnityEngine.SerializeField]
    private string _statName = "Distance With Leash Travelled";

    private float _timer = 1f;

    private Vector3 _lastPos = Vector3.zero;

    [Inject]
    private readonly PlayerHandle _playerHandle;

    [Inject]
    private readonly SteamCommunicator _steamCommunicator;

    void Start()
    {
        _lastPos = _playerHandle.transform.position;
    }
    void Update()
    {
        Timer();
    }

    private void Timer()
    {
        if(_timer > 0)
        {
            _timer -= Time.deltaTime;
        }

        // A sample is taken once the timer drops below zero, and the timer is then reset to one
        // second.
        if(_timer < 0)
        {
            _timer = 1f;
            // Straight-line distance between samples. For example, moving from (0,0,0) to (3,0,4)
            // adds 5, even if the actual path was longer.
            AddDistance(Vector3.Distance(_lastPos, _playerHandle.transform.position));
            _lastPos = _playerHandle.transform.position;
        }
    }

    private void AddDistance(float dist)
    {
        Interactable interactable = _playerHandle.HeldInteractable();
        if(interactable == null)
        {
            return;
        }

        Leash animal = interactable as Leash;
        if(animal == null)
        {
            return;
        }

        if(animal.Animal == null)
        {
            return;
        }

        _steamCommunicator.AddToStat(_statName, dist);
    }
}

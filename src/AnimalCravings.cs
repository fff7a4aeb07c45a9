/*
 * Cycles an animal through random cravings. With no craving, a timer runs to a random limit drawn
 * from MaxTime. A whim for the animal's type is then picked, and the same timer counts to
 * MaxTimeOfWhim before ResetCraving clears the whim and draws a new wait. CravingRefreshed fires
 * on each change, and while enabled, a ResetCravingEvent signal clears the craving at any moment.
 */
using UnityEngine;

using Zenject;

public class AnimalCravings : MonoBehaviour
{
    [Inject] private readonly AnimalInfo _animal;
    [Inject] private readonly AnimalSetting _animalSetting;
    [Inject] private readonly SignalBus _signalBus;

    [SerializeField] private AnimalCraving _currentCraving;
    private float _timer;
    private float _randomMaxTime;
    public SimpleEvent CravingRefreshed;

    private void OnEnable()
    {
        _signalBus.Subscribe<ResetCravingEvent>(ResetCraving);
    }
    private void OnDisable()
    {
        _signalBus.Unsubscribe<ResetCravingEvent>(ResetCraving);
    }
    private void Start()
    {
        ResetCraving();
    }
    private void Update()
    {
        RandomWhim();
        ActualWhimTimer();
    }
    private void ResetCraving()
    {
        _currentCraving = AnimalCraving.Nothing;
        _timer = 0;
        _randomMaxTime = Random.Range(_animalSetting.MaxTime.x, _animalSetting.MaxTime.y);
        CravingRefreshed?.Invoke();
    }

    private void RandomWhim()
    {
        if (_currentCraving != AnimalCraving.Nothing) return;

        if (_timer < _randomMaxTime)
        {
            _timer += Time.deltaTime;
        }
        else
        {
            _timer = 0;
            _currentCraving = _animalSetting.GetRandomAnimalWhim(_animal.Type);

            // The timer limit is reused for the whim's length, so ActualWhimTimer measures the
            // craving with the same _timer.
            _randomMaxTime = _animalSetting.MaxTimeOfWhim;
            CravingRefreshed?.Invoke();
            // If the draw yields no craving, the component disables itself, which stops Update and
            // unsubscribes from the reset signal until it is enabled again.
            if (_currentCraving == AnimalCraving.Nothing)
                enabled = false;
        }
    }

    private void ActualWhimTimer()
    {
        if (_currentCraving == AnimalCraving.Nothing) return;
        
        if (_timer < _randomMaxTime)
        {
            _timer += Time.deltaTime;
        }
        else
        {
            ResetCraving();
        }
    }

    public AnimalCraving GetCraving()
    {
        return _currentCraving;
    }
}

/*
 * Manages particle effects on one animal. Start creates heart, fur and pee systems once, parented
 * to the animal, and stops them; DisplayEffect then moves and replays these instances, while
 * crosses and minuses are instantiated fresh on each request. Every frame, animals other than cats
 * and kittens get flies and smell spawned when hygiene falls to the threshold and stopped when it
 * rises above it.
 */
using System;
using UnityEngine;
using Zenject;

public class AnimalVisualEffects : MonoBehaviour
{
    /// <summary>
    /// Hygiene at or below this value spawns flies and smell, and above it they stop; at exactly 20
    /// the effects appear.
    /// </summary>
    [SerializeField] private float _minHigiene = 20f;

    [Inject] private AnimalSetting _animalSetting;
    [Inject] private AnimalInfo _animalInfo;

    [SerializeField] private Transform _smellFlysPoint;
    
    private ParticleSystem _heartEffect;
    private ParticleSystem _furEffect;
    
    private ParticleSystem _flys;
    private ParticleSystem _smell;
    private ParticleSystem _pee;
    
    private void Start()
    {
        PrepareEffect();
    }

    private void Update()
    {
        ProcessDirtyEffect();
    }

    private void ProcessDirtyEffect()
    {
        if(_animalInfo.Type == AnimalType.Cat) return;
        if(_animalInfo.Type == AnimalType.Kitten) return;
        
        if (_animalSetting.Flyes == null) return;
        if (_animalSetting.Smell == null) return;
        
        // _flys serves as the on/off flag for both effects, so each crossing of the threshold acts
        // only once: hygiene going from 25 to 20 spawns them, staying at 18 does nothing more, and
        // rising to 21 stops them.
        if (_animalInfo.InternalState.Hygiene <= _minHigiene && _flys == null)
        {
            _flys = Instantiate(_animalSetting.Flyes, _smellFlysPoint.position, _smellFlysPoint.rotation, transform)
                .GetComponent<ParticleSystem>();
            _smell = Instantiate(_animalSetting.Smell, _smellFlysPoint.position, _smellFlysPoint.rotation, transform).GetComponent<ParticleSystem>();
        }
        else if (_animalInfo.InternalState.Hygiene > _minHigiene && _flys != null)
        {
            _flys.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            _smell.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            // Clearing both references lets the next drop below the threshold spawn new instances,
            // and StopEmitting lets particles already emitted finish.
            _smell = _flys = null;
        }
    }

    /// <summary>
    /// DisplayEffect, GetParticleEffect and TurnOffEffect all use these instances. The pee system
    /// is parented to PoopPoint so it follows that point.
    /// </summary>
    private void PrepareEffect()
    {
        _pee = Instantiate(_animalSetting.PeeEffect, _animalInfo.PoopPoint.position,
            Quaternion.Euler(-_animalInfo.PoopPoint.transform.up), _animalInfo.PoopPoint).GetComponent<ParticleSystem>();
        _heartEffect = Instantiate(_animalSetting.SingleHeartEffect, transform.position, new Quaternion(), transform)
            .GetComponent<ParticleSystem>();
        _furEffect = Instantiate(_animalSetting.FurEffect, transform.position, new Quaternion(), transform)
            .GetComponent<ParticleSystem>();

        _heartEffect.Stop();
        _furEffect.Stop();
        _pee.Stop();
    }

    public void DisplayEffect(AnimalVisualEffectsType type, Vector3 position)
    {
        CreateEffect(type, position);
    }

    public void DisplayEffect(AnimalVisualEffectsType type)
    {
        CreateEffect(type, transform.position);
    }

    /// <summary>
    /// A missing instance is logged but still returned as null, so callers must handle null.
    /// </summary>
    public ParticleSystem GetParticleEffect(AnimalVisualEffectsType type)
    {
        switch (type)
        {
            case AnimalVisualEffectsType.Heart:
                if (_heartEffect == null)
                    Debug.LogWarning("There is missing Heart particles");
                return _heartEffect;
            case AnimalVisualEffectsType.Fur:
                if (_furEffect == null)
                    Debug.LogWarning("There is missing Fur particles");
                return _furEffect;
            case AnimalVisualEffectsType.Pee:
                if (_pee == null)
                    Debug.LogWarning("There is missing Pee particles");
                return _pee;
            default:
                Debug.LogWarning("No such animal effect to get");
                return null;
        }
    }
    
    private void CreateEffect(AnimalVisualEffectsType type, Vector3 position)
    {
        switch (type)
        {
            case AnimalVisualEffectsType.Heart:
                // The instance is moved to the requested position on every call but only started
                // when it is not already playing, so repeated calls move a running effect without
                // restarting it.
                if (!_heartEffect.isPlaying)
                    _heartEffect.Play();
                _heartEffect.transform.position = position;
                break;
            case AnimalVisualEffectsType.Fur:
                if (!_furEffect.isPlaying)
                    _furEffect.Play();
                _furEffect.transform.position = position;
                break;
            // Each crosses or minuses request instantiates a new unparented object at the
            // position.
            case AnimalVisualEffectsType.Crosses:
                Instantiate(_animalSetting.CrossesEffect, position, new Quaternion());
                break;
            case AnimalVisualEffectsType.Minuses:
                Instantiate(_animalSetting.MinusesEffect, position, new Quaternion());
                break;
            // Pee is not started here; it is reached through GetParticleEffect and stopped through
            // TurnOffEffect.
            case AnimalVisualEffectsType.Pee:
                break;
            default:
                Debug.LogWarning("No such animal effect to turn on");
                break;
        }
    }

    public void TurnOffEffect(AnimalVisualEffectsType type)
    {
        switch (type)
        {
            case AnimalVisualEffectsType.Heart:
                if (_heartEffect != null)
                {
                    _heartEffect.Stop();
                }
                else Debug.LogError("Heart effect is null");
                break;
            case AnimalVisualEffectsType.Fur:
                if (_furEffect != null)
                {
                    _furEffect.Stop();
                }
                else Debug.LogError("Fur effect is null");
                break;
            case AnimalVisualEffectsType.Pee:
                if (_pee != null)
                {
                    _pee.Stop();
                }
                else Debug.LogError("Pee effect is null");
                break;
            default:
                Debug.LogWarning("No such animal effect to turn off");
                break;
        }
    }
}

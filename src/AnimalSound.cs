/*
 * Drives one animal's mouth AudioSource. Every frame it starts a looped breathing or
 * running-breathing clip when the source is silent, and public methods put eating, drinking,
 * sleeping, spoon, angry, cry, purr and random mouth sounds on the same source. Each request goes
 * through PlayMouthSound, which remembers the current SoundID and priority and drops requests of
 * lower or equal priority while something plays. Clips and IDs come from the injected database
 * keyed by this animal's type, and urination and defecation use a separate controller when one is
 * found.
 */
using System;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;


public class AnimalSound : MonoBehaviour
{
    public bool Running;
    
    [SerializeField] private AudioSource _mouthAudioSource;
    [SerializeField] private SoundID _mouthSound = SoundID.Dog_Barks_BigDog_2;
    [SerializeField] private AnimalDefecationAndUrinationAudioController _defecationAndUrinationAudioController;
    [SerializeField] private bool _isDebuggingEnabled;

    [Inject] private readonly AnimalSoundsDatabase _animalSoundsDatabase;
    [Inject] private AnimalInfo _animalInfo;
    [Inject] private SignalBus _signalBus;

    /// <summary>
    /// Looked up in Start, but a SoundID argument to ToggleDrinkingSound or ToggleEatingSound
    /// replaces it for later calls too.
    /// </summary>
    private SoundID _eatingSoundID;
    private SoundID _drinkingSoundID;

    private SoundPriority _currentMouthSoundPriority;
    /// <summary>
    /// One flag shared by eating and drinking, so a stop request from either toggle ends whichever
    /// consumption loop is running, and a second start while one is active is ignored.
    /// </summary>
    private bool _isConsuming;
    
    private float _defaultMouthAudioPitch = 1;

    /// <summary>
    /// ID last accepted by PlayMouthSound; StopMouthAudio resets it to UNASSIGNED. Stop checks
    /// compare against it before touching the source.
    /// </summary>
    private SoundID _currentSoundID;

    /// <summary>
    /// The default pitch is read before any PlayMouthSound call changes it, and the mouth source is
    /// reparented to the animal's mouth so it follows it. The serialized _mouthSound is replaced by
    /// the database's default mouth sound for this animal type.
    /// </summary>
    private void Start()
    {
        FindAndRegisterToAnimalDefecationAndUrinationAudioController();

        _defaultMouthAudioPitch = _mouthAudioSource.pitch;
        _mouthAudioSource.volume = .9f;
        
        _mouthAudioSource.transform.parent = _animalInfo.Mouth;
        
        RandomMouthClip();
        
        _eatingSoundID = GetAnimalSoundIDBySoundType(AnimalSoundType.Eating);
        _drinkingSoundID = GetAnimalSoundIDBySoundType(AnimalSoundType.Drinking);
    }

    private void Update()
    {
        PlayBreathing();
    }

    /// <summary>
    /// A controller assigned in the inspector is kept; otherwise the children of the AnimalInfo
    /// parent are searched for one. Only a controller that is found gets this component registered.
    /// </summary>
    private void FindAndRegisterToAnimalDefecationAndUrinationAudioController()
    {
        if (_defecationAndUrinationAudioController == null)
        {
            var animalObject = GetComponentInParent<AnimalInfo>().gameObject;
            _defecationAndUrinationAudioController = animalObject.GetComponentInChildren<AnimalDefecationAndUrinationAudioController>();
        }
        
        if (_defecationAndUrinationAudioController != null)
        {
            _defecationAndUrinationAudioController.RegisterAnimalSound(this);
        }
    }

    private void RandomMouthClip()
    {
        _mouthSound = GetAnimalSoundIDBySoundType(AnimalSoundType.Default_Mouth_Sounds);
    }

    private void PlayBreathing()
    {
        if (!_mouthAudioSource.isPlaying)
        {
            SoundID soundID = GetAnimalSoundIDBySoundType(Running ? AnimalSoundType.Running_Breathing : AnimalSoundType.Breathing);
            PlayMouthSound(soundID, SoundPriority.Lowest, _defaultMouthAudioPitch, true);

            // Invoke's delay comes from the integer Random.Range, so a random mouth sound is
            // scheduled 1 to 9 seconds out, and IsInvoking keeps only one pending at a time.
            if (Running && !IsInvoking(nameof(RandomMouthSound)))
                Invoke(nameof(RandomMouthSound), Random.Range(1, 10));
            
            return;
        }
    }
    
    /// <summary>
    /// While the source plays, a request for the ID of the running loop is ignored so it does not
    /// restart, and any other request needs a strictly higher priority than the current one. A
    /// pitch of 0 picks a random pitch between 0.95 and 1.05, so the default arguments give a
    /// non-looping sound with varied pitch.
    /// </summary>
    private void PlayMouthSound(SoundID soundID, SoundPriority priority, float pitch = 0.0f, bool loop = false)
    {
        if (soundID == SoundID.UNASSIGNED) return;
        
        if (_mouthAudioSource.isPlaying)
        {
            if (_mouthAudioSource.loop && IsSoundIDSameAsCurrent(soundID)) return;
            
            if (priority <= _currentMouthSoundPriority) return;
        }

        _currentSoundID = soundID;
        
        AudioClip clip = GetAnimalAudioClipBySoundID(soundID);
        
        _mouthAudioSource.Stop();
        _mouthAudioSource.clip = clip;
        _mouthAudioSource.loop = loop;
        _mouthAudioSource.pitch = pitch != 0 ? pitch : Random.Range(0.95f, 1.05f);
        _currentMouthSoundPriority = priority;
        _mouthAudioSource.Play();

        if (_isDebuggingEnabled)
            Debug.Log($"{_animalInfo.Type} named \"{_animalInfo.Name}\" is playing Mouth Sound: {_mouthAudioSource.clip.name}, "+
                      $"Sound Priority: {priority}, Loop: {_mouthAudioSource.loop}, Pitch: {_mouthAudioSource.pitch}");

        // The animal type's name is parsed case-insensitively as an IndicatorType, and only types
        // with a matching name fire the sound indicator signal.
        if (System.Enum.TryParse(_animalInfo.Type.ToString(), true, out IndicatorType indicatorType))
        {
            _signalBus.Fire(new ShowSoundIndicatorEvent
            {
                Transform = _animalInfo.gameObject.transform,
                IndicatorType = indicatorType,
                IndicatorImportance = IndicatorImportance.Normal,
                LifeSpan = 5,
                IndicatorAnchorY = 1
            });
        }
    }
    
    public void StopMouthAudio()
    {
        _currentSoundID = SoundID.UNASSIGNED;
        
        _mouthAudioSource.Stop();
        _mouthAudioSource.loop = false;
        _mouthAudioSource.clip = null;
    }
    
    public void RandomMouthSound()
    {
        PlayMouthSound(_mouthSound, SoundPriority.High);
    }

    /// <summary>
    /// Stopping requires the source to be playing and consumption to be active. Starting sets
    /// _isConsuming and plays at Low priority, so the flag is set even when a higher-priority sound
    /// makes PlayMouthSound drop the request.
    /// </summary>
    public void ToggleDrinkingSound(bool toggle = true, SoundID drinkingSound = SoundID.UNASSIGNED)
    {
        if (drinkingSound != SoundID.UNASSIGNED)
            _drinkingSoundID = drinkingSound;
        
        if (!toggle && _mouthAudioSource.isPlaying && _isConsuming)
        {
            _isConsuming = false;
            StopMouthAudio();
            return;
        }

        if (toggle && !_isConsuming)
        {
            _isConsuming = true;
            PlayMouthSound(_drinkingSoundID, SoundPriority.Low, _defaultMouthAudioPitch, true);
        }
    }

    /// <summary>
    /// Same flow as ToggleDrinkingSound, using the eating ID and the shared _isConsuming flag.
    /// </summary>
    public void ToggleEatingSound(bool toggle = true, SoundID eatingSound = SoundID.UNASSIGNED)
    {
        if (eatingSound != SoundID.UNASSIGNED)
            _eatingSoundID = eatingSound;

        if (!toggle && _mouthAudioSource.isPlaying && _isConsuming)
        {
            _isConsuming = false;
            StopMouthAudio();
            return;
        }

        if (toggle && !_isConsuming)
        {
            _isConsuming = true;
            PlayMouthSound(_eatingSoundID, SoundPriority.Low, _defaultMouthAudioPitch, true);
        }
    }

    /// <summary>
    /// Stops only when the current ID is this animal's sleeping ID and the playing clip is that
    /// clip. The loop plays at Lowest priority, so it cannot interrupt a sound that is already
    /// playing.
    /// </summary>
    public void ToggleSleepSound(bool toggle = true)
    {
        SoundID sleepingSoundID = GetAnimalSoundIDBySoundType(AnimalSoundType.Sleeping);
        if (!toggle && _mouthAudioSource.isPlaying && IsSoundIDSameAsCurrent(sleepingSoundID))
        {
            if (sleepingSoundID == SoundID.UNASSIGNED)
            {
                return;
            }
            
            if (_mouthAudioSource.clip == GetAnimalAudioClipBySoundID(sleepingSoundID))
            {
                StopMouthAudio();
                return;
            }
        }

        PlayMouthSound(sleepingSoundID, SoundPriority.Lowest, _defaultMouthAudioPitch, true);
    }
    
    /// <summary>
    /// With a controller and an assigned ID the toggle goes to the controller and the mouth source
    /// is untouched; otherwise it falls back to a Normal-priority loop on the mouth source.
    /// </summary>
    public void ToggleUrineSound(bool toggle = true)
    {
        SoundID soundID = GetAnimalSoundIDBySoundType(AnimalSoundType.Urinating);
        
        if (_defecationAndUrinationAudioController != null && soundID != SoundID.UNASSIGNED)
        {
            _defecationAndUrinationAudioController.ToggleSound(toggle, soundID);
            return;
        }

        if (!toggle && _mouthAudioSource.isPlaying && IsSoundIDSameAsCurrent(soundID))
        {
            if (soundID == SoundID.UNASSIGNED)
            {
                return;
            }
            
            if (_mouthAudioSource.clip == GetAnimalAudioClipBySoundID(soundID))
            {
                StopMouthAudio();
                return;
            }
        }

        PlayMouthSound(soundID, SoundPriority.Normal, _defaultMouthAudioPitch, true);
    }
    
    /// <summary>
    /// Same routing as ToggleUrineSound, using the defecation ID.
    /// </summary>
    public void ToggleFecesSound(bool toggle = true)
    {
        SoundID soundID = GetAnimalSoundIDBySoundType(AnimalSoundType.Defecating);

        if (_defecationAndUrinationAudioController != null && soundID != SoundID.UNASSIGNED)
        {
            _defecationAndUrinationAudioController.ToggleSound(toggle, soundID);
            return;
        }
        
        if (!toggle && _mouthAudioSource.isPlaying && IsSoundIDSameAsCurrent(soundID))
        {
            if (soundID == SoundID.UNASSIGNED)
            {
                return;
            }
            
            if (_mouthAudioSource.clip == GetAnimalAudioClipBySoundID(soundID))
            {
                StopMouthAudio();
                return;
            }
        }

        PlayMouthSound(soundID, SoundPriority.Normal, _defaultMouthAudioPitch, true);
    }

    /// <summary>
    /// Plays only through the controller; with no controller, or no defecation ID for this animal
    /// type, nothing plays.
    /// </summary>
    public void PlayDefecationSound(float delay = 0)
    {
        if (_defecationAndUrinationAudioController == null) return;
        
        SoundID soundID = GetAnimalSoundIDBySoundType(AnimalSoundType.Defecating);
        if (soundID == SoundID.UNASSIGNED) return;
        
        _defecationAndUrinationAudioController.PlaySoundOneShot(soundID, delay);
    }

    /// <summary>
    /// Only Puppy, Cat and None play it, and Highest priority interrupts any lower-priority mouth
    /// sound.
    /// </summary>
    public void PlayAngrySound()
    {
        if (_animalInfo.Type != AnimalType.Puppy && _animalInfo.Type != AnimalType.None 
                                                 && _animalInfo.Type != AnimalType.Cat)
            return;

        var soundId = GetAnimalSoundIDBySoundType(AnimalSoundType.Angry);
        PlayMouthSound(soundId, SoundPriority.Highest);
    }

    public void PlayCry()
    {
        if (_animalInfo.Type != AnimalType.None
            && _animalInfo.Type != AnimalType.Puppy
            && _animalInfo.Type != AnimalType.Cat)
            return;

        var soundId = GetAnimalSoundIDBySoundType(AnimalSoundType.Crying);
        PlayMouthSound(soundId, SoundPriority.Highest);
    }

    /// <summary>
    /// Uses a fixed purr ID instead of a database lookup and plays it once at High priority.
    /// </summary>
    public void PlayPurr()
    {
        if (_animalInfo.Type != AnimalType.Cat)
            return;

        PlayMouthSound(SoundID.Cat_Purrs, SoundPriority.High);
    }

    /// <summary>
    /// Stops whatever the mouth source is playing, not only a purr.
    /// </summary>
    public void StopPurr()
    {
        StopMouthAudio();
    }

    public void EnableEatingFromSpoon()
    {
        ToggleEatingFromSpoonSound(true);
    }

    public void DisableEatingFromSpoon()
    {
        ToggleEatingFromSpoonSound(false);
    }

    public void PlayMouthAudioOneShot(SoundID soundID, SoundPriority priority = SoundPriority.High)
    {
        PlayMouthSound(soundID, priority);
    }

    /// <summary>
    /// Spoon feeding uses the fixed DrinkingSyrup ID and follows the same stop-or-play pattern as
    /// ToggleSleepSound, at Low priority.
    /// </summary>
    private void ToggleEatingFromSpoonSound(bool toggle)
    {
        SoundID soundID = SoundID.DrinkingSyrup;
        if (!toggle && _mouthAudioSource.isPlaying && IsSoundIDSameAsCurrent(soundID))
        {
            if (soundID == SoundID.UNASSIGNED)
            {
                return;
            }
            
            if (_mouthAudioSource.clip == GetAnimalAudioClipBySoundID(soundID))
            {
                StopMouthAudio();
                return;
            }
        }

        PlayMouthSound(soundID, SoundPriority.Low, _defaultMouthAudioPitch, true);
    }

    private bool IsSoundIDSameAsCurrent(SoundID soundID)
    {
        return soundID == _currentSoundID;
    }

    public AudioClip GetAnimalAudioClipBySoundID(SoundID soundID)
    {
        return _animalSoundsDatabase.GetAnimalAudioClipBySoundID(soundID);
    }
    
    private AudioClip GetAnimalAudioClipBySoundType(AnimalSoundType soundType)
    {
        return _animalSoundsDatabase.GetAnimalAudioClipBySoundType(_animalInfo.Type, soundType);
    }

    private SoundID GetAnimalSoundIDBySoundType(AnimalSoundType soundType)
    {
        return _animalSoundsDatabase.GetAnimalSoundIDBySoundType(_animalInfo.Type, soundType);
    }
}

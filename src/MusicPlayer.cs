using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Random = UnityEngine.Random;

// Controls the playback of background music tracks, as well as ambience
// sounds that match the current scene.
public class MusicPlayer : MonoBehaviour
{
    #region Injected

    [Inject]
    private readonly AudioClipDataBase _audioClipDataBase;

    [Inject]
    private readonly SignalBus _signalBus;

    // This will be used to check if player has access to DLCs containing related audio files.
    [Inject]
    private readonly DLCManager _dlcs;

    #endregion

    [SerializeField]
    private AudioSource _music;

    [SerializeField]
    private AudioSource _short;

    [SerializeField]
    private AudioSource _ambience;

    // List which data which sounds should be played in which scenes.
    [SerializeField]
    [Space(10)]
    private AmbienceForScene[] _ambienceForScenes;

    [Header("Ambience Sound Damping Settings")]
    [SerializeField]
    [Space(10)]
    private float _targetDampedVolume = 0;

    [SerializeField]
    private float _targetDampedPitch;

    [SerializeField]
    [Tooltip("The higher the number, the faster the sound is damped")]
    private float _dampingSpeedFactor;

    [SerializeField]
    [Tooltip("List of buildings and places to exclude from ambience sound dampening (for example: outside and buildings " +
        "with open roof/no roof/open windows etc.)")]
    [Space(10)]
    private LocationType[] _excludeFromDamping;

    private float _startAmbienceVolume;
    private float _startAmbiencePitch;

    private bool _isDampingAmbience;
    private bool _isUndampingAmbience;
    private Coroutine _dampingAmbienceCoroutine; // used for stopping the damping coroutine
    private Coroutine _undampingAmbienceCoroutine; // used for stopping the undamping coroutine

    private int _currentTrackIndex = -1;

    private List<AudioClip> _clips;

    private float _oldMusicVolume;
    private float _oldShortVolume;

    /// <summary>
    /// The list is built once on first access and cached, so a DLC that becomes available later in
    /// the session is not added until the cache is cleared.
    /// </summary>
    private List<AudioClip> _musicClips
    {
        get
        {
            if (_clips != null) { return _clips; }
            // Copied into a new list so that appending DLC tracks does not modify the array
            // returned by the database.
            _clips = new(_audioClipDataBase.GetAudioClips(SoundID.Music_Background));
            if (_dlcs.IsDLCAvailable(DLCName.Photographer))
            {
                _clips.AddRange(_audioClipDataBase.GetAudioClips(SoundID.Music_Background_Photo));
            }

            if (_dlcs.IsDLCAvailable(DLCName.KittensAndPuppies))
            {
                _clips.AddRange(_audioClipDataBase.GetAudioClips(SoundID.Music_Background_KittensAndPuppies));
            }

            if (_dlcs.IsDLCAvailable(DLCName.Horses))
            {
                _clips.AddRange(_audioClipDataBase.GetAudioClips(SoundID.Music_Background_Horses));
            }

            return _clips;
        }
    }

    #region Unity lifecycle

    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(OnAnimalAdopted);
        _signalBus.Subscribe<PlayerChangedLocationEvent>(PlayerChangedLocation);
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(OnAnimalAdopted);
        _signalBus.Unsubscribe<PlayerChangedLocationEvent>(PlayerChangedLocation);
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    private void Start()
    {
        _oldMusicVolume = _music.volume;
        _oldShortVolume = _short.volume;
        _startAmbienceVolume = _ambience.volume;
        _startAmbiencePitch = _ambience.pitch;
        _isDampingAmbience = false;
        _isUndampingAmbience = false;
    }

    private void Update()
    {
        TryChangeTrack();
    }

    #endregion

    // Play a random track when we reached the end of the current one.
    private void TryChangeTrack()
    {
        // Runs every frame, so a new track starts only once the previous clip has finished or
        // nothing has been played yet.
        if (_music.isPlaying) { return; }

        // With a single clip the index stays at 0 and that track simply repeats.
        if (_musicClips.Count == 1)
        {
            _currentTrackIndex = 0;
        }
        else if (_currentTrackIndex == -1)
        {
            // Only the first track of the session is random; later tracks follow in list order
            // from there.
            _currentTrackIndex = Random.Range(0, _musicClips.Count);
        }
        else
        {
            // Wraps around: with 4 clips, index 3 advances to 0.
            _currentTrackIndex = _currentTrackIndex + 1 >= _musicClips.Count ? 0 : _currentTrackIndex + 1;
        }

        PlayTrack();
    }

    private void PlayTrack()
    {
        _music.clip = _musicClips[_currentTrackIndex];
        _music.Play();
    }

    #region Ambience sound dampening

    private void PlayerChangedLocation(PlayerChangedLocationEvent playerChangedLocationEvent)
    {
        // Entering a location not in the exclude list fades the ambience down, and entering an
        // excluded one fades it back up. Any fade running in the opposite direction is stopped
        // first so the two coroutines never fight over volume and pitch.
        if (!_excludeFromDamping.Contains(playerChangedLocationEvent.NewLocation))
        {
            if (_isUndampingAmbience)
            {
                if (_undampingAmbienceCoroutine != null)
                {
                    StopCoroutine(_undampingAmbienceCoroutine);
                }

                _isUndampingAmbience = false;
            }

            // Skips starting a new fade when a damp fade is already running or the ambience is
            // already at or below the damped level.
            if (!_isDampingAmbience && _ambience.volume > _targetDampedVolume)
            {
                _dampingAmbienceCoroutine = StartCoroutine(DampAmbience());
            }
        }
        else
        {
            if (_isDampingAmbience)
            {
                if (_dampingAmbienceCoroutine != null)
                {
                    StopCoroutine(_dampingAmbienceCoroutine);
                }

                _isDampingAmbience = false;
            }

            // Skips starting a new fade when an undamp fade is already running or the volume is
            // already back at the level read in Start.
            if (!_isUndampingAmbience && _ambience.volume < _startAmbienceVolume)
            {
                _undampingAmbienceCoroutine = StartCoroutine(UndampAmbience());
            }
        }
    }

    // Reduces the volume and pitch of the sound, letting it fade away.
    private IEnumerator DampAmbience()
    {
        _isDampingAmbience = true;
        // Lerp only approaches the target and never reaches it, so the loop stops within 10% above
        // the target and then snaps. For example, a target of 0.2 stops the loop once volume drops
        // to 0.22. With a target of 0, the loop runs until volume reaches exactly 0.
        while (_ambience.volume > _targetDampedVolume + (_targetDampedVolume * 0.1f))
        {
            // The step is dampingSpeedFactor times deltaTime, so a factor of 2 at 60 fps closes
            // about 3% of the remaining gap each frame.
            _ambience.volume = Mathf.Lerp(_ambience.volume, _targetDampedVolume, _dampingSpeedFactor * Time.deltaTime);
            _ambience.pitch = Mathf.Lerp(_ambience.pitch, _targetDampedPitch, _dampingSpeedFactor * Time.deltaTime);
            yield return null;
        }

        _ambience.volume = _targetDampedVolume;
        _ambience.pitch = _targetDampedPitch;
        _isDampingAmbience = false;
    }

    // Sets the volume and pitch of the sound back to where it was, letting it comeback.
    private IEnumerator UndampAmbience()
    {
        _isUndampingAmbience = true;
        // Stops within 10% below the starting volume and then snaps to it. For example, a start
        // volume of 1 stops the loop at 0.9 or above.
        while (_ambience.volume < _startAmbienceVolume - (_startAmbienceVolume * 0.1f))
        {
            _ambience.volume = Mathf.Lerp(_ambience.volume, _startAmbienceVolume, _dampingSpeedFactor * Time.deltaTime);
            _ambience.pitch = Mathf.Lerp(_ambience.pitch, _startAmbiencePitch, _dampingSpeedFactor * Time.deltaTime);
            yield return null;
        }

        _ambience.volume = _startAmbienceVolume;
        _ambience.pitch = _startAmbiencePitch;
        _isUndampingAmbience = false;
    }

    #endregion

    #region Ambience sounds

    private void OnSceneUnloaded(Scene scene)
    {
        // Need to stop ambience sound if the scene is unloaded and not loaded yet
        // to prevent from playing the wrong ambience in frame
        StopAmbience();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // The ambience already stopped on unload stays off when the scene has no matching entry.
        if (_ambienceForScenes == null) { return; }
        if (!SearchForScene(scene, out var ambience)) { return; }

        if (ambience != null)
        {
            StartAmbience(ambience.Ambience);
        }
    }

    // Try to start the ambience for the current scene.
    private void StartAmbience(SoundID soundID)
    {
        // The source object is reactivated because StopAmbience disables it on every scene unload.
        _ambience.gameObject.SetActive(true);

        _ambience.clip = _audioClipDataBase.GetClip(soundID);
        // A missing clip leaves the source active but silent.
        if (_ambience.clip == null) { return; }

        _ambience.loop = true;
        _ambience.Play();
    }

    // Stop the ambience when switching scenes.
    private void StopAmbience()
    {
        _ambience.clip = null;
        _ambience.Stop();
        _ambience.gameObject.SetActive(false);
    }

    private bool SearchForScene(Scene scene, out AmbienceForScene ambienceForScene)
    {
        // Only the Main and HorseRiding scenes are mapped; any other scene logs a warning and
        // plays no ambience. The first matching entry wins if the array holds duplicates.
        if (scene.name == Scenes.Main)
        {
            ambienceForScene = _ambienceForScenes.FirstOrDefault(x => x.SceneName == SceneName.Main);
            return ambienceForScene != null;
        }
        else if (scene.name == Scenes.HorseRiding)
        {
            ambienceForScene = _ambienceForScenes.FirstOrDefault(x => x.SceneName == SceneName.HorseRiding);
            return ambienceForScene != null;
        }
        else
        {
            Debug.LogWarning("Couldn't find ambience for the current scene. Please make sure it is correctly " +
                "assigned in the \"Music Player\" object.");

            ambienceForScene = null;
            return false;
        }
    }

    #endregion

    #region Adoption short

    // Starts the adopt short
    private void OnAnimalAdopted(PassActionEvent passAction)
    {
        // Only the start of putting a dog or cat into the car counts as an adoption; every other
        // action is ignored.
        if (passAction.Action != PlayerAction.StartPuttingAnimalInTheCarDog &&
            passAction.Action != PlayerAction.StartPuttingAnimalInTheCarCat) { return; }

        // The background music fades out over 1 second while the short fades in over 3 seconds.
        // Both tween from the volumes saved in Start, not the current ones.
        DOTween.To(SetMusicVolume, _oldMusicVolume, 0, 1);
        DOTween.To(SetShortVolume, 0, _oldShortVolume, 3);
        PlayRandomAdoptionShort();
        // The music is restored on a fixed 17-second timer, not when the short ends, so this delay
        // has to cover the length of the adoption clips.
        Invoke(nameof(RestoreMusicVolume), 17f);
    }

    private void PlayRandomAdoptionShort()
    {
        AudioClip[] adoptionMusic = _audioClipDataBase.GetAudioClips(SoundID.Music_Adoption);

        // Random.Range with int arguments excludes the upper bound, so the index is always valid
        // when the array is not empty.
        _short.clip = adoptionMusic[Random.Range(0, adoptionMusic.Length)];
        _short.Play();
    }

    // Restore the music after the adoption short ends
    private void RestoreMusicVolume()
    {
        // Fades the music from 0 back to the volume saved in Start over 2 seconds.
        DOTween.To(SetMusicVolume, 0, _oldMusicVolume, 2);
    }

    private void SetMusicVolume(float volume)
    {
        _music.volume = volume;
    }

    private void SetShortVolume(float volume)
    {
        _short.volume = volume;
    }

    #endregion

    #region Helper Classes

    // This allows to assign ambience sounds for different scenes, so the music player
    // can pick the right one faster and easier.
    [System.Serializable]
    public class AmbienceForScene
    {
        public SceneName SceneName;
        public SoundID Ambience;

        public AmbienceForScene(SceneName sceneName, SoundID soundID)
        {
            SceneName = sceneName;
            Ambience = soundID;
        }
    }

    #endregion
}

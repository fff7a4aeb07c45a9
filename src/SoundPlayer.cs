/*
 * Plays sounds by ID through the AudioSource on the same object, taking clips from the general
 * database or, for PlayUI, the UI database. Overloads without pitch and volume draw random values
 * from the serialized ranges and forward to the full overload. Both full overloads share one
 * cooldown: with limiting on, a play sets it to _timeBetweenPlays, Update counts it down, and
 * calls made while it is above zero are dropped.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    #region General

    [Header("ID")]
    [SerializeField]
    [SortEnum]
    private SoundID _soundID;

    [Header("Sound parameters")]
    [SerializeField]
    private float _minPitch = 0.8f;

    [SerializeField]
    private float _maxPitch = 1.2f;

    [SerializeField]
    private float _minVolume = 0.9f;

    [SerializeField]
    private float _maxVolume = 1f;

    [Header("Activation")]
    [SerializeField]
    private bool _playOnStart;

    [SerializeField]
    private bool _limitFequencyOfPlays;

    [SerializeField]
    [Tooltip("Time to wait before allowing another play")]
    private float _timeBetweenPlays = 1f;

    #endregion

    #region Injected

    [Inject]
    private readonly AudioClipDataBase _audioClipDatabase;

    [Inject]
    private readonly UIAudioClipDataBase _uiAudioClipDatabase;

    #endregion

    private AudioSource _audioSource;

    // The sound player can only play each x seconds, and not each time its "Play" function is called.
    private float _currentLimitBetweenSounds = 0f;


    #region Unity lifecycle

    // Get the audio source for playing.
    private void Start()
    {
        // Fetched here, so every play method relies on Start having run first.
        _audioSource = GetComponent<AudioSource>();
        if (_playOnStart)
        {
            Play();
        }
    }

    private void Update()
    {
        if (_limitFequencyOfPlays)
        {
            // Counts down only while limiting is on; for example with 1 second between plays, a
            // call 0.5 seconds after a play sees 0.5 and is dropped, while one after 1 second sees
            // zero or less and plays.
            _currentLimitBetweenSounds -= Time.deltaTime;
        }
    }

    #endregion

    #region Play

    public void Play()
    {
        // By default pitch falls in 0.8 to 1.2 and volume in 0.9 to 1, both ends inclusive for
        // float Random.Range.
        Play(Random.Range(_minPitch, _maxPitch), Random.Range(_minVolume, _maxVolume), _soundID);
    }

    public void Play(SoundID soundID)
    {
        Play(Random.Range(_minPitch, _maxPitch), Random.Range(_minVolume, _maxVolume), soundID);
    }

    public void Play(float pitch, float volume, SoundID soundID)
    {
        if (_currentLimitBetweenSounds > 0f)
        {
            return;
        }
        if (_limitFequencyOfPlays)
        {
            _currentLimitBetweenSounds = _timeBetweenPlays;
        }

        // A missing clip is logged and skipped, yet the cooldown set above still runs, so the next
        // play must wait.
        AudioClip soundClip = _audioClipDatabase.GetClip(soundID);
        if (soundClip == null)
        {
            Debug.LogError(string.Format("Can't find {0} in audio database.", soundID));
            return;
        }

        _audioSource.clip = soundClip;
        _audioSource.pitch = pitch;
        _audioSource.volume = volume;
        _audioSource.Play();
    }

    /// <summary>
    /// Skips the cooldown and keeps the assigned clip, so a clip started by Play is not replaced.
    /// </summary>
    public void PlayOneShot(SoundID soundID, float pitch = 1f, float volume = 1f)
    {
        AudioClip soundClip = _audioClipDatabase.GetClip(soundID);
        if (soundClip == null)
        {
            Debug.LogError(string.Format("Can't find {0} in audio database.", soundID));
            return;
        }

        _audioSource.pitch = pitch;
        _audioSource.volume = volume;
        _audioSource.PlayOneShot(soundClip);
    }

    #endregion

    #region PlayUI

    public void PlayUI()
    {
        PlayUI(Random.Range(_minPitch, _maxPitch), Random.Range(_minVolume, _maxVolume), _soundID);
    }

    public void PlayUI(SoundID soundID)
    {
        PlayUI(Random.Range(_minPitch, _maxPitch), Random.Range(_minVolume, _maxVolume), soundID);
    }

    public void PlayUI(float pitch, float volume, SoundID soundID)
    {
        if (_currentLimitBetweenSounds > 0f)
        {
            return;
        }
        if (_limitFequencyOfPlays)
        {
            _currentLimitBetweenSounds = _timeBetweenPlays;
        }

        AudioClip soundClip = _uiAudioClipDatabase.GetClip(soundID);
        if (soundClip == null)
        {
            Debug.LogError(string.Format("Can't find {0} in audio database.", soundID));
            return;
        }

        _audioSource.clip = soundClip;
        _audioSource.pitch = pitch;
        _audioSource.volume = volume;
        _audioSource.Play();
    }

    #endregion
}

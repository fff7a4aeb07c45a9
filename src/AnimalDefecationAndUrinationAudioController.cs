/*
 * Plays looping or one-shot animal sounds on the required AudioSource, using clips that an
 * AnimalSound looks up by SoundID; that AnimalSound must first be passed to RegisterAnimalSound,
 * and until then nothing plays. ToggleSound starts or stops a looping clip. _isPlayingSound guards
 * it, so a second start is ignored until a stop. Each looping start also launches a timer that
 * stops the loop after _safetyTimerDuration seconds. One-shot sounds play after a delay through a
 * coroutine and leave the looping state untouched.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AnimalDefecationAndUrinationAudioController : MonoBehaviour
{
    /// <summary>
    /// Seconds after which a loop started by PlaySound is stopped even if ToggleSound(false) never
    /// comes; 5 by default.
    /// </summary>
    [SerializeField] private float _safetyTimerDuration = 5f;
    
    private AudioSource _audioSource;
    private AnimalSound _animalSound;
    private bool _isPlayingSound;
    
    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public void ToggleSound(bool shouldAudioBePlayed, SoundID soundID = SoundID.UNASSIGNED)
    {
        if (shouldAudioBePlayed)
        {
            PlaySound(soundID);
        }
        else
        {
            StopSound();
        }
    }
    
    public void PlaySoundOneShot(SoundID soundID, float delay)
    {
        if (!IsAudioSourceAvailable())
        {
            return;
        }

        if (_animalSound == null)
        {
            return;
        }

        StartCoroutine(PlaySoundOneShotCoroutine(soundID, delay));
    }

    private IEnumerator PlaySoundOneShotCoroutine(SoundID soundID, float delay)
    {
        yield return new WaitForSeconds(delay);
        _audioSource.PlayOneShot(_animalSound.GetAnimalAudioClipBySoundID(soundID));
    }

    private void PlaySound(SoundID soundID)
    {
        if (!IsAudioSourceAvailable())
        {
            return;
        }

        if (_isPlayingSound)
        {
            return;
        }

        _isPlayingSound = true;

        if (_animalSound == null)
        {
            return;
        }

        _audioSource.clip = _animalSound.GetAnimalAudioClipBySoundID(soundID);
        _audioSource.loop = true;
        _audioSource.Play();
        
        StartCoroutine(SafetyTimer(_safetyTimerDuration));
    }

    private void StopSound()
    {
        if (!IsAudioSourceAvailable())
        {
            return;
        }

        if (!_isPlayingSound)
        {
            return;
        }

        if (_audioSource.isPlaying)
        {
            _audioSource.Stop();
        }
        
        if (_audioSource.clip != null)
        {
            _audioSource.clip = null;
        }

        _isPlayingSound = false;
    }
    

    public void RegisterAnimalSound(AnimalSound animalSound)
    {
        _animalSound = animalSound;
    }

    /// <summary>
    /// Ends the loop through StopSound after the given seconds, so a missed stop call cannot leave
    /// the clip looping indefinitely.
    /// </summary>
    private IEnumerator SafetyTimer(float time)
    {
        yield return new WaitForSeconds(time);
        StopSound();
    }

    private bool IsAudioSourceAvailable()
    {
        return _audioSource != null;
    }
}

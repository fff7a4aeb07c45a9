/*
 * Plays the cat sound chosen in the inspector on this object's AudioSource. Meow, angry and sad
 * clips repeat as one-shots at random intervals through Invoke, and a purr loops continuously. Any
 * other SoundID falls back to meow and logs a warning.
 */
using UnityEngine;
using Zenject;

public class CatRandomSounds : MonoBehaviour
{
    [SerializeField] private SoundID _soundID = SoundID.Cat_Meow;
    
    [Inject] private AudioClipDataBase _audioClips = null;
    [SerializeField] private AudioSource _audioSource;

    private void Start()
    {
        if (_audioSource)
            PlaySounds();
    }

    private void PlaySounds()
    {
        _audioSource.loop = false;
        switch (_soundID)
        {
            case SoundID.Cat_Meow:
            case SoundID.Cat_Angry:
            case SoundID.Cat_Sad:
                // Integer Random.Range excludes its maximum, so the first sound comes after 1 to 4
                // seconds.
                Invoke("PlayLoop", Random.Range(1, 5));
                break;
            case SoundID.Cat_Purrs:
                _audioSource.loop = true;
                _audioSource.clip = _audioClips.GetClip(_soundID);
                _audioSource.Play();
                break;
            default:
                _soundID = SoundID.Cat_Meow;
                PlaySounds();
                Debug.LogWarning("W tymczasowym skrypcie do dźwięków kota dozwolone dźwięki to Cat_Meow, Cat_Angry, Cat_Sad, Cat_Purrs");
                break;
        }
    }

    private void PlayLoop()
    {
        _audioSource.PlayOneShot(_audioClips.GetClip(_soundID));
        // Each one-shot schedules the next after 5 to 9 seconds, and this chain has no stop
        // condition here.
        Invoke("PlayLoop", Random.Range(5, 10));
    }
}

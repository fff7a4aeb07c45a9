/*
 * Drives one AudioSource through the dryer's on, loop and off sounds. StartDryerSound runs a
 * coroutine that plays the on clip and then switches to the looping clip. StopDryerSound cuts that
 * coroutine short and plays the off clip once.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class DryerSoundsManager : MonoBehaviour
{
    [Inject]
    private readonly AudioClipDataBase _audioClips;

    [SerializeField] private AudioSource _audioSource;

    private AudioClip _dryerLoop;

    private void Start()
    {
        _dryerLoop = _audioClips.GetClip(SoundID.Tool_Dryer_Loop);
    }

    public void StartDryerSound()
    {
        StartCoroutine(nameof(LoopClips));
    }

    public void StopDryerSound()
    {
        // Coroutines are stopped first so that a pending switch to the loop clip cannot replace
        // the off clip.
        StopAllCoroutines();
        _audioSource.Stop();
        _audioSource.loop = false;
        _audioSource.clip = _audioClips.GetClip(SoundID.Tool_Dryer_Off);
        _audioSource.Play();
    }

    private IEnumerator LoopClips()
    {
        _audioSource.clip = _audioClips.GetClip(SoundID.Tool_Dryer_On);
        _audioSource.Play();

        // The switch comes 0.05 s before the on clip ends, so for a 2 s clip the loop starts at
        // 1.95 s.
        yield return new WaitForSeconds(_audioSource.clip.length - .05f);
        _audioSource.clip = _dryerLoop;
        _audioSource.loop = true;
        _audioSource.Play();
    }
}

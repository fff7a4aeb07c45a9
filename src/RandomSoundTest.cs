/*
 * Plays a list of clips one after another: the first clip at Start, then a random clip two seconds
 * after each playback ends. Without an AudioSource or clips it disables itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSoundTest : MonoBehaviour
{
    #region Serialize Fields

    [SerializeField] private List<AudioClip> clips = new List<AudioClip>();

    #endregion

    #region Members

    private AudioSource audiosource;    
    
    #endregion
    
    #region Unity Methods

    private void Start() {
        audiosource = GetComponent<AudioSource>();
        if (audiosource == null || clips.Count == 0) {
            enabled = false;
            return;
        }

        audiosource.clip = clips[0];
        audiosource.Play();
    }

    private void Update() {
        // The IsInvoking check stops a second NextSound from being queued during the two-second
        // wait.
        if (audiosource.isPlaying || IsInvoking(nameof(NextSound)))
            return;

        if (!audiosource.isPlaying && !IsInvoking(nameof(NextSound))) {
            Invoke(nameof(NextSound), 2);
        }
    }

    #endregion

    #region Custom Methods

    private void NextSound()
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Count - 1 can
        // come up, including the clip just played.
        audiosource.clip = clips[Random.Range(0, clips.Count)];
        audiosource.Play();
    }

    #endregion
}

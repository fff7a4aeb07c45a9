/*
 * Plays main-menu music from the playlist matching the last available DLC. It starts at a random
 * clip, then cycles through that playlist in order and wraps back to the first clip.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class MainMenuMusicController : MonoBehaviour
{
    [SerializeField]
    private List<Music> _musics = new List<Music>();
    
    private AudioSource _audioSource;
    [Inject]
    private readonly DLCManager _dlcManager;
    private DLCName _actualDLC;
    private int _dlcMusicIndex;
    private int _musicIndex;

    [System.Serializable]
    public class Music
    {
        public AudioClip[] AudioClips;
        public DLCName Dlc;
    }
    
    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        FindInstalledDLC();
        // If the chosen playlist has no clips, the component disables itself, which also stops
        // Update from advancing tracks.
        if (_musics[_dlcMusicIndex].AudioClips == null || _musics[_dlcMusicIndex].AudioClips.Length == 0)
        {
            enabled = false;
            return;
        }
        
        _musicIndex = Random.Range(0, _musics[_dlcMusicIndex].AudioClips.Length);
        _audioSource.clip = _musics[_dlcMusicIndex].AudioClips[_musicIndex];
        _audioSource.Play();
    }

    private void Update()
    {
        HandleMusic();
    }

    private void FindInstalledDLC()
    {
        if (_dlcManager.AvailableDLCs.Count == 0)
            return;
        
        // Only the last entry of AvailableDLCs is considered. An empty list, Basic, or a DLC with
        // no matching playlist that has clips all leave _dlcMusicIndex at 0.
        _actualDLC = _dlcManager.AvailableDLCs[^1].DLCName;
        
        if (_actualDLC == DLCName.Basic)
        {
            _dlcMusicIndex = 0;
            return;
        }
            
        for (int i = 0; i < _musics.Count; i++)
        {
            if (_musics[i].Dlc != _actualDLC)
                continue;

            if (_musics[i].AudioClips == null || _musics[i].AudioClips.Length == 0)
                continue;
                
            _dlcMusicIndex = i;
            return;
        }
    }

    private void HandleMusic()
    {
        if (_audioSource.isPlaying)
            return;
        
        // When a clip ends, the next one plays. For example, with 3 clips and a random start of 0,
        // the index runs 1, 2, 0, 1.
        _musicIndex++;
        if (_musicIndex >= _musics[_dlcMusicIndex].AudioClips.Length)
            _musicIndex = 0;
        
        _audioSource.clip = _musics[_dlcMusicIndex].AudioClips[_musicIndex];
        _audioSource.Play();
    }
}

/*
 * Turns the inspector's sound categories into one SoundID-to-GameSound lookup, built lazily on the
 * first query. GetClip picks a random clip for an ID, and GetAudioClips returns the whole array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


[Serializable]
public class AudioClipDataBase
{
    public SoundCategory[] GameSoundsCategories;

    private Dictionary<SoundID, GameSound> _clips = new Dictionary<SoundID, GameSound>();


    public AudioClip GetClip(SoundID soundID)
    {
        // Both lookups build the dictionary on first use, so they work before any explicit setup.
        Initialize();

        if (!_clips.ContainsKey(soundID))
        {
            Debug.LogError($"{soundID} not found in audio database.");
            return null;
        }
        
        return _clips[soundID].GetClip();
    }

    public AudioClip[] GetAudioClips(SoundID soundID)
    {
        Initialize();

        // An unknown ID returns null here without logging, unlike GetClip.
        if (!_clips.ContainsKey(soundID))
            return null;

        return _clips[soundID].AudioClips;
    }

    /// <summary>
    /// The build runs only while the dictionary is empty. If no categories hold sounds, it is
    /// attempted again on every query.
    /// </summary>
    private void Initialize()
    {
        if (_clips.Count > 0)
            return;

        foreach (var soundsCategory in GameSoundsCategories)
        {
            var clips = soundsCategory.GameSounds;
            foreach (var clip in clips)
            {
                // For a duplicate ID the first entry is kept. Both errors name the category
                // holding the kept entry and the one being skipped.
                if (_clips.ContainsKey(clip.SoundID))
                {
                    SoundCategory category =
                        GameSoundsCategories.ToList().Find(c => c.GameSounds.ToList().Contains(_clips[clip.SoundID]));
                    
                    Debug.LogError($"{_clips[clip.SoundID]} is already on the list in {category.Name}");
                    Debug.LogError(
                        $"You are trying to double the {clip.SoundID} with name in list {clip.Name} from {soundsCategory.Name} category");
                }
                else
                {
                    _clips.Add(clip.SoundID, clip);
                }
            }
        }
    }
}

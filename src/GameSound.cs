/*
 * One sound ID with its clips. GetClip returns one of them at random, so repeated plays of the
 * same ID can vary.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSound
{
    public SoundID SoundID;
    public AudioClip[] AudioClips;
    public string Name = "";

    public AudioClip GetClip()
    {
        // An empty array logs and returns null. Integer Range excludes the maximum, so every index
        // can be picked.
        if (AudioClips.Length == 0)
        {
            Debug.LogError($"{SoundID} has no assigned audio clip in database");
            return null;
        }

        return AudioClips[UnityEngine.Random.Range(0, AudioClips.Length)];
    }
}

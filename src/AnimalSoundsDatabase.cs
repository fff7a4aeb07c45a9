/*
 * Picks a random sound ID for an animal type and sound category, falling back to a shared default
 * pool, and resolves IDs to audio clips through the injected clip database. The inspector arrays
 * are copied into two dictionaries the first time a lookup runs: one holds a list of sound groups
 * per animal type, the other a flat ID list per sound category. Every lookup by type runs that
 * build step first, while GetAnimalAudioClipBySoundID skips it because it only forwards an ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[Serializable]
public class AnimalTypes
{
    public AnimalType AnimalType;
    public AnimalSounds[] AnimalSounds;
}

[Serializable]
public class AnimalSounds
{
	public AnimalSoundType AnimalSoundType;
	public SoundID[] SoundTypeID;

    /// <summary>
    /// Random.Range with int arguments excludes its upper bound, so the index stays inside the
    /// array; an empty array logs an error and returns UNASSIGNED.
    /// </summary>
    public SoundID GetSoundIDForSoundType()
    {
        if (SoundTypeID.Length == 0)
        {
            Debug.LogError($"Animal Sound Type \"{AnimalSoundType}\" has no assigned audio SoundIDs in the database");
            return SoundID.UNASSIGNED;
        }
        return SoundTypeID[UnityEngine.Random.Range(0, SoundTypeID.Length)];
    }
}

[Serializable]
public class AnimalSoundsDatabase
{
    [Inject]
    private readonly AudioClipDataBase _audioClipDataBase;

    public AnimalTypes[] AnimalTypes;

    public AnimalSounds[] DefaultAnimalSounds;

    /// <summary>
    /// Filled lazily by InitializeAnimalSoundsDatabase; keyed by animal type, each value gathering
    /// every sound group listed for that type.
    /// </summary>
    private Dictionary<AnimalType, List<AnimalSounds>> _animalSoundsDictionary = new Dictionary<AnimalType, List<AnimalSounds>>();
    /// <summary>
    /// Pools the IDs of all default groups that share a sound category into one list, so a pick
    /// draws from all of them.
    /// </summary>
    private Dictionary<AnimalSoundType, List<SoundID>> _defaultAnimalSoundsDictionary = new Dictionary<AnimalSoundType, List<SoundID>>();

    /// <summary>
    /// Falls back to the default sounds when the animal type or sound type has no entry, or its ID
    /// array is null or empty.
    /// </summary>
    public SoundID GetAnimalSoundIDBySoundType(AnimalType animalType, AnimalSoundType soundType)
    {
        InitializeAnimalSoundsDatabase();

        // An unknown animal type, or a type with no group of this sound category, goes straight to
        // the default pool; the same Find is repeated below to fetch the group itself.
        if (!_animalSoundsDictionary.ContainsKey(animalType) || _animalSoundsDictionary[animalType].Find(x => x.AnimalSoundType == soundType) == null)
            return GetDefaultAnimalSoundIDBySoundType(soundType);
        //check if animal type is in database. If not - use default
        var animalSound = _animalSoundsDictionary[animalType].Find(x => x.AnimalSoundType == soundType);
        // A group that exists but lists no IDs also falls back to the defaults instead of
        // returning UNASSIGNED.
        if (animalSound.SoundTypeID == null || animalSound.SoundTypeID.Length == 0)
            return GetDefaultAnimalSoundIDBySoundType(soundType);

        // The array is non-empty here, so Random.Range yields a valid index.
        return animalSound.SoundTypeID[UnityEngine.Random.Range(0, animalSound.SoundTypeID.Length)];
    } 

    /// <summary>
    /// Each call makes a new random pick, so repeated calls with the same arguments can return
    /// different clips.
    /// </summary>
    public AudioClip GetAnimalAudioClipBySoundType(AnimalType animalType, AnimalSoundType soundType)
    {
        return _audioClipDataBase.GetClip(GetAnimalSoundIDBySoundType(animalType, soundType));
    }

    public AudioClip GetAnimalAudioClipBySoundID(SoundID soundID)
    {
        return _audioClipDataBase.GetClip(soundID);
    }

    private void InitializeAnimalSoundsDatabase()
    {
        // Skips the copy once both dictionaries hold entries.
        if (_animalSoundsDictionary.Count > 0 && _defaultAnimalSoundsDictionary.Count > 0)
            return;

        foreach (AnimalTypes animals in AnimalTypes)
        {
            // Several AnimalTypes entries with the same type merge into one list instead of making
            // Add throw on a duplicate key.
            if (!_animalSoundsDictionary.ContainsKey(animals.AnimalType))
                _animalSoundsDictionary.Add(animals.AnimalType, new List<AnimalSounds>());

            foreach (AnimalSounds animalSounds in animals.AnimalSounds)
            {
                _animalSoundsDictionary[animals.AnimalType].Add(animalSounds);
            }

        }

        foreach (AnimalSounds animalSounds in DefaultAnimalSounds)
        {
            // Default entries sharing a sound category have their IDs appended to a single list.
            if(!_defaultAnimalSoundsDictionary.ContainsKey(animalSounds.AnimalSoundType))
                _defaultAnimalSoundsDictionary.Add(animalSounds.AnimalSoundType, new List<SoundID>());
            
            foreach (var item in animalSounds.SoundTypeID)
            {
                _defaultAnimalSoundsDictionary[animalSounds.AnimalSoundType].Add(item);
            }
        }
    }

    private SoundID GetDefaultAnimalSoundIDBySoundType(AnimalSoundType soundType)
    {
        if (_defaultAnimalSoundsDictionary == null)
            return SoundID.UNASSIGNED;
            
        // A category missing from the defaults yields UNASSIGNED, which ends the fallback chain.
        if (!_defaultAnimalSoundsDictionary.ContainsKey(soundType))
            return SoundID.UNASSIGNED;
        
        var sounds = _defaultAnimalSoundsDictionary[soundType];
        if (sounds == null || sounds.Count == 0)
            return SoundID.UNASSIGNED;
        
        // The list is non-empty here, so Random.Range yields a valid index.
        return sounds[UnityEngine.Random.Range(0, sounds.Count)];
    }   
}

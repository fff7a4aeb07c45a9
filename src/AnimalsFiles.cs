/*
 * Catalog of animal prefabs and icon sprites per species, filled in the inspector, with Zenject
 * injecting the gameplay settings. Cats and Dogs switch to shorter prologue lists only during play
 * while the prologue is active; the other species always return their full lists. Icons come two
 * ways: one fixed icon and background per type, or an indexed sprite from a per-type list.
 * GetRandomAnimalIconID picks an index that GetAnimalIcon(type, id) later turns back into a
 * sprite, so both must read the same list in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[Serializable] 
public class AnimalsFiles {
    /// <summary>
    /// Filled by Zenject and read only by Cats and Dogs, and only while the application is playing.
    /// </summary>
    [Inject] private readonly GameplaySettings _gameplaySetting;

    [SerializeField] private List<Animal> _catsAll = new List<Animal>();
    [SerializeField] private List<Animal> _catsPrologue = new List<Animal>();
    [SerializeField] private List<Animal> _dogsAll = new List<Animal>();
    [SerializeField] private List<Animal> _puppiesAll = new List<Animal>();
    [SerializeField] private List<Animal> _kittiesAll = new List<Animal>();
    [SerializeField] private List<Animal> _horsesAll = new List<Animal>();
    [SerializeField] private List<Animal> _dogsPrologue = new List<Animal>();

    [SerializeField] private List<Sprite> _dogIcons = new List<Sprite>();
    [SerializeField] private List<Sprite> _catIcons = new List<Sprite>();

    [SerializeField] private List<Sprite> _puppyIcons = new List<Sprite>();
    [SerializeField] private List<Sprite> _kittenIcons = new List<Sprite>();

    [SerializeField] private List<Sprite> _horseIcons = new List<Sprite>();

    [SerializeField] private Sprite _dogIcon;

    [SerializeField] private Sprite _catIcon;

    [SerializeField] private Sprite _kittenIcon;

    [SerializeField] private Sprite _puppyIcon;

    [SerializeField] private Sprite _horseIcon;

    [SerializeField] private Sprite _dogIconBackground;

    [SerializeField] private Sprite _catIconBackground;

    [SerializeField] private Sprite _kittenIconBackground;

    [SerializeField] private Sprite _puppyIconBackground;

    [SerializeField] private Sprite _horseIconBackground;

    [field: SerializeField] public AnimalPerk AfterFightPerk { get; private set; }

    [field: SerializeField] public AnimalIconStatusesController IconStatusesController { get; private set; }

    public List<Animal> Cats {
        get {
            // Application.isPlaying is checked first, so in edit mode the injected settings are
            // never read and the full list comes back.
            if (Application.isPlaying && _gameplaySetting.IsPrologue)
                return _catsPrologue;

            return _catsAll;
        }
    }
    public List<Animal> Dogs {
        get {
            if (Application.isPlaying && _gameplaySetting.IsPrologue)
                return _dogsPrologue;

            return _dogsAll;
        }
    }
    
    public List<Animal> PuppiesAll => _puppiesAll;

    public List<Animal> KittiesAll => _kittiesAll;

    public List<Animal> HorsesAll => _horsesAll;

    /// <summary>
    /// Fixed per-type icon; unlisted types get null without any log.
    /// </summary>
    public Sprite GetAnimalIcon(AnimalType type)
    {
        switch (type)
        {
            case AnimalType.Cat:
                return _catIcon;
            case AnimalType.Dog:
                return _dogIcon;
            case AnimalType.Kitten:
                return _kittenIcon;
            case AnimalType.Puppy:
                return _puppyIcon;
            case AnimalType.Horse:
                return _horseIcon;
            default:
                return null;
        }
    }

    public Sprite GetAnimalIconBackground(AnimalType type)
    {
        switch (type)
        {
            case AnimalType.Cat:
                return _catIconBackground;
            case AnimalType.Dog:
                return _dogIconBackground;
            case AnimalType.Kitten:
                return _kittenIconBackground;
            case AnimalType.Puppy:
                return _puppyIconBackground;
            case AnimalType.Horse:
                return _horseIconBackground;
            default:
                return null;
        }
    }

    public Sprite GetAnimalIcon(AnimalInfo info)
    {
        // Uses the stored IconID, so an ID drawn by GetRandomAnimalIconID maps back to the same
        // sprite as long as the list order stays the same.
        return GetAnimalIcon(info.Type, info.IconID);
    }
    
    public Sprite GetAnimalIcon(AnimalType type, int id)
    {
        // These two checks run for every requested type and cover only the cat and dog lists.
        if (_catIcons == null || _catIcons.Count == 0) {
            Debug.LogError($"List of random cat icons is null or empty. Returning a null icon.");
            return null;
        }

        if (_dogIcons == null || _dogIcons.Count == 0) {
            Debug.LogError($"List of random dog icons is null or empty. Returning a null icon.");
            return null;
        }

        // A negative ID, including the -1 that GetRandomAnimalIconID returns when a list is empty,
        // is logged and clamped to 0; an ID at or past the list's Count still throws from the List
        // indexer.
        if (id < 0) {
            Debug.LogError($"Icon ID can not be smaller then 0. Received <b>{id}</b>. Changing to 0.");
            id = 0; 
        }

        switch (type)
        {
            case AnimalType.Dog:
                return _dogIcons[id];
            case AnimalType.Cat:
                return _catIcons[id];
            case AnimalType.Puppy:
                return _puppyIcons[id];
            case AnimalType.Kitten:
                return _kittenIcons[id];
            case AnimalType.Horse:
                return _horseIcons[id];
            default:
                // Unlisted types fall back to the dog list with the same ID.
                Debug.LogError($"Unrecognized animal type: <b>{type}</b>. Returning random dog icon.");
                return _dogIcons[id];
        }
    }
    
    public int GetRandomAnimalIconID(AnimalType type)
    {
        // Returns -1 instead of an index when either list is empty; GetAnimalIcon later turns that
        // -1 into 0.
        if (_catIcons == null || _catIcons.Count == 0) {
            Debug.LogError($"List of random cat icons is null or empty. Returning a null icon.");
            return -1;
        }

        if (_dogIcons == null || _dogIcons.Count == 0) {
            Debug.LogError($"List of random dog icons is null or empty. Returning a null icon.");
            return -1;
        }

        switch (type)
        {
            case AnimalType.Dog:
                // Exclusive upper bound: a list of 4 sprites yields 0 to 3. An empty puppy, kitten
                // or horse list yields 0, which then throws when indexed.
                return UnityEngine.Random.Range(0, _dogIcons.Count);
            case AnimalType.Cat:
                return UnityEngine.Random.Range(0, _catIcons.Count);
            case AnimalType.Puppy:
                return UnityEngine.Random.Range(0, _puppyIcons.Count);
            case AnimalType.Kitten:
                return UnityEngine.Random.Range(0, _kittenIcons.Count);
            case AnimalType.Horse:
                return UnityEngine.Random.Range(0, _horseIcons.Count);
            default:
                Debug.LogError($"Unrecognized animal type: <b>{type}</b>. Returning random dog icon.");
                return UnityEngine.Random.Range(0, _dogIcons.Count);
        }
    }
}

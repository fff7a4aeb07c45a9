/*
 * Manages the cosmetic decorations shown on an animal at the photo table. A PassActionEvent for
 * AnimalOnPhotoTable makes LoadDecoration gather each slot's available elements and the animal's
 * saved indexes. After 0.3 s, WaitForLoad spawns the saved decorations, and after another 0.3 s,
 * SyncAllDecoration aligns their animators with the animal's. The Change*Index methods cycle one
 * slot, respawn its prefab and write the index back to the animal. Picking the animal up removes
 * every spawned decoration, and SetCurrentAnimal must be called before the table event or loading
 * is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class AnimalDecoration : MonoBehaviour
{
    [Inject] private readonly AudioClipDataBase _audioDataBase;
    [Inject] private readonly DecorationDatabase _decorationDatabase;
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DLCManager _dlcManager;
    /// <summary>
    /// Supplies the animal currently posed, which WaitForLoad, SpawnDecoration and
    /// ChangeDecorationIndex read.
    /// </summary>
    [SerializeField] private PoseAction _poseAction;
    [SerializeField] private AudioSource _audioSrc;

    /// <summary>
    /// Set only by SetCurrentAnimal; LoadDecoration and WaitForLoad do nothing while it is null.
    /// </summary>
    private AnimalInfo _currAnimal;
    /// <summary>
    /// Cached in LoadDecoration and cleared by RemoveAllDecoration; SetCorrectBlendShapes reads its
    /// GameObject name.
    /// </summary>
    private AnimalDecorationController _animalDecorationController;
    /// <summary>
    /// Set in WaitForLoad or lazily in ChangeDecorationIndex; SaveDecoration and SyncAnimations
    /// need it non-null.
    /// </summary>
    private AnimalBehaviourController _animalBehaviour;
    /// <summary>
    /// SpawnDecoration removes a slot's old entry before adding, so each slot has at most one entry
    /// here.
    /// </summary>
    private List<SpawnedDecorations> _spawnedDecorations = new List<SpawnedDecorations>();
    /// <summary>
    /// One entry per slot holding its candidate list, current index (-1 means empty) and DLC icon
    /// object; the loops over Enum.GetValues index this by every DecorationType, so a value missing
    /// here throws KeyNotFoundException.
    /// </summary>
    private Dictionary<DecorationType, DecorationData> _decorationData = new Dictionary<DecorationType, DecorationData>()
    {
        {DecorationType.Head, new DecorationData()},
        {DecorationType.Mouth, new DecorationData()},
        {DecorationType.Eyes, new DecorationData()},
        {DecorationType.Feet, new DecorationData()},
        {DecorationType.Neck, new DecorationData()},
    };

    [SerializeField] private ShowDLCObjects _decorationHeadEventIcon;
    [SerializeField] private ShowDLCObjects _decorationEyesEventIcon;
    [SerializeField] private ShowDLCObjects _decorationMouthEventIcon;
    [SerializeField] private ShowDLCObjects _decorationNeckEventIcon;
    [SerializeField] private ShowDLCObjects _decorationFeetEventIcon;

    /// <summary>
    /// Handlers receive signals only while the component is enabled.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(LoadDecoration);
        _signalBus.Subscribe<AnimalPickedUpEvent>(OnAnimalPickedUp);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(LoadDecoration);
        _signalBus.Unsubscribe<AnimalPickedUpEvent>(OnAnimalPickedUp);
    }

    private void Awake()
    {
        // The switch sound is assigned once and replayed by each SpawnDecoration.
        _audioSrc.clip = _audioDataBase.GetClip(SoundID.Photo_Costume_Switch);

        // Links each slot to its icon object, which ChangeDecorationIndex updates through
        // ShowObjects.
        _decorationData[DecorationType.Head].DecorationsDLCObjects = _decorationHeadEventIcon;
        _decorationData[DecorationType.Eyes].DecorationsDLCObjects = _decorationEyesEventIcon;
        _decorationData[DecorationType.Mouth].DecorationsDLCObjects = _decorationMouthEventIcon;
        _decorationData[DecorationType.Neck].DecorationsDLCObjects = _decorationNeckEventIcon;
        _decorationData[DecorationType.Feet].DecorationsDLCObjects = _decorationFeetEventIcon;
    }

    private void LoadDecoration(PassActionEvent myEvent)
    {
        if (myEvent.Action != PlayerAction.AnimalOnPhotoTable)
        {
            return;
        }
        if (_currAnimal == null)
        {
            return;
        }
        _animalDecorationController = _currAnimal.gameObject.GetComponent<AnimalDecorationController>();
        if (_animalDecorationController == null)
        {
            return;
        }
        
        // Each slot gets a freshly filtered list and the animal's saved index, so a saved index
        // selects a position in the list as ordered now.
        foreach (DecorationType type in Enum.GetValues(typeof(DecorationType)))
        {
            _decorationData[type].DecorationsLists = GetDecorationElementsFromDatabase(type);
            _decorationData[type].DecorationsIndexes = _animalDecorationController.DecorationIndexes[type];
        }
        // Spawning is deferred 0.3 s through Invoke by method name; WaitForLoad then checks that
        // the posed animal still matches.
        Invoke("WaitForLoad", 0.3f);
    }

    /// <summary>
    /// Concatenates this slot's elements from every collection the database returns for the
    /// animal's type, then keeps only those whose DLC is available; for example, collections with 3
    /// and 2 head items, the second from an unavailable DLC, yield the first 3.
    /// </summary>
    private List<DecorationElement> GetDecorationElementsFromDatabase(DecorationType type)
    {
        AnimalType animalType = _currAnimal.Type;
        List<DecorationElement> elements = new List<DecorationElement>();
        foreach (var collection in _decorationDatabase.GetDecorationsByAnimalTypeAndAvailableDLC(animalType))
        {
            elements = elements.Concat(collection.GetDecorationElements(type, _currAnimal.AnimalDecorationType)).ToList();
        }
        elements = elements.Where(element => _dlcManager.IsDLCAvailable(element.DecorationDLC)).ToList();
        return elements;
    }

    private void OnAnimalPickedUp(AnimalPickedUpEvent myEvent)
    {
        // Only the animal currently being decorated triggers removal.
        if (myEvent.AnimalInfo != _animalBehaviour)
        {
            return;
        }
        RemoveAllDecoration();
    }

    private void WaitForLoad()
    {
        if (_poseAction.Animal == null || _currAnimal == null)
        {
            return;
        }
        // If the posed animal changed during the delay, nothing is spawned.
        if (_poseAction.Animal.AnimalInfo != _currAnimal)
        {
            return;
        }
        _animalBehaviour = _poseAction.Animal.AnimalInfo.AnimalBehaviourController;

        foreach (DecorationType type in Enum.GetValues(typeof(DecorationType)))
        {
            int index = _decorationData[type].DecorationsIndexes;
            // -1 leaves the slot empty; any other saved index is used directly as a list position.
            if (index != -1)
            {
                GameObject prefab = _decorationData[type].DecorationsLists[index].Prefab;
                SpawnDecoration(prefab, type);
            }
        }
        // A second 0.3 s delay follows before every decoration animator is resynced.
        Invoke("SyncAllDecoration", 0.3f);
    }

    /// <summary>
    /// Writes every slot's index back to the animal's controller so the next LoadDecoration
    /// restores the same look.
    /// </summary>
    private void SaveDecoration()
    {
        var decorationController = _animalBehaviour.Animal.GetComponent<AnimalDecorationController>();
        foreach (DecorationType type in Enum.GetValues(typeof(DecorationType)))
        {
            decorationController.DecorationIndexes[type] = _decorationData[type].DecorationsIndexes;
        }
    }

    /// <summary>
    /// Prefers the posed animal over the cached one, replaces the slot's old instance, and parents
    /// the new one at the animal's pose; the prefab must carry an Animator.
    /// </summary>
    private void SpawnDecoration(GameObject decoration, DecorationType type)
    {
        AnimalBehaviourController animalBehaviour = _animalBehaviour;
        if (_poseAction.Animal != null)
        {
            animalBehaviour = _poseAction.Animal.AnimalInfo.AnimalBehaviourController;
        }
        RemoveDecoration(type);
        var newDecoration = Instantiate(decoration, animalBehaviour.gameObject.transform.position, animalBehaviour.gameObject.transform.rotation);
        newDecoration.transform.SetParent(animalBehaviour.gameObject.transform);
        var newDecorationAnimator = newDecoration.GetComponent<Animator>();
        // Sharing the animal's controller gives the decoration the same states, so SyncAnimations
        // can play the animal's current state hash on it.
        newDecorationAnimator.runtimeAnimatorController = animalBehaviour.Animation.Animator.runtimeAnimatorController;
        SpawnedDecorations spawnedDecoration = new SpawnedDecorations(newDecoration, type);
        spawnedDecoration.Animator = newDecorationAnimator;
        _spawnedDecorations.Add(spawnedDecoration);
        _audioSrc.Play();
        SyncAnimations(newDecorationAnimator);
        SetCorrectBlendShapes(spawnedDecoration);
    }

    /// <summary>
    /// Sets the first blend shape to 100 for the two named models and to 0 otherwise; it is skipped
    /// when there is no MeshRenderer or the mesh has no blend shapes.
    /// </summary>
    private void SetCorrectBlendShapes(SpawnedDecorations spawnedDecoration)
    {
        if (spawnedDecoration.MeshRenderer == null)
        {
            return;
        }

        if (spawnedDecoration.MeshRenderer.sharedMesh.blendShapeCount == 0)
        {
            return;
        }

        if (_animalDecorationController.gameObject.name.Contains("Shepard Variant 3") || _animalDecorationController.gameObject.name.Contains("Terrier"))
        {
            spawnedDecoration.MeshRenderer.SetBlendShapeWeight(0, 100);
            return;
        }
        spawnedDecoration.MeshRenderer.SetBlendShapeWeight(0, 0);
    }

    /// <summary>
    /// Destroys and removes only the first entry of that slot, then stops.
    /// </summary>
    private void RemoveDecoration(DecorationType type)
    {
        if (_spawnedDecorations.Count == 0)
        {
            return;
        }
        for (int i = 0; i < _spawnedDecorations.Count; i++)
        {
            if (_spawnedDecorations[i].DecorationType == type)
            {
                Destroy(_spawnedDecorations[i].DecorationObject);
                _spawnedDecorations.Remove(_spawnedDecorations[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Walks backwards so each removal leaves unvisited indexes unchanged, and stops at the first
    /// null entry; an empty list returns before the cached references are cleared.
    /// </summary>
    public void RemoveAllDecoration()
    {
        if (_spawnedDecorations.Count == 0)
        {
            return;
        }
        for (int i = _spawnedDecorations.Count - 1; i >= 0; i--)
        {
            if (_spawnedDecorations[i] == null)
            {
                return;
            }
            Destroy(_spawnedDecorations[i].DecorationObject);
            _spawnedDecorations.Remove(_spawnedDecorations[i]);
        }
        _animalBehaviour = null;
        _animalDecorationController = null;
    }

    /// <summary>
    /// Copies the Sadness float and plays the animal's current layer-0 state at the fractional part
    /// of its normalized time; for example, 3.25 (a quarter into the fourth loop) becomes 0.25.
    /// </summary>
    private void SyncAnimations(Animator anim)
    {
        AnimatorStateInfo animalAnimationInfo = _animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0);
        anim.SetFloat("Sadness", _animalBehaviour.Animation.Animator.GetFloat("Sadness"));
        var normTime = animalAnimationInfo.normalizedTime;
        anim.Play(animalAnimationInfo.fullPathHash, 0, (float)(normTime - Math.Truncate(normTime)));
    }

    public void SyncAllDecoration()
    {
        // Stops at the first null entry, leaving later decorations unsynced.
        for (int i = 0; i < _spawnedDecorations.Count; i++)
        {
            if (_spawnedDecorations[i] == null)
            {
                return;
            }
            SyncAnimations(_spawnedDecorations[i].DecorationObject.GetComponent<Animator>());
        }
    }

    public void SetCurrentAnimal(AnimalInfo info)
    {
        _currAnimal = info;
    }

    /// <summary>
    /// Each wrapper forwards a step for one slot to ChangeDecorationIndex.
    /// </summary>
    public void ChangeHeadIndex(int number)
    {
        ChangeDecorationIndex(DecorationType.Head ,number);
    }

    public void ChangeEyesIndex(int number)
    {
        ChangeDecorationIndex(DecorationType.Eyes, number);
    }

    public void ChangeMouthIndex(int number)
    {
        ChangeDecorationIndex(DecorationType.Mouth, number);
    }

    public void ChangeNeckIndex(int number)
    {
        ChangeDecorationIndex(DecorationType.Neck, number);
    }

    public void ChangeFeetIndex(int number)
    {
        ChangeDecorationIndex(DecorationType.Feet, number);
    }

    /// <summary>
    /// Steps the slot index and wraps it within -1..Count-1, where -1 means empty; with 3 items,
    /// 2+1=3 becomes -1 and -1-1=-2 becomes 2, and with an empty list the index always returns to
    /// -1. Only one step past either end is wrapped.
    /// </summary>
    private void ChangeDecorationIndex(DecorationType decorationType ,int number)
    {
        // A posed animal is required; its behaviour is cached if none is set yet.
        if (_poseAction.Animal == null)
        {
            return;
        }
        if (_animalBehaviour == null)
        {
            _animalBehaviour = _poseAction.Animal.AnimalInfo.AnimalBehaviourController;
        }

        if (!_decorationData.ContainsKey(decorationType))
        {
            return;
        }

        DecorationData data = _decorationData[decorationType];
        data.DecorationsIndexes += number;
        List<DecorationElement> decorationList = data.DecorationsLists;
        if (data.DecorationsIndexes < -1)
        {
            data.DecorationsIndexes = decorationList.Count - 1;
        }
        if (data.DecorationsIndexes >= decorationList.Count)
        {
            data.DecorationsIndexes = -1;
        }

        // This branch returns before the DLC icon update.
        if (data.DecorationsIndexes == -1)
        {
            RemoveDecoration(decorationType);
            SaveDecoration();
            return;
        }
        // Spawns, saves, and then shows the DLC icon for the chosen element's DLC.
        GameObject dec = decorationList[data.DecorationsIndexes].Prefab;
        SpawnDecoration(dec, decorationType);
        SaveDecoration();
        data.DecorationsDLCObjects.ShowObjects(decorationList[data.DecorationsIndexes].DecorationDLC);
    }
}

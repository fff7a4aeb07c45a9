/*
 * Makes a dog chase a cat. Each check rebuilds the list of cats from the animal database that
 * share the dog's location object, and the action is possible only while one of them is within
 * _maxDistToCat. While running, the dog barks at random and keeps moving toward the current
 * position of one chosen cat. The action ends when no cat is in range or GoToPoint returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class DogInteractWithCat : MonoBehaviour, IUsableByAnimal {
    [SerializeField] private float _maxDistToCat = 3f;

    [Inject] private readonly MyAnimalsDataBase _animalDatabase;

    private List<AnimalInfo> _potentialChasedCats = new List<AnimalInfo>();
    /// <summary>
    /// Cleared at each start, then set to the first in-range cat on the first tick; it is kept even
    /// if that cat leaves range while other cats remain.
    /// </summary>
    private AnimalInfo catToFollow;

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }

    public bool CanDoAction(AnimalAI animalAi) {
        UpdatePotentialCats(animalAi);
        return AnyCatsInRange(animalAi);
    }

    public void OnStartAction(AnimalAI animalAi) {
        catToFollow = null;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        UpdatePotentialCats(animalAi);
        if (!AnyCatsInRange(animalAi)) {
            return true;
        }

        // The chased target is chosen once and kept until the action starts again.
        if (catToFollow == null) {
            catToFollow = GetCatInRange(animalAi);
        }

        animalBehaviour.MakeMouthSoundRandomly(1, 10);
        // The target position is read every tick, so the dog follows the cat as it moves.
        if (!animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, true, catToFollow.transform.position, true)) {
            return true;
        }

        return false;
    }

    AnimalInfo GetCatInRange(AnimalAI animalAi) {
        // Indexing [0] needs a non-empty result; DoActions calls this only after AnyCatsInRange
        // returned true on the same freshly built list.
        return _potentialChasedCats
            .Where(x => (x.transform.position - animalAi.transform.position).magnitude <= _maxDistToCat).ToList()[0];
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        // Heads for the dog's own position; the break counts as done only once GoToPoint returns
        // true.
        if (!animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, true, animalAi.transform.position, true)) {
            return false;
        }

        return true;
    }

    public void FinishWithAction() {
    }


    bool AnyCatsInRange(AnimalAI animalAi) {
        // A cat exactly _maxDistToCat away in 3D counts as in range.
        return _potentialChasedCats.Where(x => (x.transform.position - animalAi.transform.position).magnitude <= _maxDistToCat)
            .Count() > 0;
    }

    void UpdatePotentialCats(AnimalAI animalAi) {
        _potentialChasedCats.Clear();
        foreach (var adoptedAnimalInfo in _animalDatabase.GetAnimals()) {
            if (adoptedAnimalInfo.AnimalInfo.Type == AnimalType.Cat) {
                if (adoptedAnimalInfo.AnimalInfo.LocationChecker.ObjectOfLocation == animalAi.AnimalInfo.LocationChecker.ObjectOfLocation) {
                    _potentialChasedCats.Add(adoptedAnimalInfo.AnimalInfo);
                }
            }
        }
    }
}

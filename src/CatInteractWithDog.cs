/*
 * Makes a cat keep away from dogs. Each check rebuilds the list of dogs from the animal database
 * that share the cat's location object, and the action is available only while one of them is
 * within _maxDistToDog. While running, the cat walks to random points inside its location and
 * picks a new one after each arrival. It stops once no dog is in range at the moment a new point
 * would be picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class CatInteractWithDog : MonoBehaviour, IUsableByAnimal {
    [SerializeField] private float _maxDistToDog = 3f;

    [Inject] private readonly MyAnimalsDataBase _animalDatabase;

    private List<AnimalInfo> _potentialThreatDogs = new List<AnimalInfo>();
    private Vector3 _randomPoint = Vector3.zero;
    /// <summary>
    /// Starts true so the first DoActions picks a point; RandomizePoint clears it and arrival sets
    /// it again.
    /// </summary>
    private bool _randomizeNextPoint = true;
    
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
        UpdatePotentialThreatDogs(animalAi);
        return AnyDogsInRange(animalAi);
    }

    public void OnStartAction(AnimalAI animalAi) {
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        UpdatePotentialThreatDogs(animalAi);
        // Ending is checked only when a new point is due, so a cat already walking finishes that
        // leg even after the dogs leave range.
        if (!AnyDogsInRange(animalAi) && _randomizeNextPoint) {
            return true;
        }

        if (_randomizeNextPoint) {
            RandomizePoint(animalAi);
        }

        // GoToPoint returning false is treated as still travelling; a new point is picked next
        // frame after arrival.
        if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, true, _randomPoint, true)) {
            _randomizeNextPoint = true;
            return false;
        }

        return false;
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        // Targets the cat's own position; the break keeps running until GoToPoint returns true for
        // it.
        if (!animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, true, animalAi.transform.position, true)) {
            return false;
        }

        return true;
    }

    public void FinishWithAction() {
    }

    private void RandomizePoint(AnimalAI animalAi) {
        _randomPoint =
            animalAi.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(animalAi.transform.position.y);
        _randomizeNextPoint = false;
    }

    private void UpdatePotentialThreatDogs(AnimalAI animalAi) {
        // Rebuilt from scratch on every call, so dogs that left the location object or the
        // database drop out at once.
        _potentialThreatDogs.Clear();
        foreach (var adoptedAnimalInfo in _animalDatabase.GetAnimals()) {
            if (adoptedAnimalInfo.AnimalInfo.Type == AnimalType.Dog) {
                if (adoptedAnimalInfo.AnimalInfo.LocationChecker.ObjectOfLocation == animalAi.AnimalInfo.LocationChecker.ObjectOfLocation) {
                    _potentialThreatDogs.Add(adoptedAnimalInfo.AnimalInfo);
                }
            }
        }
    }

    private bool AnyDogsInRange(AnimalAI animalAi) {
        // Distance is measured in 3D, height included; a dog exactly _maxDistToDog away counts as
        // in range.
        return _potentialThreatDogs.Where(x => (x.transform.position - animalAi.transform.position).magnitude <= _maxDistToDog).Count() > 0;
    }
}

/*
 * Base for actions in which an animal engages another animal of its own type. The IUsableByAnimal
 * members default to an action that is always available and finishes at once, and subclasses
 * override them. FindAnimalToPlayWith scans the animal database for a partner.
 */
using System;
using UnityEngine;
using Zenject;

public class InteractWithOtherHorseAction : MonoBehaviour, IUsableByAnimal {
    [Inject] MyAnimalsDataBase _animalDatabase;
    [Inject] readonly SignalBus _signalBus;
    
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool IsImportant { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    
    public virtual bool CanDoAction(AnimalAI animalAi) {
        return true;
    }
    
    public virtual void OnStartAction(AnimalAI animalAi) {
    }
    public virtual bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        return true;
    }

    public virtual bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi) {
        return true;
    }

    public virtual void FinishWithAction() {
    }


    /// <summary>
    /// Skips the caller itself, animals with AI disabled, sick animals, animals of another Type,
    /// and those in a different CurrentLocation or location object. The loop does not stop at a
    /// match, so the last qualifying entry wins: with A calling and B, C both qualifying, B is
    /// stored and then replaced by C. With no match it returns null.
    /// </summary>
    protected virtual AnimalInfo FindAnimalToPlayWith(AnimalInfo animalInfo) {
        AnimalInfo foundAnimal = null;

        foreach (var info in _animalDatabase.GetAnimals()) {
            if (info.AnimalInfo == animalInfo) {
                continue;
            }

            if (!info.AnimalInfo.AnimalAI.AiEnabled) {
                continue;
            }

            if (info.AnimalInfo.AnimalAI.IsSick()) {
                continue;
            }

            if (info.AnimalInfo.Type != animalInfo.Type) {
                continue;
            }

            if (info.AnimalInfo.LocationChecker.CurrentLocation != animalInfo.LocationChecker.CurrentLocation) {
                continue;
            }

            if (info.AnimalInfo.LocationChecker.ObjectOfLocation != animalInfo.LocationChecker.ObjectOfLocation) {
                continue;
            }

            foundAnimal = info.AnimalInfo;
        }

        return foundAnimal;
    }
}

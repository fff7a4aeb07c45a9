/*
 * Pairs two animals to lie down together. CanDoAction finds a partner in the same location type
 * that has its own LieDown component; DoActions walks to it and, on arrival, replaces both
 * animals' action lists with their LieDown actions. The partner is cached between those calls and
 * cleared on break or finish.
 */
using UnityEngine;

public class LieDownWithOtherHorseAction : InteractWithOtherHorseAction
{
    [SerializeField] private LieDown _lieDownAction;
    
    private AnimalInfo _foundAnimal;

    public override bool CanDoAction(AnimalAI animalAi)
    {
        // The partner found here is kept for DoActions, so this call has to come first.
        _foundAnimal = FindAnimalToPlayWith(animalAi.AnimalInfo);

        if (_foundAnimal == null)
            return false;

        if (animalAi.AnimalInfo.LocationChecker.Location == null)
            return false;

        // Both animals must be in the same location type, not merely both located.
        if (animalAi.AnimalInfo.LocationChecker.Location.ThisLocation !=
            _foundAnimal.LocationChecker.Location.ThisLocation)
            return false;

        if (_foundAnimal.GetComponentInChildren<LieDown>() == null)
            return false;

        return true;
    }

    public override void OnStartAction(AnimalAI animalAi)
    {
    }

    public override bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_foundAnimal == null)
            return true;

        if (animalBehaviour.GoToTarget(5f,
                true, _foundAnimal.transform,
                true, true,
                4f))
        {
            // Both lists are cleared before LieDown is added, so anything either animal had queued
            // is dropped.
            animalAi.ClearActions();
            animalAi.AddAction(_lieDownAction);
            _foundAnimal.AnimalAI.ClearActions();
            // The partner lies down through its own LieDown component, looked up among its
            // children.
            _foundAnimal.AnimalAI.AddAction(_foundAnimal.GetComponentInChildren<LieDown>());
            return true;
        }

        return false;
    }

    public override bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        _foundAnimal = null;
        return true;
    }

    public override void FinishWithAction()
    {
        _foundAnimal = null;
    }
}

/*
 * A food item given to an animal. When the feeding animation ends, the item is dropped from the
 * player's hand, hidden, and destroyed four seconds later. If an animal is set, the item also
 * feeds it, checks its whim, and reports SnackGiven.
 */
using System;
using UnityEngine;

public class SnackInfo : GivableToAnimal
{
    [SerializeField] private int _feedValue = 20;
    [SerializeField] private AnimalCraving _animalCraving = AnimalCraving.Snack;

    protected override void InitializeAtAwake()
    {
        // Carrot counts as Food and every other item as Snack, overriding the serialized value.
        _animalCraving = GetItemID() == ItemID.Food_Carrot
            ? AnimalCraving.Food
            : AnimalCraving.Snack;
        _action = _animalActionObj.GetComponent<IUsableByAnimal>();
        base.InitializeAtAwake();
    }

    public override void OnEndAnimation()
    {
        _player.TryToDropObject(null, true, true, true);
        gameObject.SetActive(false);
        Destroy(gameObject, 4f);
        // Without an animal only the cleanup above happens, and base OnEndAnimation is skipped.
        if (_animal == null)
            return;
        _animal.InternalState.ModifyStatus(_feedValue, 0f, AnimalNeedType.Hunger);
        _animal.InternalState.CheckWhim(_animalCraving);
        _signalBus.Fire(new PassActionEvent {Action = PlayerAction.SnackGiven});
        base.OnEndAnimation();
    }

    /// <summary>
    /// Inspector context-menu entry that runs the waited-too-long path with a null argument.
    /// </summary>
    [ContextMenu("Break action")]
    private void Break()
    {
        WaitedTooLong(null);
    }
}

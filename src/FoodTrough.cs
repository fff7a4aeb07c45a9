/*
 * Runs a horse food trough that hands out eating slots to animals. OnStartAction reserves the
 * first free slot and queues it on the animal's AI as the action to perform, while the trough's
 * own DoActions ends at once. The food amount is the shared state. Every change to it through
 * DecreaseFoodAmount, Fill or LoadInfo re-runs HandleToggle, which hides all slots at zero food
 * and shows them otherwise.
 */
using System.Linq;
using UnityEngine;

public class FoodTrough : FoodBowl, ISaveLoad
{
    [SerializeField] private System.Collections.Generic.List<EatingTroughSlot> _eatingTroughSlots = new System.Collections.Generic.List<EatingTroughSlot>();

    /// <summary>
    /// True while at least one slot reports being used; an empty slot list gives false.
    /// </summary>
    public override bool CurrentlyUsed => _eatingTroughSlots.Where(x => x.CurrentlyUsed).Count() != 0;    
    public int FoodAmount => _foodAmount;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        FoodType = FoodType.HorseFood;
    }

    public void DecreaseFoodAmount(int decreaseAmount)
    {
        // The result is clamped to 0.._maxFoodAmount, so 3 food minus 5 leaves 0 and hides the
        // slots instead of going negative.
        _foodAmount = Mathf.Clamp(_foodAmount - decreaseAmount, 0, _maxFoodAmount);
        HandleToggle();
    }

    public EatingTroughSlot AssignSlot()
    {
        // An empty trough hands out no slot, even though CanDoAction does not look at food.
        // OnStartAction then queues nothing.
        if (_foodAmount == 0) return null;
        
        foreach (var slot in _eatingTroughSlots)
            if (!slot.UnableToUse && !slot.IsAssigned)
            {
                slot.IsAssigned = true;
                return slot;
            }

        return null;
    }

    public override bool CanDoAction(AnimalAI animalAi)
    {
        if (!base.CanDoAction(animalAi))
            return false;

        if (this.gameObject.GetComponent<Furniture>().IsBeingDragged)
            return false;

        // All is also true on an empty list, so a trough with no slots refuses every animal.
        if (_eatingTroughSlots.All(x => x.IsAssigned))
            return false;

        return true;
    }

    public override void OnStartAction(AnimalAI animalAi)
    {
        base.OnStartAction(animalAi);
        // Reserving the slot here keeps a second animal from taking it before the first one
        // reaches it.
        var assignedSlot = AssignSlot();
        
        if (assignedSlot == null) return;
        
        animalAi.AddAction(assignedSlot);
    }

    public override bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        return true;
    }

    public SaveLoadInfo PassSaveInfo()
    {
        return new SaveLoadInfo
        {
            Int_1 = _foodAmount
        };
    }
    
    public override void Fill(int value)
    {
        base.Fill(value);
        HandleToggle();
    }

    public override void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _foodAmount = saveLoadInfo.Int_1;
        HandleToggle();
    }

    private void ToggleSlotsHide(bool toggle)
    {
        foreach (var slot in _eatingTroughSlots)
            slot.ToggleHide(toggle);
    }
    private void HandleToggle()
    {
        if (_foodAmount <= 0)
            ToggleSlotsHide(true);
        else
            ToggleSlotsHide(false);
    }
}

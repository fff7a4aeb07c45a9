/*
 * Tracks one item stuck in an animal through the states None, Pounded and TakenOut. PoundItem
 * moves it from None to Pounded and stores the owning WoundsSystem. TakeOut later notifies that
 * system, but only when the item is leaving the Pounded state.
 */
using UnityEngine;

public class StuckItem
{
    public HealingPoundedState CurrState;
    public UnityEngine.GameObject Item;
    public float TakenOutValue;
    public UnityEngine.GameObject VisualisedItem;
    public int ObjectID;
    public int TransformID;

    private WoundsSystem _system;

    public float DetectionRadius = 0.02f;
    public bool IsTick = true;

    public StuckItem(UnityEngine.GameObject item, WoundsSystem system)
    {
        Item = item;
    }

    public void PoundItem(UnityEngine.GameObject item, WoundsSystem system)
    {
        _system = system;
        Item = item;

        // Repeated calls still replace the item and system, but the state changes only on the
        // first call from None.
        if (CurrState != HealingPoundedState.None)
            return;

        CurrState = HealingPoundedState.Pounded;

        // The item must have at least one child; the first child becomes VisualisedItem.
        VisualisedItem = Item.transform.GetChild(0).gameObject;
    }

    public void SetIDs(int objID, int transformID)
    {
        ObjectID = objID;
        TransformID = transformID;
    }

    public void TakeOut()
    {
        if (CurrState != HealingPoundedState.Pounded)
            return;

        // The state is set before notifying the system, so a second TakeOut returns early.
        CurrState = HealingPoundedState.TakenOut;
        _system.StuckItemTakenOut(this);
    }
}

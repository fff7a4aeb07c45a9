/*
 * Payloads for equipment: loading an Interactable with its ItemID at an Index, equipping to a
 * slot, disposing the held object, locking scrolling, and UI slot pointer, click and drag events
 * that each name one EQSlot.
 */
using UnityEngine;

public class LoadToEquipmentItemEvent
{
    public Interactable Interactable;
    public ItemID ID;
    public int Index;
}

public class EquipToProperSlotEvent
{
    public Interactable Interactable;
    public bool ChangeToEquipedItem;
    /// <summary>
    /// AdditionalCheck starts true, while ChangeToEquipedItem starts false.
    /// </summary>
    public bool AdditionalCheck = true;
}

public class DisposeHeldObjectFromEquipment { }

public class EQSlotEnterButtonEvent //in UI
{
    public EQSlot slot;
}

public class EQSlotExitButtonEvent //in UI
{
    public EQSlot slot;
}

public class EQSlotClickedButtonEvent //in UI
{
    public EQSlot slot;
}

public class LockEqScrolling { public bool LockScrolling; }

public class EQSlotStartDraggedButtonEvent
{
    public EQSlot slot;
}

public class EQSlotEndDraggedButtonEvent
{
    public EQSlot slot;
}

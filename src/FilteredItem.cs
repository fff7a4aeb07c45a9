/*
 * Pairs an item ID with a lock state, which defaults to LockState.None.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using I2.Loc;

[Serializable]
public class FilteredItem
{
    public ItemID ID;

    public LockState LockState;

    public FilteredItem(ItemID id, LockState state = LockState.None)
    {
        ID = id;
        LockState = state;
    }
}

/*
 * A serialized rule that adds a fixed amount to one Steam stat when a matching player action
 * happens. The action must match. If _requiresItem is set, an item ID, an item type and a caller
 * can each narrow the match further.
 */
using Steamworks;
using System;
using UnityEngine;

[Serializable]
public class SteamStat
{
    [SerializeField]
    private string _statName = "ACH_";

    [SerializeField]
    private int _change = 1;

    [SerializeField]
    private PlayerAction _playerAction;

    [SerializeField]
    private bool _requiresItem;

    [SerializeField]
    private ItemID _requieredItem;

    [SerializeField]
    private ItemType _requiredType;

    [SerializeField]
    private bool _needCaller;

    public void OnActionPerformed(PassActionEvent actionEvent, SteamCommunicator steamCommunicator)
    {
        if (actionEvent.Action != _playerAction)
        {
            return;
        }

        if (_requiresItem)
        {
            // A zero item ID or item type means any value is accepted. Only a nonzero setting must
            // equal the one in the event.
            if ((int)_requieredItem != 0)
            {
                if (_requieredItem != actionEvent.Id)
                {
                    return;
                }
            }

            if ((int)_requiredType != 0)
            {
                if (_requiredType != actionEvent.ItemType)
                {
                    return;
                }
            }
            // These filters apply only inside the _requiresItem branch. A rule without it ignores
            // the item and the caller entirely.
            if (_needCaller)
            {
                if (actionEvent.Caller == null)
                {
                    return;
                }
            }
        }

        steamCommunicator.AddToStat(_statName, _change);
    }
}

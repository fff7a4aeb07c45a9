[System.Serializable]
public class AchievmentAction
{
    [UnityEngine.SerializeField]
    private PlayerAction _playerAction;

    [UnityEngine.SerializeField]
    private bool _requiresItem;

    [UnityEngine.SerializeField]
    private ItemID _requieredItem;

    [UnityEngine.SerializeField]
    private ItemType _requiredType;

    [UnityEngine.SerializeField]
    private string _achievmentName = "ACH_";

    /// <summary>
    /// Unlocks when the action matches and, if an item is required, the ID and type match;
    /// ItemID.UNASSIGNED or ItemType.None means that part is not checked.
    /// </summary>
    public void ActionPerformed(PassActionEvent actionEvent, SteamCommunicator steamCommunicator)
    {
        if(actionEvent.Action != _playerAction)
        {
            return;
        }

        if(_requiresItem)
        {
            if(_requieredItem != ItemID.UNASSIGNED)
            {
                if(_requieredItem != actionEvent.Id)
                {
                    return;
                }
            }

            if(_requiredType != ItemType.None)
            {
                if(_requiredType != actionEvent.ItemType)
                {
                    return;
                }
            }
        }

        steamCommunicator.SetAchievement(_achievmentName);
    }
}

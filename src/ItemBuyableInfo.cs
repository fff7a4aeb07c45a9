/*
 * Holds an item's price and a description edited as multi-line Inspector text.
 */
using UnityEngine;

public class ItemBuyableInfo : MonoBehaviour
{
#region VARIABLES

    public float Cost;
    [TextArea(15, 20)] public string Description;

#endregion
}

using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the shop cart: the item's icon and name, how many and what they cost together.
/// </summary>
public class CartPanel : MonoBehaviour
{
    [SerializeField] private Localize _name;
    [SerializeField] private Image _icon;
    [SerializeField] private TextMeshProUGUI _amount;
    [SerializeField] private TextMeshProUGUI _cost;

    public ItemID Id { get; private set; }

    /// <summary>
    /// cost is the price of one item; the row shows the total for the amount.
    /// </summary>
    public void SetItem(ItemID id, int cost, int amount, Sprite icon)
    {
        Id = id;

        if (_name != null)
            _name.SetTerm(TranslationKeys.GetItemNameKeyFromID(id));

        if (_icon != null)
            _icon.sprite = icon;

        if (_amount != null)
            _amount.text = "x" + amount;

        if (_cost != null)
            _cost.text = $"❤{cost * amount}";
    }
}

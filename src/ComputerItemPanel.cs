/*
 * Shop tile that shows an item's icon and localized name and switches between available,
 * reputation-locked and sold-out states. Initialize always ends in the available state, so
 * SetAsUnavailable or SetAsSold must be applied after it.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ComputerItemPanel : MonoBehaviour
{
    public ItemID Id;
    public Image Icon;
    public TextMeshProUGUI Amount;
    public Item Item;
    public ItemType Type;
    public Localize Name;
    public GameObject SoldOut;
    public GameObject ReputationBlockade;
    public GameObject[] ReputationStars;
    public Button Button;
    public ShowDLCObjects ShowDLCObjects;

    public void Initialize(ItemType type, Item item)
    {
        Id = item.Id;
        Name.SetTerm(TranslationKeys.GetItemNameKeyFromID(item.Id));
        Type = type;
        Item = item;
        // Unity's bool conversion turns a missing or destroyed icon into a null sprite.
        Icon.sprite = (bool)item.Icon ? item.Icon : null;
        SoldOut.SetActive(false);
        SetAsAvailable();
    }

    public void SetAsAvailable()
    {
        ReputationBlockade.SetActive(false);
        Button.interactable = true;
    }

    public void SetAsUnavailable(int level)
    {
        for (int i = 0; i < ReputationStars.Length; i++)
        {
            // Star i shows when level exceeds i, so level 2 lights stars 0 and 1.
            ReputationStars[i].SetActive(level > i);
        }

        ReputationBlockade.SetActive(true);
        Button.interactable = false;
    }

    /// <summary>
    /// The reputation blockade is left as it was.
    /// </summary>
    public void SetAsSold()
    {
        Button.interactable = false;
        SoldOut.SetActive(true);
    }
}

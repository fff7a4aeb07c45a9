/*
 * Shows one shop product's icon, localized title and description and price, lets the player choose
 * a quantity from 1 to 9, and adds that quantity to the injected cart database. SetData fills the
 * screen and rewires the back button; CloseScreen hides it, reactivates the screen that opened it
 * and clears the fields. The amount is held within 1–9 both when typed and when stepped, and
 * BuyProduct does nothing until SetData has set a type other than None.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComputerProductInfoScreen : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private TextMeshProUGUI _description;
    [SerializeField] private TextMeshProUGUI _cost;
    [SerializeField] private TMP_InputField _amountInputField;
    [SerializeField] private Button _goBackButton;

    [SerializeField] private GameObject _prevScreen;
    [Inject] 
    private readonly CartStuffDatabase _boughtStuffDatabase;

    private Localize _localizeDescription;
    private Localize _localizeTitle;
    private LocalizationParamsManager _descriptionParams;
    
    private int _amount = 1;
    private ItemType _type;
    private int _amountCost;

    private ItemID id;

    public void CheckIfInputIsRight()
    {
        // TryParse writes 0 when parsing fails, so failed input, values of 0 or below and values
        // above 9 all reset to 1; e.g. "12" becomes 1, not 9.
        bool inputConverted = Int32.TryParse(_amountInputField.text, out _amount);
        if (_amount <= 0 && inputConverted || _amount > 9 || !inputConverted)
        {
            _amount = 1;
            _amountInputField.text = "1";
        }
    }

    public void ModifyAmount(int value)
    {
        _amount += value;
        // Clamps after adding, e.g. 9 plus 1 gives 10, which is held at 9, and 1 minus 1 gives 0,
        // which is raised to 1.
        _amount = _amount < 1 ? 1 : _amount;
        _amount = _amount > 9 ? 9 : _amount;
        _amountInputField.text = _amount.ToString();
    }

    public void SetDescriptionParams(params TranslationParameter[] descriptionParams)
    {
        _descriptionParams.ClearParameters();
        foreach (TranslationParameter param in descriptionParams)
        {
            _descriptionParams.SetParameterValue(param.Key, param.Value, true);
        }
    }

    public void SetData(ItemType type, ItemID id, Sprite icon, string title, string description, int cost, GameObject prevScreen)
    {
        // The Localize components are added on the first SetData call and reused afterwards, so
        // the text objects never gain a second one.
        if (!_localizeDescription)
        {
            _localizeDescription = _description.gameObject.AddComponent<Localize>();
        }

        if(!_localizeTitle)
        {
            _localizeTitle = _title.gameObject.AddComponent<Localize>();
        }
        _type = type;
        this.id = id;
        _amountCost = cost;
        _icon.sprite = icon;
        _localizeTitle.SetTerm(title);
        _localizeDescription.SetTerm(description);
        _cost.text = $"❤{cost}";
        _prevScreen = prevScreen;
        
        // Clearing first keeps repeated SetData calls from stacking several CloseScreen listeners
        // on the button.
        _goBackButton.onClick.RemoveAllListeners();
        _goBackButton.onClick.AddListener(CloseScreen);
    }

    public void CloseScreen()
    {
        gameObject.SetActive(false);
        if (_prevScreen)
        {
            _prevScreen.SetActive(true);
        }
        ResetData();
    }

    public void ResetData()
    {
        _prevScreen = null;
        _icon.sprite = null;
        _title.text = "";
        _description.text = "";
        _cost.text = "";
        _type = ItemType.None;
        id = ItemID.UNASSIGNED;
    }

    public void BuyProduct()
    {
        if (_type == ItemType.None)
            return;
        // Passes the unit price and the chosen amount as separate values.
        _boughtStuffDatabase.AddProduct(_type, id, _amountCost, _amount, false);
        // After each purchase the quantity goes back to 1 for the next one.
        _amountInputField.text = "1";
        _amount = 1;
    }
}

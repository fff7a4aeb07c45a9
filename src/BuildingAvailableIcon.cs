/*
 * Shows one building function as a card with an icon, localized name and description, and a count.
 * Initialize builds a sprite from the texture, forms the localization terms by appending the
 * function's enum name to fixed prefixes and starts the count at 1. ChangeAmount and SetAmount
 * then update the count and its text, and CompareFunctionType lets callers find the card for a
 * function.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingAvailableIcon : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private Localize _nameTMPro;
    [SerializeField] private Localize _descriptionTMPro;
    [SerializeField] private TextMeshProUGUI _amountTMPro;

    private string _itemsNamesPrefix = ("Computer/Building icons names/");
    private string _itemsDescriptionPrefix = ("Computer/Building icons description/");
    private int _amount;
    private ModuleFunctionType _function;

    public void Initialize(Texture2D icon, ModuleFunctionType function)
    {
        _amount = 1;
        // The sprite covers the whole texture with its pivot at the bottom-left corner.
        _icon.overrideSprite = Sprite.Create(icon, new Rect(0.0f, 0.0f, icon.width, icon.height), Vector2.zero);
        
        _nameTMPro.SetTerm(_itemsNamesPrefix + function.ToString());
        _descriptionTMPro.SetTerm(_itemsDescriptionPrefix + function.ToString());
 
        _function = function;
        _amountTMPro.text = _amount.ToString();
    }

    public void ChangeAmount(int value, Action OnZeroAmount = null)
    {
        _amount += value;
        _amountTMPro.text = _amount.ToString();
        
        // The callback fires at zero or below; e.g. amount 1 changed by -1 reaches 0 and fires it,
        // and it fires again on each later call while the amount stays non-positive.
        if (OnZeroAmount != null && _amount <= 0)
        {
            OnZeroAmount();
        }
    }

    public void SetAmount(int value, Action OnZeroAmount = null)
    {
        _amount = value;
        _amountTMPro.text = _amount.ToString();
        
        if (OnZeroAmount != null && _amount <= 0)
        {
            OnZeroAmount();
        }
    }

    public bool CompareFunctionType(ModuleFunctionType function)
    {
        return function == _function;
    }
}

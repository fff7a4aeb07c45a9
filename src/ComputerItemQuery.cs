/*
 * Clickable filter entry that holds an animal type filter and a shop category and notifies
 * listeners when it is clicked.
 */
using System;
using I2.Loc;
using UnityEngine;

public class ComputerItemQuery : MonoBehaviour
{
    [SerializeField] AnimalTypeFilter _animalTypeFilterToSet;
    [SerializeField] ShopCategory _itemTypeFilterToSet;
    [SerializeField] GameObject _icon;
    [SerializeField] Localize _label;
    bool _selected;

    public AnimalTypeFilter AnimalTypeFilterToSet => _animalTypeFilterToSet;
    public ShopCategory ItemTypeFilterToSet => _itemTypeFilterToSet;
    public bool Selected => _selected;
    public Localize Label => _label;

    public event Action<ComputerItemQuery> OnQueryChanged;

    public void ToggleSelected(bool toggle)
    {
        _selected = toggle;
        _icon.gameObject.SetActive(toggle);
    }

    public void HandleClick()
    {
        // A click flips the flag and notifies listeners but leaves the icon as it is; only
        // ToggleSelected shows or hides the icon.
        if (_selected)
        {
            _selected = false;
        }
        else
        {
            _selected = true;
        }

        OnQueryChanged?.Invoke(this);
    }
}

/*
 * Gives a set of buttons radio-style selection colors. Each listed button's click goes to
 * ButtonSelected, which paints the previously selected button with the not-selected ColorBlock and
 * the clicked one with the selected block. With toggling on, clicking the current selection clears
 * it instead. Only _currentlySelected is tracked, and OnDisable can clear it and then re-select a
 * default.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonListSelectionColor : MonoBehaviour
{
    [SerializeField] private List<Button> _buttons = new List<Button>();
    [SerializeField] private bool _unselectOnDisable = true;
    [SerializeField] private bool _selectDefaultOnDisable;
    [SerializeField] private Button _buttonSelectedByDefault;
    [SerializeField] private bool _selectionIsToggling;

    [Header("Selected Color Block")]
    [SerializeField] private ColorBlock _selectedColorBlock;

    [Header("Not Selected Color Block")]
    [SerializeField] private ColorBlock _notSelectedColorBlock;
    
    private Button _currentlySelected;
    
    private void Start()
    {
        SubscribeToButtons();
        SelectDefault();
    }

    private void OnDisable()
    {
        if (_unselectOnDisable)
        {
            UnselectCurrent();
        }

        // Runs after the unselect step, so with both flags set the default button ends up selected
        // when this is disabled.
        if (_selectDefaultOnDisable)
        {
            SelectDefault();
        }
    }

    private void ButtonSelected(Button button)
    {
        // Toggle case: clicking the selected button again leaves nothing selected; without
        // toggling, a repeated click just re-applies the selected colors.
        if (_selectionIsToggling
            && _currentlySelected != null
            && _currentlySelected == button)
        {
            UnselectCurrent();
            return;
        }
        
        UnselectCurrent();
        
        button.colors = _selectedColorBlock;
        _currentlySelected = button;
    }

    private void SelectDefault()
    {
        if (_buttonSelectedByDefault == null)
        {
            return;
        }
        
        ButtonSelected(_buttonSelectedByDefault);
    }

    private void UnselectCurrent()
    {
        if (_currentlySelected == null)
        {
            return;
        }
        
        _currentlySelected.colors = _notSelectedColorBlock;
        _currentlySelected = null;
    }

    private void SubscribeToButtons()
    {
        foreach (var button in _buttons)
        {
            if (button == null)
            {
                continue;
            }
            
            // C# foreach gives each iteration its own variable, so each listener passes its own
            // button.
            button.onClick.AddListener(()=>ButtonSelected(button));
        }
    }
}

/*
 * Tracks which of two exclusive sort modes is selected, alphabetical or by time, and in which
 * direction. It keeps the button labels and colors in step with that choice. After each change it
 * raises an event so listeners can re-sort. Each toggle selects its own mode and clears the other.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SortingPanel : MonoBehaviour
{
    [field: SerializeField] public bool UsesAlphabeticalOrder { get; private set; } = true;
    [field: SerializeField] public AlphabeticalSortingOrder AlphabeticalOrder { get; private set; }
    [field: SerializeField] public bool UsesTimeOrder { get; private set; }
    [field: SerializeField] public TimeSortingOrder TimeOrder { get; private set; }
    
    [SerializeField] private TextMeshProUGUI _alphabeticalOrderText;
    [SerializeField] private Localize _timeOrderText;
    [SerializeField] private Button _alphabeticalOrderButton;
    [SerializeField] private Button _timeOrderButton;
    [SerializeField,TermsPopup] string _oldestTextTerm;
    [SerializeField,TermsPopup] string _newestTextTerm;
    [HideInInspector] public UnityEvent OnAlphabeticalOrderChange = new UnityEvent();
    [HideInInspector] public UnityEvent OnTimeOrderChange = new UnityEvent();
    
    [Header("Selected Sort Button Colors")]
    [SerializeField] private ColorBlock _selectedColorBlock;
    
    [Header("Not Selected Sort Button Colors")]
    [SerializeField] private ColorBlock _notSelectedColorBlock;

    private void Start()
    {
        ManageButtonColors();
    }

    public void ToggleAlphabeticalOrder()
    {
        // The direction only flips when alphabetical sorting was already selected. Pressing it
        // while time order is active just reselects it with its previous direction and label.
        if (UsesAlphabeticalOrder && AlphabeticalOrder == AlphabeticalSortingOrder.Alphabetical)
        {
            AlphabeticalOrder = AlphabeticalSortingOrder.ReverseAlphabetical;
            _alphabeticalOrderText.text = "z-a";
        }
        else if (UsesAlphabeticalOrder && AlphabeticalOrder == AlphabeticalSortingOrder.ReverseAlphabetical)
        {
            AlphabeticalOrder= AlphabeticalSortingOrder.Alphabetical;
            _alphabeticalOrderText.text = "a-z";
        }
        UsesTimeOrder = false;
        UsesAlphabeticalOrder = true;
        ManageButtonColors();
        // Listeners run after the state and colors are updated, so they read the new order.
        OnAlphabeticalOrderChange?.Invoke();
    }

    public void ToggleTimeOrder()
    {
        // Same pattern as the alphabetical toggle: the first press from alphabetical mode keeps
        // TimeOrder unchanged, and later presses alternate between NewestFirst and OldestFirst.
        if (UsesTimeOrder && TimeOrder == TimeSortingOrder.NewestFirst)
        {
            TimeOrder = TimeSortingOrder.OldestFirst;
            _timeOrderText.Term = _newestTextTerm;
        }
        else if (UsesTimeOrder && TimeOrder == TimeSortingOrder.OldestFirst)
        {
            TimeOrder = TimeSortingOrder.NewestFirst;
            _timeOrderText.Term = _oldestTextTerm;
        }
        UsesTimeOrder = true;
        UsesAlphabeticalOrder = false;
        ManageButtonColors();
        OnTimeOrderChange?.Invoke();
    }

    public void ManageButtonColors()
    {
        // Both buttons are reset to the unselected colors, then each button whose flag is set gets
        // the selected block. After either toggle exactly one button is highlighted.
        _alphabeticalOrderButton.colors = _notSelectedColorBlock;
        _timeOrderButton.colors = _notSelectedColorBlock;
        if (UsesAlphabeticalOrder)
        {
            _alphabeticalOrderButton.colors = _selectedColorBlock;
        }
        if (UsesTimeOrder)
        {
            _timeOrderButton.colors = _selectedColorBlock;
        }
    }
}

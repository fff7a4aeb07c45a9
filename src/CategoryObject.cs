/*
 * One build-mode category panel with an Animator, an optional button and a content transform
 * holding buy buttons. Show gathers the BuildModeBuyButton children once, initializes and re-sorts
 * them into sibling order, then cross-fades to the Show state; Hide cross-fades to Hide only while
 * Show is the current state. CompareCategory matches by reference.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CategoryObject : MonoBehaviour
{
    [field: SerializeField] public Transform Content { get; set; }
    [SerializeField] private Animator _animator;
    [SerializeField] private Button _button;

    private string _show = "Show";
    private string _hide = "Hide";

    private System.Collections.Generic.List<BuildModeBuyButton> _buyButtons = new();

    public bool CompareCategory(CategoryObject category)
    {
        return this == category;
    }

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (_buyButtons != null && _buyButtons.Count == 0)
        {
            // Includes inactive children; the list is filled only while it is empty.
            _buyButtons = GetComponentsInChildren<BuildModeBuyButton>(true).ToList();
        }
    }

    public void Show()
    {
        Initialize();
        SortBuildModeBuyButtons();

        if (!_animator.isActiveAndEnabled)
        {
            return;
        }

        _animator.CrossFade(_show, 0.2f);
    }

    public void Hide()
    {
        if (!_animator.isActiveAndEnabled)
        {
            return;
        }

        if (!_animator.GetCurrentAnimatorStateInfo(0).IsName(_show))
        {
            return;
        }

        _animator.CrossFade(_hide, 0.2f);
    }

    public void SetInteractivenes(bool interactive)
    {
        if (_button)
        {
            _button.interactable = interactive;
        }
    }

    public void SortBuildModeBuyButtons()
    {
        _buyButtons.ForEach(button => { button.Initialize(); });
        
        // Descending on the negated check puts buttons not in a compatible shelter first in the
        // list, then those with too low reputation, then Function ascending, BuildingType and
        // BuildingLevel descending.
        _buyButtons = _buyButtons.OrderByDescending(button => !(button.IsInCompatibleShelter()))
            .ThenByDescending(button => button.TooLowReputation())
            .ThenBy(button => button.Function())
            .ThenByDescending(button => button.BuildingType())
            .ThenByDescending(button => button.BuildingLevel()).ToList();

        // Moving each button to first sibling in list order reverses the list, so the last sorted
        // button ends up at the top of the hierarchy and compatible buttons come before
        // incompatible ones.
        _buyButtons.ForEach(button => 
        { 
            button.GetComponent<RectTransform>()?.SetAsFirstSibling();
        });
    }
}

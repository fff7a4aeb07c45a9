/*
 * Runs a dropdown of filter options for either animal types or shop item categories, chosen by
 * inspector flags, with the option items found under the matching template. An option's change
 * event makes it the only selected option, copies its label to the dropdown and raises the
 * matching filter event. Deselecting an option falls back to the none option and the None filter.
 * Options are subscribed only while the dropdown is enabled, and the template list is hidden on
 * disable or reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class QueryDropdown : MonoBehaviour
{
    [SerializeField] private I2.Loc.Localize _label;
    [SerializeField] private bool _animalTypeFilterQuery = false;
    [SerializeField] private RectTransform _animalTypeTemplate;
    [SerializeField] private ComputerItemQuery _animalNoneItem;
    [SerializeField] private bool _itemTypeFilterQuery = false;
    [SerializeField] private RectTransform _itemTypeTemplate;
    [SerializeField] private ComputerItemQuery _itemNoneItem;

    [HideInInspector] public UnityEvent<AnimalTypeFilter> OnAnimalTypeFilterSet = new UnityEvent<AnimalTypeFilter>();
    [HideInInspector] public UnityEvent<ShopCategory> OnItemTypeFilterSet = new UnityEvent<ShopCategory>();

    /// <summary>
    /// Filled once in Awake from the template's active children, so options added or activated
    /// later are not included.
    /// </summary>
    private List<ComputerItemQuery> _queryItems = new List<ComputerItemQuery>();
    private ComputerItemQuery _noneItem;
    private RectTransform _usedTemplate;
    /// <summary>
    /// Stays false until the first OnEnable, and ManageItems does nothing until then.
    /// </summary>
    private bool _loaded = false;


    private void Awake()
    {
        // Must run before ClearLabel, which reads the none option chosen here; with no matching
        // template that option stays unset.
        LoadChosenFilter();
        ClearLabel();
    }

    private void OnEnable()
    {
        SubscribeToEvents(subscribe: true);
        // Set before ManageItems so that enabling resets the selection to the none option.
        _loaded = true;
        ManageItems(_noneItem, none: true);
    }

    private void OnDisable()
    {
        SubscribeToEvents(subscribe: false);
        ChangeTemplateActivity(false);
        
    }

    public void ResetQuery()
    {
        ManageItems(_noneItem, none: true);
        ChangeTemplateActivity(false);
    }

    public void OnDropDownClicked()
    {
        // Needs a template: the list opens when hidden and closes when shown.
        if (!_usedTemplate.gameObject.activeInHierarchy)
        {
            ChangeTemplateActivity(true);
        }
        else
        {
            ChangeTemplateActivity(false);
        }
    }

    public void SetAnimalTypeFilter(ComputerItemQuery query)
    {
        // The option's own Selected flag decides: if it reports selected it becomes the single
        // selection, otherwise the dropdown returns to the none option.
        if (query.Selected)
        {
            ManageItems(query, none: false);
            OnAnimalTypeFilterSet?.Invoke(query.AnimalTypeFilterToSet);
        }
        else
        {
            ManageItems(query, none: true);
            OnAnimalTypeFilterSet?.Invoke(AnimalTypeFilter.None);
        }
    }

    public void SetItemTypeFilter(ComputerItemQuery query)
    {
        if (query.Selected)
        {
            ManageItems(query, none: false);
            OnItemTypeFilterSet?.Invoke(query.ItemTypeFilterToSet);
        }
        else
        {
            ManageItems(query, none: true);
            OnItemTypeFilterSet?.Invoke(ShopCategory.None);
        }
    }

    /// <summary>
    /// With none true, every option is deselected and the none option is selected with its label;
    /// otherwise only the given option is selected, and its label term is copied to the dropdown
    /// label.
    /// </summary>
    private void ManageItems(ComputerItemQuery seletedItem, bool none)
    {
        if (!_loaded)
            return;

        foreach (ComputerItemQuery query in _queryItems)
        {
            if (none)
            {
                query.ToggleSelected(toggle: false);
            }
            else if (query == seletedItem)
            {
                query.ToggleSelected(toggle: true);
                _label.Term = query.Label.Term;
            }
            else
            {
                query.ToggleSelected(toggle: false);
            }
        }

        if (none)
        {
            // Without a none option, all options are deselected but the label is left as it was.
            if (_noneItem == null)
            {
                Debug.Log("Assign none option to this dropdown!", this);
                return;
            }
            _noneItem.ToggleSelected(toggle: true);
            ClearLabel();
        }
    }



    private void LoadChosenFilter()
    {
        // The animal type filter wins when both flags are set and both templates are assigned.
        if (_animalTypeFilterQuery && _animalTypeTemplate != null)
        {
            _usedTemplate = _animalTypeTemplate;
            _queryItems = _animalTypeTemplate.GetComponentsInChildren<ComputerItemQuery>().ToList();
            _noneItem = _animalNoneItem;
            return;
        }
        if (_itemTypeFilterQuery && _itemTypeTemplate != null)
        {
            _usedTemplate = _itemTypeTemplate;
            _queryItems = _itemTypeTemplate.GetComponentsInChildren<ComputerItemQuery>().ToList();
            _noneItem = _itemNoneItem;
            return;
        }
    }

    private void SubscribeToEvents(bool subscribe)
    {
        // The two blocks are independent, so with both flags set each option gets both handlers
        // and raises both filter events.
        if (_animalTypeFilterQuery)
        {
            foreach (ComputerItemQuery query in _queryItems)
            {
                if (subscribe)
                {
                    query.OnQueryChanged += (SetAnimalTypeFilter);
                }
                else
                {
                    query.OnQueryChanged -= (SetAnimalTypeFilter);
                }

            }
        }

        if (_itemTypeFilterQuery)
        {
            foreach (ComputerItemQuery query in _queryItems)
            {

                if (subscribe)
                {
                    query.OnQueryChanged += (SetItemTypeFilter);
                }
                else
                {
                    query.OnQueryChanged -= (SetItemTypeFilter);
                }
            }
        }
    }

    private void ClearLabel()
    {
        _label.Term = _noneItem.Label.Term;
    }

    private void ChangeTemplateActivity(bool active)
    {
        if (_usedTemplate == null)
            return;

        _usedTemplate.gameObject.SetActive(active);
    }
}

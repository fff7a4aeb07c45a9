/*
 * Rebuilds the computer's cart view and order summary from the cart database when an
 * UpdateCartEvent arrives, when the localization language changes, or when the cart view is
 * opened. Each rebuild destroys the previous panels. It then creates one cart panel and one
 * summary panel for each item entry across every category list, and puts the entry count in the
 * cart button label. Order opens the summary with current funds if the cart is not empty.
 * PlaceOrder charges the total, fires a Buy action per entry, calls the courier, then fires
 * UpdateCartEvent so the view rebuilds from what the database now holds.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;

public class ComputerCartManager : MonoBehaviour
{
    [SerializeField] Transform _summaryObj;
    [SerializeField] Transform _cartParent;
    [SerializeField] Transform _summaryParent;
    [SerializeField] CartPanel _cartItemPanelPrefab;
    [SerializeField] SummaryPanel _summaryItemPanelPrefab;
    [SerializeField] TextMeshProUGUI _totalCost;
    [SerializeField] TextMeshProUGUI _summaryTotalCost;
    [SerializeField] TextMeshProUGUI _summaryMoney;
    [SerializeField] TextMeshProUGUI _cartButtonText;
    [SerializeField] TextMeshProUGUI _emptyCartInformation;
    [SerializeField] GameObject _cartViewObj;
    [SerializeField] Animator _cartTextAnimator;
    [SerializeField] Animator _cartArrowAnimator;

    [Inject] readonly CartStuffDatabase _boughtStuffDatabase;
    [Inject] readonly FundsManager _funds;
    [Inject] readonly CourierManager _courier;
    [Inject] readonly SignalBus _signalBus;
    [Inject] readonly ItemsFiles _itemsDatabase;

    /// <summary>
    /// Live cart panels from the last rebuild; CheckIfItemIsInCart searches this list, so it
    /// reflects the cart only as of that rebuild.
    /// </summary>
    List<CartPanel> _panels = new List<CartPanel>();
    /// <summary>
    /// Summary panels are kept only as GameObjects because they are only ever destroyed, never
    /// queried.
    /// </summary>
    List<GameObject> _summaryPanels = new List<GameObject>();

    string _cartTextTrigger = "Bob";
    string _cartArrowEnterTrigger = "Enter";
    string _cartArrowExitTrigger = "Exit";

    /// <summary>
    /// The localization hook re-runs UpdateCart so item names and the cart word are retranslated;
    /// both handlers are removed in OnDisable to keep them paired.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<UpdateCartEvent>(UpdateCart);
        I2.Loc.LocalizationManager.OnLocalizeEvent += UpdateCart;
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<UpdateCartEvent>(UpdateCart);
        I2.Loc.LocalizationManager.OnLocalizeEvent -= UpdateCart;
    }

    private void UpdateCart()
    {
        // Destroy is deferred to the end of the frame, so the lists are cleared below to stop the
        // next rebuild from destroying the same panels again.
        for (int i = 0; i < _panels.Count; i++)
        {
            Destroy(_panels[i].gameObject);
        }

        for (int i = 0; i < _summaryPanels.Count; i++)
        {
            Destroy(_summaryPanels[i]);
        }

        // The view is reset to a zero state first so the early return for an empty cart leaves
        // nothing stale on screen.
        _emptyCartInformation.gameObject.SetActive(false);
        _panels.Clear();
        _summaryPanels.Clear();
        _totalCost.text = "❤" + 0;
        int itemsToBuy = 0;
        _summaryTotalCost.text = "❤" + 0;
        // With zero the button shows only the translated cart word and skips the bob animation.
        UpdateCartText(0);

        if (_boughtStuffDatabase.GetDictionary().Count == 0)
        {
            _emptyCartInformation.gameObject.SetActive(true);
            return;
        }

        // Keys are item types (passed as ItemType in PlaceOrder) and each value lists entries of
        // that type; itemsToBuy counts entries, not amounts, so one entry with Amount 3 counts as
        // 1.
        foreach (var kvp in _boughtStuffDatabase.GetDictionary())
        {
            foreach (var item in kvp.Value)
            {
                CartPanel panel = Instantiate(_cartItemPanelPrefab, _cartParent);
                _panels.Add(panel);
                panel.SetItem(item.Id, (int)item.Cost, item.Amount, _itemsDatabase.GetItem(item.Id).Icon);

                SummaryPanel panelsecond = Instantiate(_summaryItemPanelPrefab, _summaryParent);
                _summaryPanels.Add(panelsecond.gameObject);
                panelsecond.SetItem(TranslationKeys.GetItemNameKeyFromID(item.Id), item.Amount.ToString());
                itemsToBuy++;
            }
        }

        UpdateCartText(itemsToBuy);

        // Reached only when the dictionary has keys but every list is empty; clearing it lets
        // Order and the next rebuild treat the cart as empty.
        if (_panels.Count == 0)
        {
            _boughtStuffDatabase.GetDictionary().Clear();
        }

        // The total comes from the database rather than being summed from the panels built above.
        _totalCost.text = $"❤{_boughtStuffDatabase.GetTotalCost()}";
        _summaryTotalCost.text = _totalCost.text;
    }

    private void UpdateCartText(int i = 0)
    {
        string cartWord = I2.Loc.LocalizationManager.GetTranslation(TranslationKeys.Cart);
        // For example, 2 entries gives "{cart word} (2)", while 0 leaves the bare word.
        if (i == 0)
        {
            _cartButtonText.text = cartWord;
            return;
        }
        // The trigger is only set when the animator is active and enabled.
        if (_cartTextAnimator.isActiveAndEnabled)
        {
            _cartTextAnimator.SetTrigger(_cartTextTrigger);
        }

        _cartButtonText.text = $"{cartWord} ({i})";
    }

    public bool CheckIfItemIsInCart(ItemID itemID)
    {
        for (int i = 0; i < _panels.Count; i++)
        {
            if (_panels[i].Id == itemID)
            {
                return true;
            }
        }

        return false;
    }

    public void ShowHideCart()
    {
        // activeInHierarchy is read after the toggle, so if a parent is inactive the exit branch
        // runs even though the view was just switched on.
        _cartViewObj.SetActive(!_cartViewObj.activeSelf);

        if (_cartViewObj.activeInHierarchy)
        {
            UpdateCart();
            _cartArrowAnimator.SetTrigger(_cartArrowEnterTrigger);
        }
        else
        {
            _cartArrowAnimator.SetTrigger(_cartArrowExitTrigger);
        }
    }

    public void Order()
    {
        if (_boughtStuffDatabase.GetDictionary().Count == 0)
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.ShoppingCartIsEmpty));
            return;
        }

        // The summary shows the funds before any purchase is made.
        _summaryMoney.text = _funds.AvailableFunds.ToString();

        _summaryObj.gameObject.SetActive(true);
    }

    public void PlaceOrder()
    {
        // On failure nothing is charged or bought; on success Buy receives the total truncated to
        // int.
        if (_funds.AvailableFunds < _boughtStuffDatabase.GetTotalCost())
        {
            _signalBus.Fire(new SendComputerMessageEvent() { ItsError = true, Message = TranslationKeys.CantAfford });
            return;
        }

        _funds.Buy((int)_boughtStuffDatabase.GetTotalCost());

        foreach (var kvp in _boughtStuffDatabase.GetDictionary())
        {
            foreach (var item in kvp.Value)
            {
                // One Buy action per entry; the event carries the id and type but not the entry's
                // Amount.
                _signalBus.Fire(new PassActionEvent()
                {
                    Caller = gameObject,
                    Id = item.Id,
                    Action = PlayerAction.Buy,
                    ItemType = kvp.Key
                });
            }
        }

        _courier.Order();
        // Handled by this component's own subscription, which rebuilds both views.
        _signalBus.Fire(new UpdateCartEvent());
    }
}

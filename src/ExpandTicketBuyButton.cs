/*
 * Button for buying one expand ticket of a shelter: a click checks funds, asks for confirmation
 * through a notification, then marks the button bought, fires BuyExpandTicketEvent and charges the
 * cost. Each button also listens for that event, so the one whose shelter and id match shows as
 * bought wherever the purchase came from. Initialize must run before clicks or matching events,
 * since _button is only assigned there.
 */
using Game.EventBusSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Button))]
public class ExpandTicketBuyButton : MonoBehaviour
{
    [Inject] private readonly FundsManager _fundsManager;
    [Inject] private readonly SignalBus _signalBus;

    /// <summary>
    /// The cost passed to Initialize replaces this default.
    /// </summary>
    [SerializeField] private int _cost = 30000;
    [SerializeField] private GameObject _boughtBaner;
    [SerializeField] private TextMeshProUGUI _costText;

    private Button _button;
    private int _id;
    private ShelterName _shelterName;

    private void OnEnable()
    {
        _signalBus.Subscribe<BuyExpandTicketEvent>(AnotherTicketBought);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuyExpandTicketEvent>(AnotherTicketBought);
    }

    public void Initialize(int id, int cost, ShelterName shelterName)
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(() => { Click(); });
        _cost = cost;
        _id = id;
        // A cost of 30000 shows as "30000$".
        _costText.text = _cost.ToString() + "$";
        _boughtBaner.SetActive(false);
        _shelterName = shelterName;
    }

    public void Click()
    {
        // Only a check here; money is taken in Buy, after confirmation.
        if(_fundsManager.AbleToPay(_cost) == false) 
        {
            CantAffordFeedback();
            return;
        }
        MakeSure();
    }

    private void MakeSure()
    {
        _signalBus.Fire(new CreateNotificationEvent
        {
            TitleKey = TranslationKeys.USure,
            NotificationKey = TranslationKeys.SureToBuyExpandTicket,
            PositiveButtonKey = TranslationKeys.OK,
            NegativeButtonKey = TranslationKeys.NO,
            PositiveAction = new(() => { Buy(); }),
        });
    }

    private void Buy()
    {
        SetAsBought();
        _signalBus.Fire(new BuyExpandTicketEvent
        {
            TicketID = _id,
            ShelterName = _shelterName,
        });
        // Funds are charged last, after the button is marked and the event fired.
        _fundsManager.Buy(_cost);
    }

    private void CantAffordFeedback()
    {
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantAfford));
    }

    private void AnotherTicketBought(BuyExpandTicketEvent myEvent)
    {
        // Ids are compared only within the same shelter.
        if(_shelterName != myEvent.ShelterName)
        {
            return;
        }

        if(myEvent.TicketID == _id)
        {
            SetAsBought();
        }
    }

    public void SetAsBought()
    {
        _boughtBaner.SetActive(true);
        _button.interactable = false;
    }
}

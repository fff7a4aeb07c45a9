/*
 * On Start, if the tablet is not yet available, unlocks it and shows a notice; otherwise it adds
 * the tablet price back to funds and shows a refund notice. In both cases it then destroys its own
 * object, so this runs once per instance.
 */
using UnityEngine;
using Zenject;

public class TabletUnlocker : MonoBehaviour
{
    [Inject] private ShelterDatabase _shelterDatabase; 
    [Inject] private FundsManager _funds; 
    [Inject] private SignalBus _signalBus; 

    private int _tabletPrice = 500; 

    void Start()
    {
        if (!_shelterDatabase.TabletAvailable)
        {
            _shelterDatabase.UnlockTablet();
            _signalBus.Fire(new CreateNotificationEvent()
            {
                TitleKey = TranslationKeys.NewItemUnlocked,
                NotificationKey = TranslationKeys.TabletUnlockedDescription,
                PositiveAnswerOnly = true,
                PositiveButtonKey = TranslationKeys.OK2
            });
        }
        else
        {
            // Credits the fixed _tabletPrice of 500.
            _funds.ChangeFunds(_tabletPrice, false);
            _signalBus.Fire(new CreateNotificationEvent()
            {
                TitleKey = TranslationKeys.TabletRefundTitle,
                NotificationKey = TranslationKeys.TabletRefundDescription,
                PositiveAnswerOnly = true,
                PositiveButtonKey = TranslationKeys.OK2
            });
        }
        Destroy(gameObject);
    }
}

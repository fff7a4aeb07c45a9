/*
 * Shows text notifications as animated panels. New ones appear in a runtime area and shrink away
 * after a set time, while entering more info mode rebuilds a list of recent unclosed notifications
 * from the history that stay until closed. Tweens run independently of Time.timeScale and are
 * tracked per area, so the more-info ones can be killed when the mode exits. Closing a panel marks
 * its history entry closed and refreshes the clear-all button's lock state.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;
using System.Linq;

public class HUDNotifications : MonoBehaviour
{
    #region Serialized Fields
    
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private int _maxNotificationsDisplayed = 20;
    [SerializeField] private GameObject _notificationMessage;
    [SerializeField] private float _notificationDuration = 3f;
    [SerializeField] private Transform _runtimeNotificationsParent;
    [SerializeField] private Transform _moreInfoNotificationsParent;
    [SerializeField] private ClearAllNotificationsButton _clearAllButton;
    
    #endregion

    #region Dependencies
    
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AudioClipDataBase _audioDataBase;
    /// <summary>
    /// Optional: without a history, the more-info list is not built.
    /// </summary>
    [InjectOptional] private readonly NotificationsHistory _notificationsHistory;

    #endregion

    #region Private Fields

    /// <summary>
    /// The last shown notification, used to drop an immediate repeat; it is reset when the newest
    /// runtime panel is destroyed.
    /// </summary>
    private NotificationInfo _prevText;
    private List<Sequence> _runtimeSequences = new List<Sequence>();
    private List<Sequence> _moreInfoSequences = new List<Sequence>();
    
    #endregion

    private void OnEnable()
    {
        _signalBus.Subscribe<SendNotificationEvent>(ReceiveNotification);
        _signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(OnEnterMoreInfoMode);
        _signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(OnExitMoreInfoMode);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<SendNotificationEvent>(ReceiveNotification);
        _signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(OnEnterMoreInfoMode);
        _signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(OnExitMoreInfoMode);
    }
    
    public void ClearAllNotifications()
    {
        // Every child of the more-info area is expected to carry a NotificationPanel.
        foreach (Transform child in _moreInfoNotificationsParent)
        {
            child.GetComponent<NotificationPanel>().CloseSelf();
        }
        
        SwitchClearButton();
    }

    private void OnEnterMoreInfoMode(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        if (!myEvent.Enable) return;

        GeneratePanels();
    }

    private void OnExitMoreInfoMode(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        if (myEvent.Enable) return;

        ClearMoreInfoPanel();
    }

    private void GeneratePanels()
    {
        if (_notificationsHistory == null) return;

        // Walks the history newest first while i > Count - max. Example: Count 30 and max 20 visit
        // indexes 29 down to 11, so 19 entries. Closed entries are skipped, not replaced.
        for (int i = _notificationsHistory.AllNotifications.Count - 1; 
            (i > _notificationsHistory.AllNotifications.Count - _maxNotificationsDisplayed) && i >= 0; 
            i--)
        {
            if (_notificationsHistory.AllNotifications[i].Closed) continue;
            
            CreateTextMessage(_notificationsHistory.AllNotifications[i], _moreInfoNotificationsParent);
        }
        
        SwitchClearButton();

        // Forces the layout to be calculated now rather than at the next canvas update.
        Canvas.ForceUpdateCanvases();
    }

    private void SwitchClearButton()
    {
        int closedNotificationsCount = _notificationsHistory.AllNotifications.Where(x => x.Closed).ToArray().Length;

        // Unclosed entries are the total minus the closed ones; the lock state gets true when any
        // remain.
        int leftNotifications = _notificationsHistory.AllNotifications.Count - closedNotificationsCount;
        
        _clearAllButton.SetLockState(leftNotifications != 0);
    }

    private void ClearMoreInfoPanel()
    {
        // Tweens are killed before their panels are destroyed, and children are removed from the
        // last index down.
        foreach (var sequence in _moreInfoSequences)
        {
            sequence.Kill();
        }
        
        for (int i = _moreInfoNotificationsParent.childCount - 1; i >= 0; i--)
        {
            Destroy(_moreInfoNotificationsParent.GetChild(i).gameObject);
        }
    }

    private void ReceiveNotification(SendNotificationEvent myEvent)
    {
        if (myEvent.Type != NotificationType.Text)
            return;
        
        // A notification whose translation key and parameters (compared with ==) match the
        // previous one is dropped.
        if (_prevText != null && myEvent.NotificationInfo.Parameters == _prevText.Parameters && myEvent.NotificationInfo.TranslationKey == _prevText.TranslationKey)
            return;

        _prevText = myEvent.NotificationInfo;

        CreateTextMessage(myEvent.NotificationInfo, _runtimeNotificationsParent, _notificationDuration);
        _signalBus.Fire(new SendReceivedNotificationEvent{NotificationText = myEvent.NotificationInfo});
        _audioSource.clip = _audioDataBase.GetClip(SoundID.HUD_New_Notification);
        _audioSource.Play();
    }

    /// <summary>
    /// A panel starts flat and grows to full height in 0.35s with overshoot, and important ones
    /// then get a 0.3s punch. Example: with disappearTime 3 a normal panel lasts 0.35 + 3 + 0.65 =
    /// 4s, or 4.3s if important. A zero time leaves it open until its close action runs.
    /// </summary>
    private NotificationPanel CreateTextMessage(NotificationInfo info, Transform parent, float disappearTime = 0f)
    {
        NotificationPanel panel = Instantiate(_notificationMessage, parent).GetComponent<NotificationPanel>();

        panel.transform.localScale = new Vector3(1, 0, 1);
        panel.gameObject.SetActive(true);

        Sequence seq = DOTween.Sequence();

        if (parent == _moreInfoNotificationsParent)
        {
            _moreInfoSequences.Add(seq);
        }
        else
        {
            _runtimeSequences.Add(seq);
        }
        
        seq.SetUpdate(true);
        seq.Append(panel.transform.DOScaleY(1, .35f).SetEase(Ease.OutBack));

        if (info.Important)
        {
            panel.SetAsImportant();
            seq.Append(panel.transform.DOPunchScale(Vector3.one, .3f, 3, .15f));
        }

        if (disappearTime > 0)
        {
            seq.AppendInterval(disappearTime);
            seq.Append(panel.transform.DOScaleY(0, .65f).SetEase(Ease.InBack));
            seq.OnComplete(() =>
            {
                DestroyPanel(panel, seq);
            });
        }
        else
        {
            panel.SetCloseAction(() =>
            {
                CloseNotificationInfo(info, panel, seq);
            });
        }

        panel.ChangeText(info);

        return panel;
    }

    private void CloseNotificationInfo(NotificationInfo info, NotificationPanel panel, Sequence itsSequence)
    {
        // Marking the entry closed makes later rebuilds skip it and lowers the count used by
        // SwitchClearButton.
        info.Closed = true;
        
        Sequence seqRemove = DOTween.Sequence();
        seqRemove.SetUpdate(true);
        // The panel shrinks over 0.5s and waits 0.1s before being destroyed together with its
        // original sequence.
        seqRemove.Append(panel.transform.DOScaleY(0, .5f).SetEase(Ease.InBack));
        seqRemove.AppendInterval(.1f);
        seqRemove.OnComplete(()=>
        {
            DestroyPanel(panel, itsSequence);
        });
    }

    private void DestroyPanel(NotificationPanel panel, Sequence itsSequence)
    {
        if (panel != null)
            panel.DestroyPanel();
        
        if (itsSequence == null) return;

        if (_runtimeSequences == null) return;
            
        if ((_runtimeSequences.Count - 1) < 0) return;
            
        // Only the newest runtime panel resets _prevText, so the same text can be shown again once
        // it is gone.
        if (itsSequence == _runtimeSequences[_runtimeSequences.Count - 1])
        {
            ResetPrevText();
        }

        itsSequence.Kill();

        // Reached only when the runtime list has entries; otherwise the method returns before the
        // kill and the button refresh.
        SwitchClearButton();
    }

    private void ResetPrevText()
    {
        _prevText = null;
    }
}

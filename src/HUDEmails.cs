using UnityEngine;
using Zenject;
using TMPro;
using System.Collections.Generic;
using DG.Tweening;

public class HUDEmails : MonoBehaviour
{
    #region Dependencies
    
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly AudioClipDataBase _audioDatabase;
    [InjectOptional] private readonly EmailsDatabase _emails;

    #endregion

    #region Seriazibal variables

    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private TextMeshProUGUI _emailNumberText;
    [SerializeField] private Animator _emailIconAnimator;
    [SerializeField] private Animator _emailNumberAnimator;
    [SerializeField] private Transform _emailsLayout;
    [SerializeField] private ComputerEmailPanel _emailPanel;

    #endregion

    #region Private variables

    private int _emailsCount;
    private List<Sequence> _seq = new List<Sequence>();
    private string _update = "Update";
    private string _show = "Show";
    
    #endregion
    
    private void OnEnable()
    {
        _signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(EnterMoreInfoMode);
        _signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(ExitMoreInfoMode);
        _signalBus.Subscribe<UpdateListsOfEmailsEvent>(RefreshEmailIcon);
    }
    
    private void OnDisable()
    {
        _signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(EnterMoreInfoMode);
        _signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(ExitMoreInfoMode);
        _signalBus.Unsubscribe<UpdateListsOfEmailsEvent>(RefreshEmailIcon);
    }

    private void Start()
    {
        RefreshEmailIcon();
    }

    public void EnterMoreInfoMode(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        if (!myEvent.Enable) return;
        
        CreatePanels();
    }
    
    public void ExitMoreInfoMode(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        if (myEvent.Enable) return;
        
        DestroyPanels();
    }

    private void RefreshEmailIcon()
    {
        if (_emails == null) return;
        
        int newEmailsCount = 0;
        
        foreach (var email in _emails.GetEmailsList())
        {
            if (!email.Read)
            {
                newEmailsCount++;
            }
        }

        // More emails arrived
        if (newEmailsCount > _emailsCount)
        {
            NewUnreadEmail();
        }

        if (newEmailsCount <= 0)
        {
            NoUnreadEmails();
        }
        
        _emailsCount = newEmailsCount;
        
        _emailIconAnimator.gameObject.SetActive(newEmailsCount != 0);
        _emailNumberText.text = newEmailsCount.ToString();
        if (_emailNumberAnimator.isActiveAndEnabled) _emailNumberAnimator.SetTrigger(_update);
    }

    private void NewUnreadEmail()
    {
        _emailIconAnimator.gameObject.SetActive(true);
        _emailIconAnimator.SetBool(_show, true);
        _audioSource.clip = _audioDatabase.GetClip(SoundID.HUD_New_Email_Alert);
        _audioSource.Play();
        _signalBus.Fire(new HUDAlertStateChanged(this, true));
    }

    private void NoUnreadEmails()
    {
        if (_emailIconAnimator.isActiveAndEnabled)
        {
            _emailIconAnimator.SetBool(_show, false);
        }
        _signalBus.Fire(new HUDAlertStateChanged(this, false));
    }

    private void DestroyPanels()
    {
        foreach (var sequence in _seq)
        {
            sequence.Kill();
        }
        
        
        for (int i = _emailsLayout.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(_emailsLayout.transform.GetChild(i).gameObject);
        }
    }

    private void CreatePanels()
    {
        if (_emails == null) return;

        foreach (Email email in _emails.GetEmailsList())
        {
            if (email.Read) return;
            
            ComputerEmailPanel emailPanel = Instantiate(_emailPanel, _emailsLayout);
            emailPanel.Initialize(email);
            
            Sequence seq = DOTween.Sequence();
            
            _seq.Add(seq);
            
            seq.Append(emailPanel.transform.DOScaleY(1, .5f).SetEase(Ease.OutBack));
            seq.SetUpdate(true);
        }
        
        Canvas.ForceUpdateCanvases();
    }
}

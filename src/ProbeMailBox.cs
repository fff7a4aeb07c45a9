/*
 * A mailbox whose cover tweens open when cross-interaction starts and closes when focus ends.
 * StartPuttingProbe keeps the cover open if focus is lost while a probe is going in.
 * ProbePutInside clears that flag, plays the drop sound and the "Send" animation, and closes the
 * cover.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

public class ProbeMailBox : Interactable
{
    [Inject] readonly AudioClipDataBase _audio;

    [SerializeField] Animator _animator;
    [SerializeField] Transform _cover;
    [SerializeField] Transform _sendPoint;
    [SerializeField] AudioSource _audioSource;

    bool _puttingProbe = false;

    public Transform SendPoint { get => _sendPoint; }

    public override void OnEnterCrossInteraction()
    {
        OpenAnimation();
        base.OnEnterCrossInteraction();
    }

    public void StartPuttingProbe()
    {
        _puttingProbe = true;
    }

    public void ProbePutInside()
    {
        _audioSource.PlayOneShot(_audio.GetClip(SoundID.Probe_Mailbox_Drop));
        _puttingProbe = false;
        _animator.Play("Send");
        CloseAnimation();
    }

    public override void OnEndFocus()
    {
        // While a probe is being inserted, losing focus leaves the cover open.
        if (_puttingProbe == false)
            CloseAnimation();

        base.OnEndFocus();
    }

    void OpenAnimation()
    {
        // Running cover tweens are killed first, without completing, so open and close never act
        // at once.
        DOTween.Kill(_cover, false);
        _cover.DOLocalRotate(new Vector3(60, 0, 0), 0.7f).SetEase(Ease.OutBack);
    }

    void CloseAnimation()
    {
        DOTween.Kill(_cover, false);
        _cover.DOLocalRotate(new Vector3(0, 0, 0), 0.7f).SetEase(Ease.InBack);
    }

    /// <summary>
    /// Empty override, so calls to toggle the renderer leave the mailbox's renderers unchanged.
    /// </summary>
    public override void ToggleRenderer(bool enable)
    {

    }
}

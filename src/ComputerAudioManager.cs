/*
 * Plays the computer UI sounds on a single AudioSource, with each clip looked up once in Start
 * from the injected clip database. Each public method plays its clip with PlayOneShot, so
 * overlapping sounds do not cut each other off.
 */
using UnityEngine;
using Zenject;

public class ComputerAudioManager : MonoBehaviour
{
    [Inject] private readonly AudioClipDataBase _audioClips;
    
    [SerializeField] private AudioSource _audioSrc;
    
    private AudioClip _clickSound;
    private AudioClip _applySound;
    private AudioClip _cancelSound;
    private AudioClip _purchaseSound;
    private AudioClip _mouseOverButton;

    void Start()
    {
        // Clips are fetched once here, and the play methods reuse these fields.
        _clickSound = _audioClips.GetClip(SoundID.Computer_Button_Press);
        _applySound = _audioClips.GetClip(SoundID.Computer_Apply);
        _cancelSound = _audioClips.GetClip(SoundID.Computer_Cancel);
        _purchaseSound = _audioClips.GetClip(SoundID.Computer_Purchase);
        _mouseOverButton = _audioClips.GetClip(SoundID.Computer_MouseOverButton);
    }

    public void PlayPressButton()
    {
        _audioSrc.PlayOneShot(_clickSound);
    }

    public void PlayCancel()
    {
        _audioSrc.PlayOneShot(_cancelSound);
    }

    public void PlayApply()
    {
        _audioSrc.PlayOneShot(_applySound);
    }

    public void PlayPurchase()
    {
        _audioSrc.PlayOneShot(_purchaseSound);
    }

    public void PlayMouseOverButton()
    {
        _audioSrc.PlayOneShot(_mouseOverButton);
    }
}

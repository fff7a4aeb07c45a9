/*
 * Shows a tooltip progress bar driven by signal bus events: progress values fill and colour two
 * images, and a fully completed interaction plays a sound and a filled animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ProgressBar : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalbus;
    [Inject] private readonly AudioClipDataBase _audioDatabase;
    [SerializeField] private Image _image;
    [SerializeField] private Image _image2;
    [SerializeField] private Animator _filledAnimator;
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private Gradient _fillColor;

    /// <summary>
    /// Subscribing in Awake and unsubscribing in OnDestroy keeps events arriving while the object
    /// is inactive, which is how it gets switched back on.
    /// </summary>
    private void Awake()
    {
        _signalbus.Subscribe<PassActionEvent>(PlayFinishAnimation);
        _signalbus.Subscribe<PassTooltipProgressBarEvent>(UpdateProgressBar);

        gameObject.SetActive(false);
        _filledAnimator.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        _signalbus.Unsubscribe<PassActionEvent>(PlayFinishAnimation);
        _signalbus.Unsubscribe<PassTooltipProgressBarEvent>(UpdateProgressBar);
    }

    private void Start()
    {
    }

    private void UpdateProgressBar(PassTooltipProgressBarEvent myEvent)
    {
        // Values outside 0 to 1, such as -1, hide the bar instead of being clamped.
        if (myEvent.Progress < 0 || myEvent.Progress > 1)
        {
            gameObject.SetActive(false);
            return;
        }
        
        gameObject.SetActive(true);
        _image.fillAmount = myEvent.Progress;
        _image2.fillAmount = myEvent.Progress;
        // Both images take the gradient colour at the progress point, so a progress of 0.5 samples
        // the middle of the gradient.
        _image.color = _fillColor.Evaluate(myEvent.Progress);
        _image2.color = _fillColor.Evaluate(myEvent.Progress);
    }

    private void PlayFinishAnimation(PassActionEvent myEvent)
    {
        if (myEvent.Action != PlayerAction.InteractionFullyCompleted)
            return;

        _audioSource.PlayOneShot(_audioDatabase.GetClip(SoundID.Tooltip_ActionCompleted));
        // The finish animation is moved onto the bar before it plays.
        _filledAnimator.transform.position = transform.position;
        _filledAnimator.gameObject.SetActive(true);
        _filledAnimator.Play("Progress bar filled");
    }
}

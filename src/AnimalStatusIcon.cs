/*
 * Shows a need-type icon that pulses in a repeating DOTween loop while it is enabled. Show sets
 * the colour and indicators, starts the loop unless one is already playing, and schedules Hide
 * after the given time. Hide only clears the enabled flag, so the current cycle finishes and the
 * next SpawnTween call resets alpha to zero and stops there. Each Show cancels a pending Hide, so
 * repeated calls extend how long the icon stays visible.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimalStatusIcon : MonoBehaviour
{
    [SerializeField] private AnimalNeedType _type;
    [SerializeField] private Image _image;
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private Color _positiveColor = Color.green;
    [SerializeField] private Color _negativeColor = Color.red;

    [SerializeField] private GameObject _positiveIndicator;
    [SerializeField] private GameObject _negativeIndicator;
    
    /// <summary>
    /// Read by SpawnTween on every cycle, so a running loop picks up a changed sign on its next
    /// pass.
    /// </summary>
    private bool _positive;

    private bool _enabled;

    private Sequence _sequence;
    
    private void Awake()
    {
        // Leaves _enabled false so no loop runs until the first Show.
        Hide();
    }

    public void Show(float time, bool positive)
    {
        _enabled = true;
        _positive = positive;
        
        _positiveIndicator.SetActive(positive);
        _negativeIndicator.SetActive(!positive);
        
        _canvasGroup.gameObject.SetActive(true);
        _image.color = positive ? _positiveColor : _negativeColor;
        
        StartAnimating();
        
        // Only the latest timer counts: Show(3) followed by Show(5) one second later hides six
        // seconds after the first call.
        if(IsInvoking("Hide"))
        {
            CancelInvoke("Hide");
        }
        
        Invoke("Hide", time);
    }
    
    private void StartAnimating()
    {
        // A running sequence restarts itself through OnComplete, so a second one would pulse the
        // same CanvasGroup twice.
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }
        
        SpawnTween();
    }

    private void SpawnTween(float duration = 1f)
    {
        // These resets run even when disabled, which leaves the icon invisible at alpha 0;
        // positive icons rise from 0 to 12, negative ones drop from 12 to 0.
        _canvasGroup.alpha = 0f;
        _canvasGroup.transform.localPosition = _positive ? Vector3.zero : Vector3.up * 12;
        
        if (!_enabled)
        {
            return;
        }
        
        // With the default duration of 1: the move runs from 0 to 1 s, the fade-in from 0 to 0.25
        // s, a hold from 1 to 1.25 s, the fade-out from 1.25 to 1.5 s, and a wait until 1.75 s.
        _sequence = DOTween.Sequence()
            .Append
            (
                _canvasGroup.transform.DOLocalMoveY( _positive ? 12 : 0,duration)    
            )
            .Join
            (
                _canvasGroup.DOFade(1, duration/4)    
            )
            .AppendInterval(duration/4)
            .Append
            (
                _canvasGroup.DOFade(0, duration/4)
            )
            .AppendInterval(duration/4)
            .OnComplete
            (
                () =>
                {
                    // Restarting from OnComplete keeps the loop going with the default duration
                    // until Hide clears _enabled.
                    SpawnTween();
                }    
            );
        
        _sequence.Play();
    }

    private void Hide()
    {
        _enabled = false;
    }
    
    public bool Compare(AnimalNeedType type) => _type == type;
}

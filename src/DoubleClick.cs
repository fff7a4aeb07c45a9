/*
 * Detects two clicks within a time window: the first click arms a flag and starts a coroutine that
 * disarms it after the wait, and a second click while armed stops that coroutine and raises
 * DoubleClicked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DoubleClick : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// With the default 2 seconds, a second click 1.5 s after the first fires DoubleClicked; one at
    /// 2.5 s only arms again.
    /// </summary>
    [SerializeField] private float _secondClickMaxWaitTime = 2f;
    public UnityEvent DoubleClicked;

    private bool _ready;
    private WaitForSeconds _delay;
    private Coroutine _notReadyCoroutine;

    private void Start()
    {
        _delay = new WaitForSeconds(_secondClickMaxWaitTime);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_ready == false)
        {
            _ready = true;
            _notReadyCoroutine = StartCoroutine(MakeNotReady());
        }
        else
        {
            _ready = false;
            if (_notReadyCoroutine != null) StopCoroutine(_notReadyCoroutine);
            DoubleClicked?.Invoke();
        }
    }

    private IEnumerator MakeNotReady()
    {
        yield return _delay;
        _ready = false;
    }
}

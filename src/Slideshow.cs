/*
 * Cycles a set of images while the pointer is over this object. Each tween's OnComplete starts the
 * next step: fade out, switch to the next slide, fade in, hold, fade out again. Only pointer exit
 * breaks the loop. Tweens run on unscaled time via SetUpdate(true).
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Slideshow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image[] _slides;
    [SerializeField] private Color _normalColor = Color.white;
    [SerializeField] private Color _fadeColor = Color.black;
    [SerializeField] private float _showSlideDuration = 2f;
    [SerializeField] private float _fadeDuration = 1f;

    private int _currentSlide;

    /// <summary>
    /// Needs at least one slide, and only the first is shown until the pointer enters.
    /// </summary>
    private void Start()
    {
        _slides[0].gameObject.SetActive(true);
        for (int i = 1; i < _slides.Length; ++i)
        {
            _slides[i].gameObject.SetActive(false);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        StartSlideshow();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        EndSlideshow();
    }

    private void StartSlideshow()
    {
        HideCurrentSlide();
    }

    private void EndSlideshow()
    {
        Image image = _slides[_currentSlide];
        Color color = image.color;
        // Killing the slide's tweens breaks the callback loop, and the slide then eases back to
        // the normal color over 0.1 s.
        DOTween.Kill(image);
        image.color = color;
        image.DOColor(_normalColor, 0.1f).SetUpdate(true);
    }

    private void HideCurrentSlide()
    {
        Image image = _slides[_currentSlide];
        image.color = _normalColor;
        image.DOColor(_fadeColor, _fadeDuration).OnComplete(() => ShowNextSlide()).SetUpdate(true);
    }

    private void ChangeSlide()
    {
        Image image = _slides[_currentSlide];
        image.color = _normalColor;
        // Tweening from normal to normal changes nothing visible and acts as a timer for the hold
        // duration.
        image.DOColor(_normalColor, _showSlideDuration).OnComplete(() => HideCurrentSlide()).SetUpdate(true);
    }

    private void ShowNextSlide()
    {
        _slides[_currentSlide].gameObject.SetActive(false);
        _currentSlide += 1;
        // Wraps to the first slide: with 3 slides, index 2 advances to 0.
        if (_currentSlide >= _slides.Length)
        {
            _currentSlide = 0;
        }
        Image image = _slides[_currentSlide];
        image.gameObject.SetActive(true);
        image.color = _fadeColor;
        image.DOColor(_normalColor, _fadeDuration).OnComplete(() => ChangeSlide()).SetUpdate(true);
    }
}

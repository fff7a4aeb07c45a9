/*
 * Pages through popup pages, each made of a large view and a pair of thumbnails, using buttons,
 * SetPage calls or left and right UI input polled every frame. A page change plays the old page's
 * hide animation and makes its thumbnail clickable again. The new large page then grows out of its
 * thumbnail's position toward a fixed end point while it scales and fades in. The back and forward
 * buttons are kept in step with the index, and the grey thumbnail marks the current page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Zenject;

public class PopupMultipageController : MonoBehaviour
{
    [Inject] private readonly InputData _input;

    [SerializeField] private float _duration = 1f;
    [SerializeField] private AnimationCurve _moveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    [SerializeField] private AnimationCurve _alphaCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    [SerializeField] private AnimationCurve _scaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    [Header("Main References")]
    [SerializeField] private Button _backButton;
    [SerializeField] private Button _forwardButton;
    /// <summary>
    /// The array order sets the page numbers; the first entry is shown at start, so at least one
    /// entry is needed.
    /// </summary>
    [SerializeField] private PopupPages[] _pages;

    [Header("Animation")]
    [SerializeField] private Transform _endPosition;

    /// <summary>
    /// Start takes the first page as current, matching this initial value.
    /// </summary>
    private int _currentPageIndex = 0;
    private PopupPages _currentPage;

    [Serializable]
    private class PopupPages
    {
        public GameObject BigPage;
        public GameObject Thumbnal;
        public GameObject ThumbnalGray;
    }

    private void Start()
    {
        _backButton.interactable = false;
        _forwardButton.interactable = true;
        _currentPage = _pages[0];
        _currentPage.ThumbnalGray.SetActive(true);
        _currentPage.Thumbnal.GetComponent<CanvasGroup>().interactable = false;
    }

    private void Update()
    {
        ProcessInput();
    }

    public void NextPage()
    {
        if (_currentPageIndex >= _pages.Length - 1)
            return;

        SetPage(_currentPageIndex + 1);
        // Clears the UI selection after a page change, so the button just used does not stay
        // selected.
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void PreviousPage()
    {
        if (_currentPageIndex == 0)
            return;

        SetPage(_currentPageIndex - 1);
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void SetPage(int index)
    {
        // The same-index check comes before the range check, so asking for the current page does
        // nothing and logs nothing.
        if (_currentPageIndex == index)
            return;

        if (index < 0 || index > _pages.Length-1)
        {
            Debug.LogError($"Requested page number is: {index} and must be between 0 and {_pages.Length - 1} (number of pages - 1). Skipping request.");
            return;
        }

        _currentPageIndex = index;

        // For example, with three pages index 2 turns the forward button off and index 1 turns it
        // back on; the Animator trigger resets the button's look when it becomes interactable
        // again.
        if (_forwardButton.interactable && index >= _pages.Length-1)
        {
            _forwardButton.interactable = false;
        }
        else if(!_forwardButton.interactable && index < _pages.Length-1)
        {
            _forwardButton.interactable = true;
            _forwardButton.GetComponent<Animator>().SetTrigger("Normal");
        }
        if (_backButton.interactable && index <= 0)
        {
            _backButton.interactable = false;
        }
        else if (!_backButton.interactable && index > 0)
        {
            _backButton.interactable = true;
            _backButton.GetComponent<Animator>().SetTrigger("Normal");
        }

        // Exit animation
        _currentPage.BigPage.GetComponent<Animator>().Play("Hide");
        // The page being left loses its grey marker, and its thumbnail becomes clickable again.
        _currentPage.ThumbnalGray.SetActive(false);
        _currentPage.Thumbnal.GetComponent<CanvasGroup>().interactable = true;
        _currentPage.Thumbnal.GetComponent<CanvasGroup>().blocksRaycasts = true;

        // Entry animation
        _currentPage = _pages[index];
        _currentPage.BigPage.SetActive(true);
        _currentPage.BigPage.GetComponent<Animator>().Play("Show");
        _currentPage.ThumbnalGray.SetActive(true);
        // The current thumbnail is made unclickable so it cannot request the page already shown.
        _currentPage.Thumbnal.GetComponent<CanvasGroup>().interactable = false;
        _currentPage.Thumbnal.GetComponent<CanvasGroup>().blocksRaycasts = false;
        CanvasGroup canvasGroup = _currentPage.BigPage.GetComponent<CanvasGroup>();

        // All three tweens share _duration, use the curves as easing and run on unscaled time, so
        // they play while time scale is zero.
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, _duration).SetEase(_alphaCurve).SetUpdate(true);

        _currentPage.BigPage.transform.localScale = Vector3.zero;
        _currentPage.BigPage.transform.DOScale(1, _duration).SetEase(_scaleCurve).SetUpdate(true);

        // The large page starts at the thumbnail's local position, so the move animates from the
        // thumbnail to _endPosition.
        _currentPage.BigPage.transform.localPosition = _currentPage.Thumbnal.transform.localPosition;
        _currentPage.BigPage.transform.DOLocalMove(_endPosition.localPosition, _duration).SetEase(_moveCurve).SetUpdate(true);
    }
    
    private void ProcessInput()
    {
        // Both checks run every frame, so pressing right and left together moves forward and then
        // back.
        if (_input.RightUIPressed)
            NextPage();
        if(_input.LeftUIPressed)
            PreviousPage();
    }
}

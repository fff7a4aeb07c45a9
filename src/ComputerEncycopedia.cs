/*
 * Shows paged tutorial articles in the computer encyclopedia. In each article object, children 1
 * to n are pages shown one at a time under a "page/total" label, and child 0 is never toggled.
 * Category buttons are hidden when their article's DLC is unavailable. Buttons are locked or
 * unlocked from PopupSystem state, with unlocked ones moved to the front. Unlock signals and
 * settings saves both rerun the button setup, and with popups turned off every article counts as
 * open.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Zenject;

/// <summary>
/// isUnlocked is overwritten from PopupSystem by InitEncyclopediaButtons and set to true by
/// UnlockArticle.
/// </summary>
[System.Serializable]
internal class EncyclopediaArticle
{
    public GameObject ArticleObject;
    public EncyclopediaArticleType ArticleType;
    public DLCName DLC;
    public bool isUnlocked;
}

public class ComputerEncycopedia : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly DLCManager _dlcManager;
    [Inject] private readonly PopupSystem _popupSystem;

    [SerializeField] private EncyclopediaArticle[] _tutorials;
    [SerializeField] private TextMeshProUGUI _pages;
    [SerializeField] private EncyclopediaCategoryButton[] _buttons;

    private EncyclopediaArticle _currentArticle;

    private void OnEnable()
    {
        _signalBus.Subscribe<UnlockEncyclopediaArticle>(UnlockArticle);
        _signalBus.Subscribe<SaveSettingsEvent>(InitEncyclopediaButtons);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<UnlockEncyclopediaArticle>(UnlockArticle);
        _signalBus.Unsubscribe<SaveSettingsEvent>(InitEncyclopediaButtons);
    }

    /// <summary>
    /// Every button's article type must exist in _tutorials, because GetArticleWithType throws
    /// otherwise. Opening None does nothing, so no article is open at first and the label reads
    /// "0/0".
    /// </summary>
    private void Start()
    {
        _pages.text = "0/0";

        if(_tutorials.Length == 0)
        {
            enabled = false;
        }

        foreach (var button in _buttons)
        {
            var article = GetArticleWithType(button.ArticleType);

            var isDLC = _dlcManager.IsDLCAvailable(article.DLC);

            button.gameObject.SetActive(isDLC);

            button.Initialize(OpenTutorial);
        }

        OpenTutorial(EncyclopediaArticleType.None);
    }

    /// <summary>
    /// Lets a UI event pass the enum as an integer.
    /// </summary>
    public void OpenTutorialFromButton(int buttonArgument)
    {
        EncyclopediaArticleType type = (EncyclopediaArticleType)buttonArgument;
        OpenTutorial(type);
    }
    
    /// <summary>
    /// Unlocked buttons take sibling slots 0, 1 and so on in _buttons order. For example, locked A,
    /// unlocked B and unlocked C become B, C, A.
    /// </summary>
    public void InitEncyclopediaButtons()
    {
        var freeButtonSlot = 0;

        foreach (var button in _tutorials)
        {
            button.isUnlocked = _popupSystem.IsArticleUnlocked(button.ArticleType);
        }

        foreach (var button in _buttons)
        {
            if (GetArticleWithType(button.ArticleType).isUnlocked || !_gameplaySettings.ShowPopups)
            {
                button.SetUnlocked();
                button.transform.SetSiblingIndex(freeButtonSlot);
                freeButtonSlot++;
            }
            else
            {
                button.SetLocked();
            }
        }
    }

    /// <summary>
    /// Ignores None, and ignores locked articles while popups are on. Otherwise it hides all
    /// articles, then shows page 1 of this one. An article needs at least two children: with four
    /// children the pages are 1 to 3 and the label reads "1/3".
    /// </summary>
    public void OpenTutorial(EncyclopediaArticleType type)
    {
        if(type == EncyclopediaArticleType.None)
        {
            return;
        }

        var tutorial = GetArticleWithType(type);

        if(tutorial == null)
        {
            Debug.LogError($"Article of type {type} is null");
            return;
        }

        if (!tutorial.isUnlocked && _gameplaySettings.ShowPopups)
        {
            return;
        }

        _currentArticle = tutorial;

        var mainObject = _currentArticle.ArticleObject;

        DisableAllTutorials();

        mainObject.SetActive(true);

        for (int i = 1; i < tutorial.ArticleObject.transform.childCount; i++)
        {
            mainObject.transform.GetChild(i).gameObject.SetActive(false);
        }

        mainObject.transform.GetChild(1).gameObject.SetActive(true);

        _pages.text = $"1/{mainObject.transform.childCount - 1}";
    }

    /// <summary>
    /// Finds the active page and moves forward one page. With four children and page 2 active, it
    /// shows page 3 as "3/3". From page 3, 3+1 &gt;= 4, so it stops.
    /// </summary>
    public void NextPage()
    {
        if (_currentArticle == null) return;

        var tutorial = _currentArticle.ArticleObject;

        for (int i = 1; i < tutorial.transform.childCount; i++)
        {
            var page = tutorial.transform.GetChild(i);

            if (!page.gameObject.activeSelf)
                continue;

            if (i + 1 >= tutorial.transform.childCount)
            {
                return;
            }

            page.gameObject.SetActive(false);
            tutorial.transform.GetChild(i + 1).gameObject.SetActive(true);

            _pages.text = $"{i + 1}/{tutorial.transform.childCount - 1}";

            return;
        }
    }

    /// <summary>
    /// From page 2 it shows page 1 as "1/3". On page 1, 1-1 &lt;= 0, so it stops.
    /// </summary>
    public void PrevPage()
    {
        if (_currentArticle == null) return;

        var tutorial = _currentArticle.ArticleObject;

        for (int i = 1; i < tutorial.transform.childCount; i++)
        {
            var page = tutorial.transform.GetChild(i);

            if (!page.gameObject.activeSelf)
                continue;

            if (i - 1 <= 0)
            {
                return;
            }

            page.gameObject.SetActive(false);
            tutorial.transform.GetChild(i - 1).gameObject.SetActive(true);

            _pages.text = $"{i - 1}/{tutorial.transform.childCount - 1}";

            return;
        }
    }

    /// <summary>
    /// First throws InvalidOperationException when no article has the type.
    /// </summary>
    private EncyclopediaArticle GetArticleWithType(EncyclopediaArticleType type)
    {
        return _tutorials.First(x => x.ArticleType == type);
    }

    /// <summary>
    /// Unlocks the article and reapplies lock states and button order.
    /// </summary>
    private void UnlockArticle(UnlockEncyclopediaArticle unlockArticleEvent)
    {
        var type = unlockArticleEvent.UnlockedArticleType;

        if (type == EncyclopediaArticleType.None)
        {
            return;
        }

        var tutorial = _tutorials.First(x => x.ArticleType == type);
        tutorial.isUnlocked = true;

        InitEncyclopediaButtons();
    }

    private void DisableAllTutorials()
    {
        foreach (var tutorial in _tutorials)
        {
            tutorial.ArticleObject.SetActive(false);
        }
    }
}

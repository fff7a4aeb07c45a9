/*
 * A category button that opens its article type through a callback and switches between locked and
 * unlocked looks.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class EncyclopediaCategoryButton : MonoBehaviour
{
    [SerializeField] private EncyclopediaArticleType _articleType;

    [SerializeField] private Image _buttonImage;
    [SerializeField] private Color _unlockedColor;
    [SerializeField] private Color _lockedColor;
    [SerializeField] private ChangeCursorOnOver _cursorChange;

    public EncyclopediaArticleType ArticleType => _articleType;

    private Button _button;

    /// <summary>
    /// Must run before SetUnlocked or SetLocked, which use the button it fetches here.
    /// </summary>
    public void Initialize(System.Action<EncyclopediaArticleType> openArticleOnClick)
    {
        _button = GetComponent<Button>();

        _button.onClick.AddListener(() => openArticleOnClick(ArticleType));
    }

    private void Start()
    {
    }

    public void SetUnlocked()
    {
        // While the object is inactive the call is ignored, so the state is not applied later when
        // it becomes active.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        _buttonImage.color = _unlockedColor;
        _button.enabled = true;
        _cursorChange.enabled = true;
    }
    public void SetLocked()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        _buttonImage.color = _lockedColor;
        _button.enabled = false;
        _cursorChange.enabled = false;
    }
}

/*
 * A tooltip panel of one TooltipType that listens on the signal bus for text, icon and lock events
 * and shows itself with a scale-in tween. The text, icon and lock subscriptions are made in Awake
 * and dropped in OnDestroy, so the panel still receives them while inactive and can reactivate
 * itself. The input-icon subscription lasts only while the panel is enabled. Awake stores the
 * authored scale and collapses it to zero, Start hides the object, and SetInfo tweens it back to
 * the stored scale.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class Tooltips : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;

    [Inject] private readonly KeyIconHandler _keyIconHandler;

    [SerializeField] private TooltipType _type;
    [SerializeField] private TMP_Text _text;
    [SerializeField] private Localize _localize;
    [SerializeField] private LocalizationParamsManager _paramsManager;

    [SerializeField] private Image _icon;

    [SerializeField] private TMP_Text _inputText;
    
    [SerializeField] private InputActionIconIndexType _actionType;
    [SerializeField] private int _keyID;
    
    
    /// <summary>
    /// The authored scale captured in Awake; every pop-in tween returns to it.
    /// </summary>
    private Vector2 _startScale;

    /// <summary>
    /// Set only through LockToolTipsEvent; while true, SetInfo ignores every event.
    /// </summary>
    private bool _locked;

    private void OnEnable()
    {
        _signalBus.Subscribe<UpdateInputIconsEvent>(UpdateIcon);

        // Refreshes right away because icon changes made while the panel was disabled were missed.
        UpdateIcon();
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<UpdateInputIconsEvent>(UpdateIcon);
    }

    private void Awake()
    {
        _signalBus.Subscribe<LockToolTipsEvent>(LockToolTips);
        _signalBus.Subscribe<SetTooltipEvent>(SetInfo);
        _signalBus.Subscribe<SetTooltipIconEvent>(SetIcon);

        _startScale = gameObject.transform.localScale;
        gameObject.transform.localScale = Vector3.zero;

        // Components are added to the text object when unset, so SetInfo can rely on both being
        // present.
        if (_localize == null)
        {
            _localize = _text.gameObject.AddComponent<Localize>();
        }
        
        if (_paramsManager == null)
        {
            _paramsManager = _text.gameObject.AddComponent<LocalizationParamsManager>();
        }
    }

    private void OnDestroy()
    {
        _signalBus.Unsubscribe<LockToolTipsEvent>(LockToolTips);
        _signalBus.Unsubscribe<SetTooltipEvent>(SetInfo);
        _signalBus.Unsubscribe<SetTooltipIconEvent>(SetIcon);
    }

    private void Start()
    {
        // Hidden until the first SetInfo or SetIcon; the Awake subscriptions keep working while it
        // is inactive.
        gameObject.SetActive(false);
    }

    private void UpdateIcon()
    {
        if (_inputText)
        {
            // The glyph is looked up fresh each time, so switching input devices updates the
            // label.
            _inputText.text = _keyIconHandler.GetInputIcon(_actionType, _keyID);
        }
    }

    private void SetInfo(SetTooltipEvent myEvent)
    {
        if (_locked)
        {
            return;
        }

        if (myEvent.Type != _type)
        {
            return;
        }

        // Null or empty text hides and clears the panel, which is how a sender dismisses it.
        if (string.IsNullOrEmpty(myEvent.Text))
        {
            gameObject.transform.localScale = Vector3.zero;
            gameObject.SetActive(false);
            _text.text = "";
            return;
        }

        // The pop-in plays only when the panel appears or its content changes; sending the same
        // key twice while it is visible does not replay it.
        if (!gameObject.activeInHierarchy ||
            !myEvent.Text.Equals(myEvent.IsTranslationKey ? _localize.Term : _text.text))
        {
            gameObject.SetActive(true);
            gameObject.transform.localScale = Vector3.zero;
            gameObject.transform.DOScale(_startScale, 0.2f).SetEase(Ease.OutBack);
        }

        // Only the success of TryGetTranslation is used, as a check that the key exists; a missing
        // key falls through and shows the raw text.
        string translation = "";

        if (_localize != null && myEvent.IsTranslationKey &&
            LocalizationManager.TryGetTranslation(myEvent.Text, out translation))
        {
            // Clearing first stops parameters from a previous term from carrying over into the new
            // one.
            _paramsManager.ClearParameters();

            if (_paramsManager != null && myEvent.TranslationParameters != null)
            {
                foreach (var item in myEvent.TranslationParameters)
                {
                    // Entries with a null item, empty key or empty value are skipped.
                    if (item != null && !string.IsNullOrEmpty(item.Key) && !string.IsNullOrEmpty(item.Value))
                    {
                        _paramsManager.SetParameterValue(item.Key, item.Value);
                    }
                }
            }

            _localize.SetTerm(myEvent.Text);
        }
        else
        {
            _text.text = myEvent.Text;
        }

        // The colour is applied in both branches, so a plain-text tooltip also takes the event's
        // colour.
        _text.color = myEvent.Color;
        
        gameObject.SetActive(true);
    }

    private void SetIcon(SetTooltipIconEvent myEvent)
    {
        // Only Icon-type panels react; the panel is hidden first, so a null sprite leaves it
        // hidden.
        if (TooltipType.Icon != _type) return;
        
        gameObject.SetActive(false);

        if (myEvent.Icon == null)
        {
            return;
        }
        
        gameObject.SetActive(true);
        _icon.sprite = myEvent.Icon;
    }

    private void LockToolTips(LockToolTipsEvent myEvent)
    {
        _locked = myEvent.Locked;
    }
}

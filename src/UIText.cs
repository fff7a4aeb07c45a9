/*
 * Shows the translation of _textKey on this object's Text component. Awake caches the Text before
 * OnEnable uses it; the text refreshes on enable and on every LanguageChangedEvent until the
 * component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class UIText : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private LanguageManager _languageManager;
    [SerializeField] private string _textKey = "";
    private Text _text;

    void Awake()
    {
        _text = GetComponent<Text>();
    }

    void OnEnable()
    {
        _signalBus.Subscribe<LanguageChangedEvent>(ChangeText);
        ChangeText();
    }

    void OnDisable()
    {
        _signalBus.Unsubscribe<LanguageChangedEvent>(ChangeText);
    }

    void ChangeText()
    {
        _text.text = _languageManager.GetString(_textKey);
    }
}

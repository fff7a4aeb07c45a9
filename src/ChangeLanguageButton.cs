/*
 * Makes a Button on the same GameObject switch the game to the language chosen in the inspector,
 * by adding a click listener in Start that calls LanguageManager.ChangeLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ChangeLanguageButton : MonoBehaviour
{
    [SerializeField] private Languages _language = Languages.ENGLISH;
    [Inject] private LanguageManager _languageManager;

    private void Start()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(() => { _languageManager.ChangeLanguage(_language); });
    }
}

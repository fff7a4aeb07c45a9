/*
 * Keeps the "ShelterName" PlayerPref in step with an input field. Each enable resets the field to
 * the localized default name and saves it. ValueChanged saves each edit and puts the default back
 * when the field is emptied.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class AnimalShelterNameOnStartController : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField _inputFiled;

    private string _nameKey = "ShelterName";

    private void OnEnable()
    {
        _inputFiled.text = LocalizationManager.GetTranslation(TranslationKeys.DefaultShelterName);

        PlayerPrefs.SetString(_nameKey, _inputFiled.text);
    }

    public void ValueChanged()
    {
        if (string.IsNullOrEmpty(_inputFiled.text))
        {
            _inputFiled.text = LocalizationManager.GetTranslation(TranslationKeys.DefaultShelterName);
        }
        PlayerPrefs.SetString(_nameKey, _inputFiled.text);
    }
}

/// <summary>
/// Key and value pair that fills a curly-bracket placeholder in a translated string.
/// </summary>
public class TranslationParameter
{
    /// <summary>
    /// A key corresponding to a phrase or text referenced in the translation with curly brackets.
    /// </summary>
    public string Key = "";

    /// <summary>
    /// A value to which the Key will correspond when referenced in the main translation.
    /// </summary>
    public string Value = "";

    /// <summary>
    /// Creates a new string pair to be translated in curly brackets in either another string or in a translation.
    /// </summary>
    /// <param name="key">A key corresponding to a phrase or text referenced in the translation with curly brackets.</param>
    /// <param name="value">A value to which the Key will correspond when referenced in the main translation.</param>
    public TranslationParameter(string key, string value)
    {
        Key = key;
        Value = value;
    }

    /// <summary>
    /// Creates a new string pair to be translated in curly brackets in either another string or in a translation.
    /// </summary>
    /// <param name="key">A key corresponding to a phrase or text referenced in the translation with curly brackets.</param>
    /// <param name="value">A value to which the Key will correspond when referenced in the main translation.</param>
    public TranslationParameter(string key, int value)
    {
        Key = key;
        // Integer values are stored as their string form, so later use sees only text.
        Value = value.ToString();
    }

    /// <summary>
    /// Creates a copy of the given key-value pair.
    /// </summary>
    /// <param name="translationParameter">A given key-value pair.</param>
    public TranslationParameter(TranslationParameter translationParameter)
    {
        // Copies the two strings, so later changes to either parameter's fields do not affect the
        // other.
        Key = translationParameter.Key;
        Value = translationParameter.Value;
    }

    /// <summary>
    /// Auto-translates the given value (can be in curly brackets or not at all).
    /// </summary>
    /// <param name="parameters">Multiple values to be translated in curly brackets.</param>
    public void TranslateValue(params TranslationParameter[] parameters)
    {
        // Replaces Value with its translation, with the given parameters filled in, so repeated
        // calls translate the already translated text again.
        Value = TranslationKeys.Translate(Value, parameters);
    }
}

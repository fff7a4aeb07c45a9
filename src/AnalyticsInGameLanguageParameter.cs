/// <summary>
/// Parameter named inGameLanguage that carries the given language string as its value.
/// </summary>
public class AnalyticsInGameLanguageParameter : AnalyticsParameter
{
    public AnalyticsInGameLanguageParameter(string language)
    {
        ParameterName = "inGameLanguage";
        Value = language;
    }
}

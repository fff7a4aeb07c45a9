/// <summary>
/// Parameter named systemLanguage that carries the given language string as its value.
/// </summary>
public class AnalyticsSystemLanguageParameter : AnalyticsParameter
{
    public AnalyticsSystemLanguageParameter(string language)
    {
        ParameterName = "systemLanguage";
        Value = language;
    }
}

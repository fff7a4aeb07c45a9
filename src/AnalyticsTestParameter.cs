/// <summary>
/// Parameter named testParameter that holds the given bool, boxed, as its value.
/// </summary>
public class AnalyticsTestParameter : AnalyticsParameter
{
    public AnalyticsTestParameter(bool parameterValue)
    {
        ParameterName = "testParameter";
        Value = parameterValue;
    }
}

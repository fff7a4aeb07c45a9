/// <summary>
/// Parameter named sessionTimeValue that holds the given float time, boxed, as its value.
/// </summary>
public class AnalyticsSessionTimeParameter : AnalyticsParameter
{
    public AnalyticsSessionTimeParameter(float time)
    {
        ParameterName = "sessionTimeValue";
        Value = time;
    }
}

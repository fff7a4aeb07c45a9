/// <summary>
/// Parameter named petsAdoptedNumber that holds the given int, boxed, as its value.
/// </summary>
public class AnalyticsPetsAdoptedNumberParameter : AnalyticsParameter
{
    public AnalyticsPetsAdoptedNumberParameter(int petNumber)
    {
        ParameterName = "petsAdoptedNumber";
        Value = petNumber;
    }
}

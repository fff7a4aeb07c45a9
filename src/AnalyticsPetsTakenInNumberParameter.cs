/// <summary>
/// Parameter named petsTakenInNumber that holds the given int, boxed, as its value.
/// </summary>
public class AnalyticsPetsTakenInNumberParameter : AnalyticsParameter
{
    public AnalyticsPetsTakenInNumberParameter(int petNumber)
    {
        ParameterName = "petsTakenInNumber";
        Value = petNumber;
    }
}

/// <summary>
/// Parameter named putPetInWashingStationNumber that holds the given int count as its value.
/// </summary>
public class AnalyticsPutPetInWashingStationNumberParameter : AnalyticsParameter
{
    public AnalyticsPutPetInWashingStationNumberParameter(int petNumber)
    {
        ParameterName = "putPetInWashingStationNumber";
        Value = petNumber;
    }
}

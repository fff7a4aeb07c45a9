/// <summary>
/// Disease payloads: one names the healed Disease, the other carries no data and signals only by
/// its type.
/// </summary>
public class DiseaseHealedEvent
{
    public Disease Disease;
}

public class HealAllDiseasesOffAllAnimalsEvent
{
}

/// <summary>
/// Tracks one level of a value, with separate thresholds for turning on and off. Reaching
/// ActivateThreshold sets both Unlocked and Active. Unlocked then stays set, while Active clears
/// once the value drops below DeactivateThreshold. For example, with thresholds 10 and 5, a value
/// of 7 leaves Active unchanged. The single-threshold constructor uses one value for both.
/// </summary>
public class StatusLevel
{
    public int Level { get; private set; }
    public bool Active { get; private set; }
    public bool Unlocked { get; private set; }

    public float ActivateThreshold { get; private set; }
    public float DeactivateThreshold { get; private set; }

    public StatusLevel(int level, float threshold)
    {
        Setup(level, threshold, threshold);
    }

    public StatusLevel(int level, float activateThreshold, float deactivateThreshold)
    {
        Setup(level, activateThreshold, deactivateThreshold);
    }

    public void Update(float currentValue)
    {
        if (currentValue >= ActivateThreshold)
        {
            Unlocked = true;
            Active = true;
        }

        if (currentValue < DeactivateThreshold)
        {
            Active = false;
        }
    }

    private void Setup(int level, float activateThreshold, float deactivateThreshold)
    {
        ActivateThreshold = activateThreshold;
        DeactivateThreshold = deactivateThreshold;
        Level = level;
        Unlocked = false;
    }
}

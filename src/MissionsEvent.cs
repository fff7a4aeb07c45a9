/// <summary>
/// Two empty classes and one class holding a Pause flag.
/// </summary>
public class PlayDogMissionEvent { }
public class PlayCatMissionEvent { }
public class ToggleMissionsEvent
{
    public bool Pause;
}

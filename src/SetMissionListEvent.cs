/// <summary>
/// Holds a single MissionType value in a public field.
/// </summary>
public class SetMissionListEvent
{
   public MissionType MissionType;
}

/// <summary>
/// Has no members, so only its type carries the signal.
/// </summary>
public class VetBuildEvent
{
}

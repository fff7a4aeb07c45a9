/// <summary>
/// Has no members, so only its type carries meaning.
/// </summary>
public class ShelterShutDown
{
}

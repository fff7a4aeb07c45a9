/// <summary>
/// Payload naming the AnimalInfo a pet event concerns; Animal stays null unless the sender sets it.
/// </summary>
public class AnimalPetEvent
{
    public AnimalInfo Animal;
}

/// <summary>
/// Signal payloads carrying the leash or animal handed to a human.
/// </summary>
public class PassDogToHumanEvent
{
    public Leash Leash;
}

public class PassAnimalToHumanWithoutLeashEvent {
    public AnimalInfo AnimalInfo;
}

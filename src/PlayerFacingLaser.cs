/// <summary>
/// Payloads for moving to another shelter, laser play, prologue and new-game signals, adoption
/// summaries, ad updates, errors and shelter renaming. Each shelter-name class has only a
/// constructor that takes the name. Every instance therefore stores the passed name, which replaces
/// the field initializer.
/// </summary>
public class PlayerMoveToOtherShelterEvent
{
    public ShelterName ShelterName;
}

public class PlayLaserWithAnimalEvent
{
    public AnimalInfo Animal;
}

public class PrologueFinishedEvent
{
}

public class NewGameStartedEvent
{
}

public class AdoptionSummaryEvent
{
    public Human Human;
}

public class AdsUpdatedEvent
{
    public AnimalInfo Animal; //Animal, which ads was updated
}

public class ErrorOccurredEvent
{
}

public class UpdateShelterNameEvent
{
    public string Name = "";

    public UpdateShelterNameEvent(string name)
    {
        this.Name = name;
    }
}

public class ShelterNameUpdatedEvent
{
    public ShelterNameUpdatedEvent(string name)
    {
        this.Name = name;
    }

    public string Name = "";
}

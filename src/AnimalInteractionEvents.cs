/// <summary>
/// Payload classes that each name one AnimalInfo, some with a flag or an IUsableByAnimal action.
/// Only ToggleAnimalAgentEvent sets a non-default value: its Toggle starts true, while
/// ToggleFreeWillEvent's Toggle starts false.
/// </summary>
public class ToggleFreeWillEvent
{
    public AnimalInfo AnimalInfo;
    public bool Toggle;
}

public class StopAnimalInteractionEvent
{
    public AnimalInfo AnimalInfo;
}

public class ForceStopAnimalInteractionEvent
{
    public AnimalInfo AnimalInfo;
}

public class AddAnimalActionEvent
{
    public AnimalInfo AnimalInfo;
    public IUsableByAnimal Action;
}

public class ToggleAnimalAgentEvent
{
    public AnimalInfo AnimalInfo;
    public bool Toggle = true;
}

public class AnimalDroppedEvent
{
    public AnimalInfo AnimalInfo;
}

public class AnimalPickedUpEvent
{
    public AnimalInfo AnimalInfo;
}

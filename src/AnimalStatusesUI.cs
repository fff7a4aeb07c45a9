//in AnimalStatuses UI are 2 separate device UI's I recommend searching for ToggleAnimalStatusesUIEvent everywhere
public class PassAnimalToStatusesControllerEvent
{
    /// <summary>
    /// ShowAdditionalTooltip defaults to true, so it must be set false explicitly to suppress the
    /// tooltip.
    /// </summary>
    public AnimalInfo AnimalInfo;
    public bool ShowAdditionalTooltip = true;
    //does player look at animal even is active -> hide UI when player doesn't looking, and show when player is looking
}
public class NotLookingAtAnimalEvent
{
}

public class ShowAnimalStatusesEvent
{
}

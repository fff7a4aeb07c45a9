//in AnimalStatuses UI -> AnimalStatusesUI are 2 separate device UI's I recommend searching for HideAnimalStatusesUIEvent everywhere
public class HideAnimalStatusesUIEvent { }

public class ToggleAnimalStatusesUIEvent
{
    /// <summary>
    /// Active defaults to true, so a plain instance shows the statuses UI.
    /// </summary>
    public bool Active = true;
}

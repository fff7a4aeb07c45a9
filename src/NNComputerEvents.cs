/// <summary>
/// Refresh signals for device lists, plus a deleted adoption offer identified by a human's email
/// key. AnimateList is true through both its initializer and the constructor's default, so a bare
/// new call animates.
/// </summary>
public class UpdateListsOfAnimalsToAdoptInDevicesEvent
{
    public UpdateListsOfAnimalsToAdoptInDevicesEvent(bool animateList = true)
    {
        AnimateList = animateList;
    }

    public bool AnimateList = true;
}

public class UpdateListsOfAdoptedAnimalsEvent
{
}

public class UpdateListsOfEmailsEvent
{
}

public class AdoptionOfferDeletedEvent
{
    public string HumansEmailKey;
}

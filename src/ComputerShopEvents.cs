/// <summary>
/// Payload classes for shop, email, adoption and cart actions, carrying item IDs, lock flags, an
/// AnimalInfo, an AdoptedAnimalInfo, or a photo with its frame ID. Three flags start true rather
/// than false: Show here, Lock in ToggleModulesEvent and ClearList in ToggleHumansEvent. An event
/// created without setting them therefore shows, locks or clears. UpdateCartEvent carries no data.
/// </summary>
public class ShowHideItemsByIDInShopEvent
{
    public ItemID ID;
    public bool Show = true;
}

public class ToggleModulesEvent
{
    public ItemID ID;
    public bool Lock = true;
}

public class ToggleLockEmailAnswersEvent
{
    public bool Toggle;
}

public class ToggleLockEmailDeleteEvent
{
    public bool Lock;
}

public class ToggleLockPuttingToAdoptEvent
{
    public bool Lock;
}

public class ToggleHumansEvent
{
    public bool Lock;
    public bool ClearList = true;
}

public class ForceHumanAnswerEvent
{
    public bool NoTraits;
}

public class UpdateCartEvent
{
}

public class ShowMoreInfoEvent
{
    public AnimalInfo AnimalInfo;
}

public class OfferForAdoptionEvent
{
    public AdoptedAnimalInfo AdoptedAnimalInfo;
}

public class AddPhotoToFrameOrderHolderEvent
{
    public PhotoInfo Photo;
    public ItemID FrameID;
}

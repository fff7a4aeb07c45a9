/// <summary>
/// Payloads for the photo list, computer messages, photo selection, offering an adopted animal,
/// image waiting state and photo printing. ItsError starts false, so a message counts as non-error
/// unless flagged.
/// </summary>
public class UpdateListOfPhotosEvent { }

public class SendComputerMessageEvent
{
    public string Message;
    public bool ItsError = false;
}

public class SendSelectedPhotoEvent
{
    public PhotoInfo Photo;
}

public class PassSelectedAdoptedAnimalToOfferForAdoptionScreenEvent
{
    public AdoptedAnimalInfo Animal;
}

public class WaitingForImageComputerEvent
{
    public bool IsWaiting;
}

public class PrintPhotoEvent
{
    public PhotoInfo Photo;
}

/// <summary>
/// Two classes with the same shape, each holding one SoundID.
/// </summary>
public class PlayPickUpEvent
{
    public SoundID SoundID;
}

public class PlayDropEvent
{
    public SoundID SoundID;
}

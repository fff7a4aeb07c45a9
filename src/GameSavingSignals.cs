/// <summary>
/// SaveGameEvent carries an IgnorePhotos flag; the other four classes are empty.
/// </summary>
public class SaveGameEvent
{
    public bool IgnorePhotos;
}

public class SaveHorseFreeRunEvent{}
public class PrepareEQToSaveEvent{}
public class PrepareDLCBuildings{}
public class LoadGameplaySettings{}

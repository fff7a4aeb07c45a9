/// <summary>
/// Settings payloads: a cleanliness query with a shelter name and a FloatCallback named
/// AddCageCleanliness, data-free refresh, default, load and save signals, and an int shadow quality
/// level.
/// </summary>
public class GetWholeCageCleanlinessEvent
{
    public ShelterName ShelterName;
    public FloatCallback AddCageCleanliness;
}

public class RefreshSettingsEvent { }
public class LoadDefaultSettingsEvent { }
public class LoadSettingsEvent { }
public class SaveSettingsEvent { }
public class ChangeShadowQualitySettingsEvent { public int QualityLevel; }

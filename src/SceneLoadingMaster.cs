/// <summary>
/// Payloads naming a scene to load asynchronously and turning a static loading screen on or off.
/// </summary>
public class LoadSceneAsyncEvent
{
    public string SceneName;
}

public class ToggleStaticLoadingScreenEvent
{
    public bool Enable;
}

/// <summary>
/// Saved as int in SaveData.CurrentScene; Constants.GetSceneName maps each value to its scene.
/// </summary>
public enum SceneName
{
    Main,
    MainMenu,
    HorseRiding,
    Park,
    Intro
}

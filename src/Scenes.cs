/// <summary>
/// Scene name strings whose values match what Constants.GetSceneName returns for the same scenes.
/// </summary>
public static class Scenes
{
    public static string MainMenu => "Main Menu";
    public static string Main => nameof(Main);
    public static string Intro => nameof(Intro);
    public static string HorseRiding => "Free Run Horse Map";
}

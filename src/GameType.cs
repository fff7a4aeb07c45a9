/// <summary>
/// Which edition of the game is running: full, prologue, demo or beta.
/// </summary>
public enum GameType
{
    Full,
    Prologue,
    Demo,
    Beta
}

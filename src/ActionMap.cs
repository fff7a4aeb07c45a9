/// <summary>
/// The names are the input asset's action map names: InputController switches maps by
/// ToString().
/// </summary>
public enum ActionMap
{
    Player,
    UI,
    Console
}

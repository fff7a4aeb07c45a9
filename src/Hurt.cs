/// <summary>
/// Disease that adds nothing to the base medicine and healing behavior.
/// </summary>
public class Hurt : Disease { }

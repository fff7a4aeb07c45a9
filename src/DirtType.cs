/// <summary>
/// Five dirt kinds, from plain Dirt to Rubbish, numbered 0 to 4.
/// </summary>
public enum DirtType
{
    Dirt,
    Poop,
    Urine,
    Puddle,
    Rubbish
}

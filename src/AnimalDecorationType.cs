/// <summary>
/// Animal decoration kinds; Default is the only member, with value 0.
/// </summary>
public enum AnimalDecorationType
{
    Default
}

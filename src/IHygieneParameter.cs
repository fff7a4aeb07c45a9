/// <summary>
/// One part of an animal that gets dirty (body, mane, tail). Hygiene runs 0..100 and Wage is its
/// weight in the animal's overall hygiene.
/// </summary>
public interface IHygieneParameter
{
    string GUID { get; set; }
    float Wage { get; set; }
    float Hygiene { get; set; }
    bool Enabled { get; }
    Interaction WashMeTooltip { get; }

    void SetHygiene(float hygiene);
    void LoadHygiene(float hygiene);
    float UpdateHygieneImmediately(float decreaseStrength);
    float UpdateHygienePerFrame(float decreaseStrength);
    bool IsClean();
}

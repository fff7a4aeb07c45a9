/// <summary>
/// Saved as int, and the names are part of localisation keys (TranslationKeys.DiseaseVetPrefix).
/// </summary>
public enum Diseases
{
    Wound,
    Skin,
    Tick
}

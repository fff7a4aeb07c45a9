/// <summary>
/// Disease that adds nothing beyond the base class's medicine and healing cycle.
/// </summary>
public class DiseaseDehydration : Disease { }

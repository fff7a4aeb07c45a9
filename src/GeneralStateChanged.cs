/// <summary>
/// The animal's needs after a change; lossOrGain tells whether they went down or up.
/// </summary>
public delegate void GeneralStateChanged(float hunger, float thirsty, float bladder, float fun, float hygiene, float health, bool lossOrGain);

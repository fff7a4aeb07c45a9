/*
 * Holds one hygiene value for an animal body, lowers it either by a rate scaled by frame time or
 * by a fixed amount, and clamps it to 0–100 after each decrease.
 */
using UnityEngine;

public class BaseAnimalHygieneParameter : MonoBehaviour, IHygieneParameter
{
    [SerializeField]
    float _cleanTreshold = 90;
    [SerializeField]
    public float Hygiene {  get; set; }

    public float Wage { get; set; } = 5;

    public Interaction WashMeTooltip => null;

    public string GUID { get; set; } = "Body";

    public bool Enabled => true;

    public void SetHygiene(float hygiene)
    {
        Hygiene = hygiene;
    }

    public float UpdateHygienePerFrame(float decreaseStrength)
    {
        Hygiene -= decreaseStrength * Time.deltaTime;
        Hygiene = Mathf.Clamp(Hygiene, 0, 100);
        return Hygiene;
    }

    public float UpdateHygieneImmediately(float decreaseStrength)
    {
        Hygiene -= decreaseStrength;
        Hygiene = Mathf.Clamp(Hygiene, 0, 100);

        return Hygiene;
    }

    public void LoadHygiene(float hygiene)
    {
        Hygiene = hygiene;
    }

    public bool IsClean()
    {
        // The comparison is strict: with the default threshold of 90, a hygiene of exactly 90 is
        // not clean.
        return Hygiene > _cleanTreshold;
    }

}

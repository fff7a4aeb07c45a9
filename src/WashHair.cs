/*
 * Holds a hygiene value for one body part that decays and stays within 0..100, and notifies
 * OnHygieneUpdate after each decrease. The part counts as clean only above _cleanTreshold.
 */
using System;
using UnityEngine;

public class WashHair : MonoBehaviour, IHygieneParameter
{
    [SerializeField] string _guid;
    [SerializeField] float _cleanTreshold = 90;
    [SerializeField] Interaction _washMeTooltip = new Interaction();

    public string GUID
    {
        get => _guid;
        set => _guid = value;
    }

    [field: SerializeField, ReadOnly] public float Hygiene { get; set; }
    public float Wage { get; set; } = 1f;
    public FloatCallback OnHygieneUpdate { get; set; }
    public Interaction WashMeTooltip => _washMeTooltip;
    public bool Enabled => true;

    /// <summary>
    /// Editor hook that assigns a new GUID only when the field is empty, so a stored GUID is kept.
    /// </summary>
    void OnValidate()
    {
        if (string.IsNullOrEmpty(_guid))
            _guid = Guid.NewGuid().ToString();
    }

    public void SetHygiene(float hygiene)
    {
        Hygiene = hygiene;
    }

    public void LoadHygiene(float hygiene)
    {
        Hygiene = hygiene;
    }

    /// <summary>
    /// Decays at decreaseStrength per second: strength 10 over a 0.1 second frame lowers hygiene by
    /// 1.
    /// </summary>
    public float UpdateHygienePerFrame(float decreaseStrength)
    {
        Hygiene -= decreaseStrength * Time.deltaTime;
        Hygiene = Mathf.Clamp(Hygiene, 0f, 100f);
        OnHygieneUpdate?.Invoke(Hygiene);
        return Hygiene;
    }

    public float UpdateHygieneImmediately(float decreaseStrength)
    {
        Hygiene -= decreaseStrength;
        Hygiene = Mathf.Clamp(Hygiene, 0f, 100f);
        OnHygieneUpdate?.Invoke(Hygiene);
        return Hygiene;
    }

    public bool IsClean() => Hygiene > _cleanTreshold;
}

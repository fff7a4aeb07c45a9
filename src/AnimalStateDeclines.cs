/*
 * Per-species rates for how each need changes, stored as a ScriptableObject asset and exposed
 * read-only; AnimalSetting returns one of these per species.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimalStateDeclines : ScriptableObject
{
    [Header("Decline Values")]
    [SerializeField] private float _hungerDecline = 1f;
    [SerializeField] private float _thirstDecline = 1f;
    [SerializeField] private float _bladderDecline = .5f;
    [SerializeField] private float _funDecline = 2;
    [SerializeField] private float _hygieneDecline = .1f;
    /// <summary>
    /// Negative by default, unlike the positive declines; the sign set in the asset is passed
    /// through unchanged.
    /// </summary>
    [SerializeField] private float _healthRegeneration = -.03f;
    [SerializeField] private float _trustinessDecline = .03f;

    public float HungerDecline => _hungerDecline;
    public float ThirstDecline => _thirstDecline;
    public float BladderDecline => _bladderDecline;
    public float FunDecline => _funDecline;
    public float HygieneDecline => _hygieneDecline;    
    public float HealthRegeneration => _healthRegeneration;  
    public float TrustinessDecline => _trustinessDecline;
}

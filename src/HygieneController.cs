/*
 * Combines an animal's hygiene parameters into one weighted score, and saves, loads, decays or
 * sets them together. Injection fills the list from every IHygieneParameter under the animal,
 * inactive ones included. It also sums their weights into _wholeWage, which both the score and
 * UpdateHygiene divide by. Parameters are keyed by GUID for saving.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.Serialization;
using UnityEngine;
using Zenject;

[System.Serializable]
public class HygieneController
{
    [Inject] private readonly AnimalInfo _animal;
    
    [OdinSerialize]
    public List<IHygieneParameter> HygieneParameters = new List<IHygieneParameter>();

    private float _wholeWage;

    [Inject]
    private void Initialize()
    {
        HygieneParameters = _animal.GetComponentsInChildren<IHygieneParameter>(true).ToList();
        _wholeWage = 0f;
        HygieneParameters.ForEach(param => _wholeWage += param.Wage);
    }

    public Dictionary<string, float> CollectData()
    {
        Dictionary<string, float> data = new ();
        
        // Dictionary.Add throws if two parameters share a GUID.
        HygieneParameters.ForEach(param => data.Add(param.GUID, param.Hygiene));
        
        return data;
    }
    
    /// <summary>
    /// Weighted mean of the enabled parameters over the total weight of all of them, so disabled
    /// ones still count in the divisor. For example, weights 1 and 3 with hygiene 80 and 40 give
    /// (80 + 120) / 4 = 50. With zero total weight the score is 100.
    /// </summary>
    public float GetWholeHygiene()
    {
        var temp = 0f;
        foreach (var param in HygieneParameters)
        {
            if (param.Enabled)
                temp += (param.Hygiene * param.Wage);
        }

        if (_wholeWage == 0f) return 100f;

        temp /= _wholeWage;

        return temp;
    }

    public void LoadData(Dictionary<string, float> data)
    {
        if (data == null) return;
        if (data.Count == 0) return;
        foreach (var hygieneData in data)
        {
            // Keys that match no parameter's GUID are skipped.
            var hygieneParameter = HygieneParameters.Find((param) => param.GUID == hygieneData.Key);
            hygieneParameter?.LoadHygiene(hygieneData.Value);
        }
    }

    public float UpdateHygiene(float decreaseStrength)
    {
        foreach (var param in HygieneParameters)
        {
            // Each parameter gets a share of the decrease by weight, so strength 10 with weights 1
            // and 3 gives 2.5 and 7.5.
            param.UpdateHygieneImmediately(decreaseStrength * param.Wage / _wholeWage);
        }
        return GetWholeHygiene();
    }

    public void SetHygiene(float value)
    {
        foreach (var param in HygieneParameters)
        {
            param.SetHygiene(value);
        }
    }
}

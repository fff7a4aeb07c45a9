/*
 * Picks diseases for an animal from per-type weighted lists set in the inspector. Both public
 * methods first map the AnimalType to its list through GetDiseasesList. One then draws a disease
 * at random in proportion to the weights, and the other searches for a given Diseases value. An
 * unmapped animal type gives a null list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DiseasesDatabase
{
    [SerializeField] private List<WagedDisease> _dogDiseases;
    [SerializeField] private List<WagedDisease> _catDiseases;

    [SerializeField] private List<WagedDisease> _puppiesDiseases;
    [SerializeField] private List<WagedDisease> _kittensDiseases;

    [SerializeField] private List<WagedDisease> _horseDiseases;

    public Disease GetRandomDisease(AnimalType animalType)
    {
        return GetRandomDisease(GetDiseasesList(animalType));
    }
    
    public Disease GetSpecifiedDisease(AnimalType animalType, Diseases diseaseType)
    {
        return GetSpecifiedDisease(GetDiseasesList(animalType), diseaseType);
    }

    /// <summary>
    /// A null list, from an unmapped animal type, returns null. An empty list also ends in null
    /// because the second loop never runs.
    /// </summary>
    private Disease GetRandomDisease(List<WagedDisease> diseases)
    {
        if (diseases == null)
        {
            return null;
        }
        
        var wageSum = 0f;
        for (int i = 0; i < diseases.Count; i++)
        {
            wageSum += diseases[i].Wage;
        }

        var accumulatedWage = 0f;
        // Draws a point in [0, wageSum] and walks the running total until it reaches that point.
        // With wages 50, 30 and 20, a draw of 65 passes 50, stops at 80 and returns the second
        // disease. If every wage is 0, the point is 0 and the first entry is returned.
        var randomWagePoint = Random.Range(0, wageSum);
        for (int i = 0; i < diseases.Count; i++)
        {
            accumulatedWage += diseases[i].Wage;
            if (accumulatedWage >= randomWagePoint)
            {
                return diseases[i].Disease;
            }
        }
        
        return null;
    }
    
    private Disease GetSpecifiedDisease(List<WagedDisease> diseases, Diseases disease)
    {
        // Returns the first entry whose DiseaseType matches and logs and skips null entries. With
        // no match it logs and returns null.
        for (int i = 0; i < diseases.Count; i++)
        {
            if (diseases[i] == null || diseases[i].Disease == null)
            {
                Debug.LogError($"There is null in cat disease database");
                continue;
            }

            if (diseases[i].Disease.DiseaseType == disease)
            {
                return diseases[i].Disease;
            }
        }

        Debug.LogError($"Disease of name {disease.ToString()} is null");
        return null;
    }

    private List<WagedDisease> GetDiseasesList(AnimalType animalType)
    {
        switch (animalType)
        {
            case AnimalType.Dog:
                return _dogDiseases;
            case AnimalType.Cat:
                return _catDiseases;
            case AnimalType.Puppy:
                return _puppiesDiseases;
            case AnimalType.Kitten:
                return _kittensDiseases;
            case AnimalType.Horse:
                return _horseDiseases;
            default:
                return null;
        }
    }

    [System.Serializable]
    private class WagedDisease
    {
        public Disease Disease;
        /// <summary>
        /// Relative weight for the random draw, kept within 0 to 100 in the inspector.
        /// </summary>
        [Range(0f, 100f)] public float Wage = 50f;
    }
}

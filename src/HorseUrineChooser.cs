/*
 * Picks which urine prefab to spawn under a horse. Inside a known cage it returns hay urine when
 * the cage reports the spot clean, and moppable urine otherwise. Outside a cage, the terrain under
 * the animal decides between moppable and soakable urine.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorseUrineChooser : MonoBehaviour, IUrineChooser
{
    [SerializeField] private GameObject _moppableUrine;
    [SerializeField] private GameObject _soakableUrine;
    [SerializeField] private GameObject _hayUrine;
    
    [SerializeField] private List<TerrainType> _moppableTerrainTypes;

    private TerrainChecker _terrainChecker;
    
    public void Awake()
    {
        _terrainChecker = new TerrainChecker();
    }
    
    public GameObject GetUrine(AnimalInfo animal)
    {
        // Both conditions are needed; a horse flagged inside a cage but with no cage reference
        // falls through to the terrain check.
        if (animal.AnimalCageInfo.IsInsideCage && animal.AnimalCageInfo.MyCage != null)
        {
            if (IsHayInThePlace(animal))
                return _hayUrine;
            
            return _moppableUrine;
        }
        
        TerrainType terrainType = _terrainChecker.GetTerrainType(animal.transform);
                
        if (_moppableTerrainTypes.Contains(terrainType))
        {
            return _moppableUrine;
        }
                
        return _soakableUrine;
    }

    public bool IsHayInThePlace(AnimalInfo animal)
    {
        if (animal.AnimalCageInfo.MyCage == null)
            return false;
        
        // Returns true when the cage reports no dirt at the horse's position, using 0.2f as the
        // second argument.
        return !animal.AnimalCageInfo.MyCage.IsDirtyInPlace(animal.transform.position, 0.2f);
    }
}

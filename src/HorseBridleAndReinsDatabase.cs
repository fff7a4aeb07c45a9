/*
 * Stores bridle and reins meshes and materials for each pairing of bridle type and horse body type
 * in an editor-made asset, and looks up one entry by both types.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class BridleAndReins
{
    public BridleType BridleType;
    
    public HorseBodyType HorseBodyType;
    
    public Mesh BridleMesh;
    
    public Material BridleMaterial;
    
    public Mesh ReinsMesh;
    
    public Material ReinsMaterial;

    /// <summary>
    /// Sets every field except BridleType, which keeps its default enum value for objects built
    /// this way.
    /// </summary>
    public BridleAndReins(HorseBodyType bodyType, Mesh bridleMesh, Material bridleMaterial, Mesh reinsMesh, Material reinsMaterial)
    {
        HorseBodyType = bodyType;
        BridleMesh = bridleMesh;
        BridleMaterial = bridleMaterial;
        ReinsMesh = reinsMesh;
        ReinsMaterial = reinsMaterial;
    }
}

[CreateAssetMenu(fileName = "Horse Bridle And Reins Database", menuName = "Scriptable Object/Horse Bridle And Reins Database")]
public class HorseBridleAndReinsDatabase : ScriptableObject
{
    [field:SerializeField]
    public List<BridleAndReins> BridleAndReins { get; set; } = new List<BridleAndReins>();
    
    /// <summary>
    /// Keeps only entries of the given bridle type, Riding unless another is passed. It then
    /// returns the first entry with the body type, or null when none match.
    /// </summary>
    public BridleAndReins GetBridleAndReinsByBodyType(HorseBodyType bodyType, BridleType bridleType = BridleType.Riding)
    {
        return BridleAndReins.Where(x => x.BridleType == bridleType).ToList().Find(x => x.HorseBodyType == bodyType);
    }
}

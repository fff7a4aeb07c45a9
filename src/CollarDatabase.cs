/*
 * Asset holding collar definitions per breed and collar material lists per animal type.
 * GetCollarByBreed returns the first collar for a breed, and GetRandomCollarMaterial picks a
 * material at random.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Collar database", menuName = "Scriptable Object/Collar database")]
public class CollarDatabase : ScriptableObject
{
    [SerializeField]
    private List<Collar> _collars = new List<Collar>();

    [SerializeField] private List<CollarMaterials> _materials = new List<CollarMaterials>();

    public Collar GetCollarByBreed(AnimalsBreed breed)
    {
        // Returns null when no collar matches the breed.
        return _collars.Find(x => x.Breed == breed);
    }

    public Material GetRandomCollarMaterial(AnimalType type)
    {
        // A type with no entry throws NullReferenceException here. An empty material list makes
        // the next line index out of range.
        List<Material> materials = _materials.Find(x => x.AnimalType == type).Materials;
        return materials[UnityEngine.Random.Range(0, materials.Count)];
    }
}

/*
 * Caches world positions of the park terrain's trees and answers nearest-target queries by sorting
 * candidates by straight-line distance to a given point. Pee targets pit the nearest enabled
 * ObjectToPeeOn on this GameObject against the nearest tree, while sniff targets are trees only.
 */
using System.Linq;
using UnityEngine;

public class ParkBehavior : MonoBehaviour
{
    private Terrain _parkTerrain = null;
    private TerrainData _terrainData = null;
    private Vector3[] _treesPositions = null;

    private ObjectToPeeOn[] _objectsToPeeOn = { };
    
    private void Awake()
    {
        _parkTerrain = FindObjectOfType<Terrain>();
        // With no terrain found, the tree array stays null, so the queries below need a terrain to
        // be present.
        if (_parkTerrain == null)
        {
            return;
        }

        _terrainData = _parkTerrain.terrainData;
        _treesPositions = new Vector3[_terrainData.treeInstanceCount];
        InitTreesPositions();

        _objectsToPeeOn = GetComponents<ObjectToPeeOn>();
    }

    public Vector3 GetNearestTreePosition(Vector3 position)
    {
        // First needs at least one tree, and each call sorts every tree position.
        var treesPositions = _treesPositions.OrderBy(x => Vector3.Magnitude(position - x));
        return treesPositions.First();
    }

    public Vector3 GetNearestObjectToPeeOnPosition(Vector3 position)
    {

        var objToPeeOnPositions = new System.Collections.Generic.List<Vector3>();
        
        if (_objectsToPeeOn.Length > 0)
        {
            var nearestObject = _objectsToPeeOn.Where(x=>x.IsEnabled).OrderBy(x => Vector3.Magnitude(position - x.transform.position))
                .FirstOrDefault();
            
            if (nearestObject != null)
            {
                objToPeeOnPositions.Add(nearestObject.transform.position);
            }
        }

        // The nearest tree always competes with the object: for example, a tree 3 units away beats
        // an enabled object 5 units away.
        objToPeeOnPositions.Add(GetNearestTreePosition(position));

        var pos = objToPeeOnPositions.OrderBy(x => Vector3.Magnitude(position - x));
        return pos.First();
    }

    public Vector3 GetNearestObjectToSniffPosition(Vector3 position)
    {
        var treesPositions = _treesPositions.OrderBy(x => Vector3.Magnitude(position - x));
        return treesPositions.First();
    }
    
    private void InitTreesPositions()
    {
        for (int i = 0; i < _terrainData.treeInstances.Length; ++i)
        {
            // Tree positions are stored normalised to 0..1 of the terrain size, so scaling by size
            // and adding the terrain origin gives world space; for example, (0.5, 0, 0.25) on a
            // 200×50×100 terrain at the origin becomes (100, 0, 25).
            _treesPositions[i] = Vector3.Scale(_terrainData.treeInstances[i].position, _terrainData.size) + _parkTerrain.transform.position;
        }
    }
}

/*
 * Changes a wall's look across all child renderers. Select adds a highlight material as a second
 * slot, and Unselect keeps only the first shared material. ChangeMaterial cycles through
 * _wallMaterials while keeping the highlight.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
    [SerializeField] private Material _selectionMaterial;
    [SerializeField] private Material[] _wallMaterials;

    private int _currentMat = -1;
    
    private Renderer[] _walls;

    private void Start()
    {
        _walls = GetComponentsInChildren<Renderer>();
    }

    public void Select()
    {
        for (var i = 0; i < _walls.Length; i++)
        {
            _walls[i].materials = new [] { _walls[i].sharedMaterials[0], _selectionMaterial };
        }
    }

    public void Unselect()
    {
        for (var i = 0; i < _walls.Length; i++)
        {
            _walls[i].materials = new [] { _walls[i].sharedMaterials[0] };
        }
    }

    public void ChangeMaterial()
    {
        // _currentMat starts at -1, so the first call picks index 0. With three materials,
        // successive calls give 0, 1, 2 and then wrap back to 0.
        _currentMat++;
        _currentMat %= _wallMaterials.Length;
        
        for (var i = 0; i < _walls.Length; i++)
        {
            _walls[i].materials = new [] { _wallMaterials[_currentMat], _selectionMaterial };
        }
    }
}

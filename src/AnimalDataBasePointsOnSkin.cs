/*
 * Hands out an animal's skin-point bones so that a bone is held by one caller at a time. Both
 * lists start as the same set of bones. Taking a point removes its transform from the available
 * list, and GiveBackTransform re-adds a bone by its index in the full list.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class SkinPoint
{
    public Transform myTransform;
    public int id;

    public SkinPoint(Transform MyTransform, int ID)
    {
        myTransform = MyTransform;
        id = ID;
    }
}

public class AnimalDataBasePointsOnSkin : MonoBehaviour
{
    [Inject] private readonly AnimalInfo _animal;
    private List<Transform> _allTransforms = new();
    private List<Transform> _availableTransforms = new();

    private void Awake()
    {
        _allTransforms = _animal.Bones.GetCharacteristicBonesTransform(CharacteristicBoneName.SkinPoint);
        _availableTransforms = _animal.Bones.GetCharacteristicBonesTransform(CharacteristicBoneName.SkinPoint);
    }

    public SkinPoint GetSkinPointOfID(int id)
    {
        if (_allTransforms.Count == 0) return null;
        // id indexes the available list, which shrinks as points are taken, so the same id can
        // name a different bone on later calls.
        SkinPoint point = new(_availableTransforms[id], id);
        if (_availableTransforms.Contains(point.myTransform))
        {
            _availableTransforms.Remove(point.myTransform);
            return point;
        }
        return null;
    }

    public SkinPoint GetRandomTransform()
    {
        if (_availableTransforms.Count == 0) return null;
        int id = Random.Range(0, _availableTransforms.Count);
        return GetSkinPointOfID(id);
    }

    public void GiveBackTransform(int id)
    {
        if (!_availableTransforms.Contains(_allTransforms[id]))
            _availableTransforms.Add(_allTransforms[id]);
    }
}

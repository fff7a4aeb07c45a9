/*
 * Serializable pair of a characteristic bone name and its transform, created by BonesListAnimal
 * when a child's name matches an enum value.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacteristicBone
{
    public Transform Transform;
    public CharacteristicBoneName BoneName = CharacteristicBoneName.BreakPoint;

    public CharacteristicBone(CharacteristicBoneName name, Transform myTransform)
    {
        BoneName = name;
        Transform = myTransform;
    }
}

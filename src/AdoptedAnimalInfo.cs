/*
 * Serializable pairing of an AnimalInfo reference with an integer Id.
 */
using UnityEngine;

[System.Serializable]
public class AdoptedAnimalInfo
{
    public AnimalInfo AnimalInfo;
    public int Id;
}

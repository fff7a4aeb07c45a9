/*
 * Serializable list of materials for one animal type, starting empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CollarMaterials
{
    public AnimalType AnimalType;
    public List<Material> Materials = new List<Material>();
}

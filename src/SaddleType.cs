using System;
using UnityEngine;

/// <summary>
/// The saddle mesh that fits one horse body type.
/// </summary>
[Serializable]
public class SaddleType
{
    public HorseBodyType Type;
    public Mesh Mesh;
}

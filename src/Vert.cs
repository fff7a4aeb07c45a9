using System;
using UnityEngine;

/// <summary>
/// One mesh vertex as the compute shaders read it: three floats of position then two of UV
/// (20 bytes), so the field order must stay.
/// </summary>
[Serializable]
public struct Vert
{
    public Vector3 Position;
    public Vector2 UV;
}

using System;
using UnityEngine;

/// <summary>
/// One moving part of a piece of furniture: how far it turns per step (degrees, with optional
/// limits) and how it lifts between its lowest and highest point. The times are tween durations.
/// </summary>
[Serializable]
public class FurnitureSegment
{
    public GameObject SegmentObject;

    [Header("Rotation")]
    public bool IsRotatable;
    public float RotateX;
    public float RotateY;
    public float RotateXTime = 0.5f;
    public float RotateYTime = 0.5f;
    public bool HasMaxAngleX;
    public float minAngleX;
    public float maxAngleX;
    public bool HasMaxAngleY;
    public float minAngleY;
    public float maxAngleY;

    [Header("Lift")]
    public bool IsLiftable;
    public float LiftSpeed;
    public float LiftTime = 0.5f;
    public float LowestPoint;
    public float HighestPoint;
}

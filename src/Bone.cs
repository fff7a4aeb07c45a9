/*
 * Serializable entry for one skeleton transform, flagged for whether it may carry a bubble.
 */
using System;
using UnityEngine;

[Serializable]
public class Bone
{
    public Transform Transform;
    public bool Bubbleable = true;

    public Bone(Transform myTransform)
    {
        Transform = myTransform;
    }
}

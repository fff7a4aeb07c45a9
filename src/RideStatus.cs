/*
 * Pairs a saddle UI status with the sprite that the inspector assigns to it.
 */
using System;
using UnityEngine;

[Serializable]
public class RideStatus
{
    public SaddleUIStatus Status;
    public Sprite Sprite;
}

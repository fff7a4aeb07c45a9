/*
 * Payloads for entering, steering and leaving a camera usable mode, with a focus Transform, a held
 * Transform, an offset and a minimum distance.
 */
using UnityEngine;

public class EnterUsableModeEvent
{
    public Transform FocusPoint;
    public Transform Held;
    public Vector3 Offset = Vector3.zero;
    /// <summary>
    /// Starts at 1, while Offset starts at zero; FocusDir below starts at (1,1,1).
    /// </summary>
    public float MinDist = 1;
}

public class RotateCameraWhileUsableModeEvent
{
    public Vector3 FocusDir = Vector3.one;
}

public class ExitUsableModeEvent {  }

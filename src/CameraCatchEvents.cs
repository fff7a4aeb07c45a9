/*
 * Two data classes, each pairing a Camera with a LocationType value.
 */
using UnityEngine;

public class CameraPutOnTripodEvent
{
    public Camera Camera;
    public LocationType Location;
}

public class CameraTakenFromTripodEvent
{
    public Camera Camera;
    public LocationType Location;
}

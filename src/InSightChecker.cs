/*
 * Static helpers for a distance test and a view-cone test.
 */
using UnityEngine;

public static class InSightChecker
{
    public static bool IsInDist(Vector3 from, Vector3 to, float dist)
    {
        if (Vector3.Distance(from, to) < dist)
            return true;

        return false;
    }

    /// <summary>
    /// True when the point is nearer than sightDist in any direction, or lies within allowedAngle
    /// degrees of obj.forward; with the default sightDist of 0 only the angle test applies.
    /// </summary>
    public static bool SeeThePoint(Transform obj, Vector3 point, float allowedAngle, float sightDist = 0f)
    {
        var dirVector = point - obj.position;
        
        if (dirVector.magnitude < sightDist)
            return true;

        dirVector = dirVector.normalized;

        if (Vector3.Angle(obj.forward, dirVector) < allowedAngle)
            return true;

        return false;
    }
}

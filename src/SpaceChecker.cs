/*
 * Casts one ray forward from one unit above the source, up to dist, ignoring triggers. A hit on an
 * object tagged Player still counts as free space.
 */
using UnityEngine;


public class SpaceChecker
{
  // returns true if nothing but the player is in front
  public bool EnoughSpaceInFrontOfAnimal(Transform source, float dist = 1.3f)
  {
    RaycastHit hit;
    Vector3 vec = source.position + Vector3.up;
    Ray ray = new Ray(vec, source.forward);
    int layerMask = ~LayerMask.NameToLayer("Player");

    if (Physics.Raycast(ray, out hit, dist, layerMask, QueryTriggerInteraction.Ignore))
    {
      if (hit.collider.gameObject.CompareTag("Player"))
      {
        return true;
      }

      return false;
    }

    return true;
  }
}

/*
 * Holds a five-element RaycastHit array, allocated per instance, and an int HitsCount.
 */
using UnityEngine;

public class PlayerFocusEvent
{
   public RaycastHit[] hits = new RaycastHit[5];
   public int HitsCount;
}

/*
 * Deactivates the GameObject this component is on when Disable is called.
 */
using UnityEngine;

public class DisableSelf : MonoBehaviour
{
   public void Disable()
   {
      gameObject.SetActive(false);
   }
}

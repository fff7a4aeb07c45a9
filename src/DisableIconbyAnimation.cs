/*
 * Deactivates its own GameObject whenever DisableIcon is called.
 */
using UnityEngine;

public class DisableIconbyAnimation : MonoBehaviour
{
    public void DisableIcon() {
        gameObject.SetActive(false);
        }
}

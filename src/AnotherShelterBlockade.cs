/*
 * Marker component with no behaviour, searched for by BuildModeBuyButton.
 */
using UnityEngine;

public class AnotherShelterBlockade : MonoBehaviour
{
    public AnotherShelterBlockade()
    {
    }
}

/*
 * Component holding an inspector-set flag, true by default, exposed read-only as IsEnabled.
 */
using UnityEngine;

public class ObjectToPeeOn : MonoBehaviour
{
    public bool IsEnabled { get => isEnabled; }
    [SerializeField] private bool isEnabled = true;
}

/*
 * Defines an empty MonoBehaviour that can be attached to GameObjects but adds no behaviour.
 */
using UnityEngine;

public class LandingPad : MonoBehaviour
{
}

/*
 * Declares a subclass of Disease that adds no members of its own.
 */
using UnityEngine;

public class DisaeseMalnutrision : Disease
{
}

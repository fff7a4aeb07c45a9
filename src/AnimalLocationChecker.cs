/*
 * Declares an empty MonoBehaviour; the shown class has no members.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEditor;

public class AnimalLocationChecker : MonoBehaviour
{
}

/*
 * Declares an empty component type that has no members, and none of the imported namespaces is
 * used.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Zenject;

public class VirtualControllMouse : MonoBehaviour { }

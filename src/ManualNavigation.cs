/*
 * Sets the four navigation links of _target. Each direction uses its explicit object if one is
 * assigned, otherwise no link if that direction is disabled, otherwise Unity's automatic neighbor
 * search. This runs once in Start, and every frame when _update is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManualNavigation : MonoBehaviour
{
    [SerializeField] private Selectable _leftObject = default;
    [SerializeField] private Selectable _rightObject = default;
    [SerializeField] private Selectable _upObject = default;
    [SerializeField] private Selectable _downObject = default;

    [SerializeField] private Selectable _target = default;

    [SerializeField] private bool _disableLeft = false;
    [SerializeField] private bool _disableRight = false;
    [SerializeField] private bool _disableUp = false;
    [SerializeField] private bool _disableDown = false;

    [SerializeField] private bool _update;

    private void Start()
    {
        ProcessSelect();
    }
    private void Update()
    {
        // Per-frame rebuilding keeps automatic links current when nearby selectables move or
        // appear.
        if (_update)
        {
            ProcessSelect();
        }
    }

    private void ProcessSelect()
    {
        // Selectable.navigation is a struct, so the edited copy must be assigned back for the
        // change to take effect.
        var navigation = _target.navigation;
        
        navigation.selectOnLeft = _leftObject != null ? _leftObject : _disableLeft ? null : _target.FindSelectable(Vector3.left);
        navigation.selectOnRight = _rightObject != null ? _rightObject : _disableRight ? null : _target.FindSelectable(Vector3.right);
        navigation.selectOnUp = _upObject != null ? _upObject : _disableUp ? null : _target.FindSelectable(Vector3.up);
        navigation.selectOnDown = _downObject != null ? _downObject : _disableDown ? null : _target.FindSelectable(Vector3.down);

        _target.navigation = navigation;
    }
}

/*
 * Turns an input action into the icon string to display for its current binding, and announces
 * device switches. Each InputActionReferences entry links an InputActionIconIndexType to an
 * action. The binding found for that action is matched by effective path against the _iconIndex
 * table. When the first paired device changes, UpdateInputIconsEvent tells listeners to fetch
 * their icons again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

public class KeyIconHandler : MonoBehaviour
{
    [Serializable]
    public class KeyIconIndex
    {
        public InputAction Action;
        public string IconIndex;
    }

    [Serializable]
    public class InputActionReferences
    {
        public InputActionReference Reference;
        public InputActionIconIndexType TypeOfInput;
    }

    [SerializeField] 
    private List<InputActionReferences> _inputActionReferences = new List<InputActionReferences>();
    [SerializeField] 
    private List<KeyIconIndex> _iconIndex = new List<KeyIconIndex>();

    [Inject] private SignalBus _signalBus;

    [SerializeField] private PlayerInput _playerInput = default;
    
    [SerializeField] 
    private UnityEngine.InputSystem.InputBindingComposite inputek;
    private InputDevice _actualInputDevice;

    private void OnEnable()
    {
        _playerInput.onControlsChanged += PlayerInputOnControlsChanged;
    }

    private void OnDisable()
    {
        _playerInput.onControlsChanged -= PlayerInputOnControlsChanged;
    }

    private void PlayerInputOnControlsChanged(PlayerInput obj)
    {
        // Only the first paired device is tracked. An empty device list or an unchanged device
        // fires nothing.
        if(obj.devices.Count == 0)
        {
            return;
        }

        if(_actualInputDevice == obj.devices[0])
        {
            return;
        }

        _actualInputDevice = obj.devices[0];
        _signalBus.Fire(new UpdateInputIconsEvent());
    }

    /// <summary>
    /// Uses the first entry whose TypeOfInput matches. An unknown type logs an error and returns
    /// "??".
    /// </summary>
    public string GetInputIcon(InputActionIconIndexType type, int id = 0, int compositeID = 0, string suffix = "")
    {
        for (int i = 0; i < _inputActionReferences.Count; i++)
        {
            if (_inputActionReferences[i].TypeOfInput == type)
            {
                return FindIcon(_inputActionReferences[i].Reference, id, compositeID, suffix);
            }
        }

        Debug.LogError($"Input type not found: {type}");
        return "??";
    }

    private string FindIcon(InputActionReference action, int id, int compositeID, string suffix = "")
    {
        int bindIndex = GetBindingIndex(action, id, compositeID);

        if (bindIndex == -1)
        {
            Debug.Log($"Not found key for action {action}");
            return "";
        }

        // A binding matches if its path equals the action's path, or equals that path with the
        // suffix appended. With no match, the function falls back to the action's display string.
        foreach (var index in _iconIndex)
        {
            for (int i = 0; i < index.Action.bindings.Count; i++)
            {
                if (index.Action.bindings[i].effectivePath == action.action.bindings[bindIndex].effectivePath)
                {
                    return index.IconIndex;
                }

                if (index.Action.bindings[i].effectivePath == action.action.bindings[bindIndex].effectivePath + suffix)
                {
                    return index.IconIndex;
                }
            }
        }

        return action.action.GetBindingDisplayString(bindIndex);
    }

    private int GetBindingIndex(InputActionReference action, int id, int compositeID)
    {
        // An action with no controls returns -1, which FindIcon turns into an empty string.
        if (action.action.controls.Count == 0)
        {
            return -1;
        }

        // The id is clamped into range, so an action with two controls and id 5 uses control 1.
        // For a composite part, compositeID offsets the index; for example, 4 plus 1 gives 5.
        id = Mathf.Clamp(id, 0, action.action.controls.Count - 1);
        int index = action.action.GetBindingIndexForControl(action.action.controls[id]);
        
        if(action.action.bindings[index].isPartOfComposite)
        {
            index += compositeID;
        }
        
        return index;
    }
}

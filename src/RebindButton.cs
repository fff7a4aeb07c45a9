/*
 * Represents one rebinding button tied to one or more Input System actions. The first action is
 * the one that is rebound and shown. GetBindingIndex turns the serialized control number,
 * composite part and arrow flag into an index in an action's binding list. RenameButton uses that
 * index for the label, ChangedBinding uses it to mirror a new binding onto the other actions, and
 * AllowToBind decides whether a pressed control may be taken.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class RebindButton : MonoBehaviour
{
    [SerializeField]
    CompositeKey _compositeID = 0;

    [SerializeField]
    List<InputActionReference> _actions;

    [SerializeField]
    List<InputActionReference> _allowTheSameBinding;

    [SerializeField]
    int _inputBindingID = 0;

    [SerializeField]
    bool _arrow = false;

    /// <summary>
    /// Control paths for the number row, which AllowToBind always refuses.
    /// </summary>
    string[] _equipmentBindings = {
        "/Keyboard/1",
        "/Keyboard/2",
        "/Keyboard/3",
        "/Keyboard/4",
        "/Keyboard/5",
        "/Keyboard/6",
        "/Keyboard/7",
        "/Keyboard/8",
        "/Keyboard/9",
        "/Keyboard/0"
    };

    public Button Button { get; private set; }
    public TextMeshProUGUI Text { get; private set; }
    public InputAction Action
    {
        get
        {
            return _actions[0].action;
        }
    }

    private void Awake()
    {
        Button = GetComponent<Button>();
    }

    public void RenameButton() 
    {
        // A secondary or arrow button whose index resolves to the same binding as the primary
        // button is hidden, so one binding is not shown twice.
        if (SecondaryBindingIsDoubling())
        {
            Button.gameObject.SetActive(false);
            return;
        }
        if (Text == null)
        {
            // The label is looked up lazily, because RenameButton can run from KeybindingsSystem
            // before or after this object's own setup.
            Text = Button.GetComponentInChildren<TextMeshProUGUI>();
        }
        Button.gameObject.SetActive(true);
        int binding = GetBindingIndex();
        var displayString = _actions[0].action.GetBindingDisplayString(binding);
        Button.interactable = true;
        Text.text = InputControlPath.ToHumanReadableString(displayString, InputControlPath.HumanReadableStringOptions.OmitDevice);
    }

    private bool SecondaryBindingIsDoubling()
    {
        if (_inputBindingID == 0 && _arrow == false) return false;

        if (GetBindingIndex() == GetBindingIndex(0, 0, 0))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Defaults of -1 mean this button's own serialized binding number and arrow flag, while
    /// GetBindingIndex(0, 0, 0) resolves the first action's first control without an arrow offset.
    /// </summary>
    public int GetBindingIndex(int id = 0, int bindingID = -1, int arrow = -1)
    {
        if (bindingID == -1) bindingID = _inputBindingID;

        if (arrow == -1) arrow = _arrow ? 1 : 0;

        // When the action has fewer controls than the requested number, the method falls back to
        // binding index 0.
        if (_actions[id].action.controls.Count <= bindingID) return 0;

        var i = _actions[id].action.GetBindingIndexForControl(_actions[id].action.controls[bindingID]);
        if (_actions[id].action.bindings[i].isPartOfComposite)
        {
            // For a composite, the index is shifted to the part being edited. Base index 5 with
            // _compositeID 2, arrow 1 and _inputBindingID 0 gives 5 + 2 + 1 - 0 = 8, and
            // _compositeID 0 shifts by -2 before the arrow term.
            i += ((int)_compositeID - 1) * 2 + arrow - _inputBindingID;
        }

        return i;
    }

    public void ChangedBinding()
    {
        // Index 0 is the action just rebound, so the loop starts at 1 and applies its binding at
        // each linked action's own resolved index.
        for (int i = 1; i < _actions.Count; i++)
        {
            _actions[i].action.ApplyBindingOverride(GetBindingIndex(i), Action.bindings[GetBindingIndex()]);
        }
    }

    public bool AllowToBind(InputControl binding)
    {
        if (_equipmentBindings.Contains(binding.path))
        {
            return false;
        }


        // Every action in the maps of the listed actions is scanned, and the first one already
        // using the control blocks the bind.
        foreach (var item in _actions)
        {
            foreach (var inputAction in item.action.actionMap.actions)
            {
                if (inputAction.controls.Contains(binding))
                {
                    // Actions in the allow list and actions with a One Modifier composite may
                    // share the control, so they do not block it.
                    if (IsAllowedToDouble(inputAction)) continue;
                    if (IsOneModifierCompositeType(inputAction))
                    {
                        continue;
                    }
                    return false;
                }
            }
        }
        return true;

        bool IsAllowedToDouble(InputAction action)
        {
            foreach (var item in _allowTheSameBinding)
            {
                if ((InputAction)item == action)
                {
                    return true;
                }
            }
            return false;
        }

        bool IsOneModifierCompositeType(InputAction action)
        {
            foreach (var item in action.bindings)
            {
                if (item.name == "One Modifier")
                {
                    return true;
                }
            }
            return false;
        }
    }
}

/*
 * Runs the settings screen's key rebinding through the Input System's interactive rebinding. Start
 * collects every child RebindButton and wires its click to StartRebinding. StartRebinding locks
 * all buttons and launches a rebinding operation whose potential matches are screened by
 * BetweenLogic. That check either lets the operation complete or cancels it, and both outcomes
 * re-enable the buttons, relabel them and dispose the operation. Labels are also refreshed
 * whenever settings refresh or the active control scheme changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;
using Zenject;

public class KeybindingsSystem : MonoBehaviour
{
    [Inject]
    private readonly SignalBus _signalBus;

    [Inject]
    private readonly InputController _inputController;

    private List<RebindButton> _rebindingButtons = new List<RebindButton>();
    /// <summary>
    /// Holds the one in-flight rebinding operation, which BetweenLogic and both completion handlers
    /// read, so only one rebind may run at a time.
    /// </summary>
    private InputActionRebindingExtensions.RebindingOperation _rebindingOperation;

    private void Start()
    {
        _rebindingButtons = GetComponentsInChildren<RebindButton>().ToList();

        InitializeButtons();
    }

    private void OnEnable()
    {
        // OnEnable runs before the first Start, so the first RefreshButtons here walks the
        // still-empty list, and the labels are first set in InitializeButtons.
        _signalBus.Subscribe<RefreshSettingsEvent>(RefreshButtons);
        _inputController.PlayerInput.onControlsChanged += PlayerInput_onControlsChanged;

        RefreshButtons();
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<RefreshSettingsEvent>(RefreshButtons);
        _inputController.PlayerInput.onControlsChanged -= PlayerInput_onControlsChanged;
    }

    private void PlayerInput_onControlsChanged(PlayerInput obj)
    {
        RefreshButtons();
    }

    private void InitializeButtons()
    {
        foreach (var button in _rebindingButtons)
        {
            button.Button.onClick.AddListener(() => StartRebinding(button));

            button.RenameButton();
        }
    }

    private void RefreshButtons()
    {
        foreach (var button in _rebindingButtons)
        {
            button.RenameButton();
        }
    }

    private void StartRebinding(RebindButton button)
    {
        // Turning off every Button component prevents a second rebind starting while this one
        // holds _rebindingOperation.
        foreach (var item in _rebindingButtons)
        {
            item.Button.enabled = false;
        }
        button.Button.interactable = false;
        button.Text.text = "Waiting for key";

        int bindingIndex = button.GetBindingIndex();
        var binding = button.Action.bindings[bindingIndex];

        // The action is disabled around the setup because the Input System does not allow
        // interactive rebinding of an enabled action, and it is enabled again once the operation
        // has started.
        button.Action.Disable();

        _rebindingOperation = button
            .Action
            .PerformInteractiveRebinding(bindingIndex)
            .OnPotentialMatch(operation => BetweenLogic(operation, button))
            .WithCancelingThrough("an enormous string of absolute gibberish which overrides the default which is escape and causes the above bug")
            .OnMatchWaitForAnother(0.1f)
            .OnComplete(operiation => RebindingComplete(button))
            .OnCancel(operiation => RebindingCancelled(button))
            .Start();

        button.Action.Enable();
    }

    void RebindingCancelled(RebindButton button)
    {
        foreach (var item in _rebindingButtons)
        {
            item.Button.enabled = true;
        }

        button.RenameButton();
        _rebindingOperation.Dispose();
    }

    void RebindingComplete(RebindButton button)
    {
        foreach (var item in _rebindingButtons)
        {
            item.Button.enabled = true;
        }
        // ChangedBinding copies the new binding onto the linked actions before all labels are
        // refreshed, so shared keys show up everywhere.
        button.ChangedBinding();
        RefreshButtons();

        _rebindingOperation.Dispose();

        // The signal tells listeners to redraw input prompt icons for the new binding.
        _signalBus.Fire(new UpdateInputIconsEvent());
    }

    void BetweenLogic(InputActionRebindingExtensions.RebindingOperation operation, RebindButton button)
    {
        // A non-Escape key that AllowToBind accepts returns early, which leaves the operation to
        // complete normally.
        if (operation.selectedControl.path != "/Keyboard/escape")
        {
            if (button.AllowToBind(_rebindingOperation.candidates[0]))
            {
                return;
            }
            else
            {
                _signalBus.Fire(
                    new CreateNotificationEvent()
                    {
                        NotificationKey = TranslationKeys.KeyIsTaken,
                        PositiveAnswerOnly = true,
                        TitleKey = TranslationKeys.Notifications,
                        PositiveButtonKey = TranslationKeys.OK2,
                    }
                );
            }
        }
        // Escape and rejected keys both fall through here, where dropping the candidate before
        // Cancel keeps the operation from completing with it and routes the flow to
        // RebindingCancelled.
        _rebindingOperation.RemoveCandidate(_rebindingOperation.candidates[0]);
        _rebindingOperation.Cancel();
    }
}

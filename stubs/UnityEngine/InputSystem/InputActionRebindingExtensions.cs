// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions (Unity Input System): interactive rebinding that waits for a pressed control and overrides a binding with it.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        /// <summary>
        /// A rebind of the binding at the index; Escape cancels unless WithCancelingThrough says
        /// otherwise. Nothing happens until Start.
        /// </summary>
        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            // No wait after a match is set here, so by default a rebind completes on the first
            // suitable control, while Unity's PerformInteractiveRebinding sets a short
            // OnMatchWaitForAnother delay by default.
            var operation = new RebindingOperation()
                .WithAction(action)
                .WithCancelingThrough("<Keyboard>/escape");
            if (bindingIndex >= 0)
            {
                operation.WithTargetBinding(bindingIndex);
            }
            return operation;
        }

        public sealed class RebindingOperation : IDisposable
        {
            private readonly List<InputControl> _candidates = new List<InputControl>();
            private readonly List<float> _scores = new List<float>();
            private readonly List<string> _cancelPaths = new List<string>();
            private Action<RebindingOperation> _onComplete;
            private Action<RebindingOperation> _onCancel;
            private Action<RebindingOperation> _onPotentialMatch;
            private float _waitSecondsAfterMatch;
            private double _lastMatchTime = -1;

            public InputAction action { get; private set; }

            public int bindingIndex { get; private set; } = -1;

            public ReadOnlyArray<InputControl> candidates => new ReadOnlyArray<InputControl>(_candidates.ToArray());

            /// <summary>
            /// The best candidate so far; the control the binding gets on completion.
            /// </summary>
            public InputControl selectedControl { get; private set; }

            public bool started { get; private set; }

            public bool completed { get; private set; }

            public bool canceled { get; private set; }

            public RebindingOperation WithAction(InputAction action)
            {
                this.action = action ?? throw new ArgumentNullException(nameof(action));
                return this;
            }

            public RebindingOperation WithTargetBinding(int bindingIndex)
            {
                this.bindingIndex = bindingIndex;
                return this;
            }

            /// <summary>
            /// The control that cancels the rebind, replacing the default Escape.
            /// </summary>
            public RebindingOperation WithCancelingThrough(string binding)
            {
                _cancelPaths.Clear();
                if (!string.IsNullOrEmpty(binding))
                {
                    _cancelPaths.Add(binding);
                }
                return this;
            }

            /// <summary>
            /// After a match, wait this long for a better one before completing.
            /// </summary>
            public RebindingOperation OnMatchWaitForAnother(float seconds)
            {
                _waitSecondsAfterMatch = seconds;
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                _onComplete = callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                _onCancel = callback;
                return this;
            }

            public RebindingOperation OnPotentialMatch(Action<RebindingOperation> callback)
            {
                _onPotentialMatch = callback;
                return this;
            }

            public RebindingOperation Start()
            {
                if (started && !completed && !canceled)
                {
                    return this;
                }
                // Unity's Start throws InvalidOperationException when the action being rebound is
                // enabled, but this stub starts a rebind on an enabled action all the same.
                if (action == null)
                {
                    throw new InvalidOperationException("Must set action to rebind with WithAction() before starting");
                }
                _candidates.Clear();
                _scores.Clear();
                selectedControl = null;
                completed = false;
                canceled = false;
                started = true;
                _lastMatchTime = -1;
                InputSystem.RegisterRebind(this);
                return this;
            }

            public void Cancel()
            {
                if (!started || completed || canceled)
                {
                    return;
                }
                canceled = true;
                InputSystem.UnregisterRebind(this);
                _onCancel?.Invoke(this);
            }

            /// <summary>
            /// Overrides the target binding with the selected control's path (e.g.
            /// "&lt;Keyboard&gt;/k") and calls OnComplete.
            /// </summary>
            public void Complete()
            {
                if (!started || completed || canceled)
                {
                    return;
                }
                if (selectedControl == null && _candidates.Count > 0)
                {
                    selectedControl = _candidates[0];
                }
                if (selectedControl == null)
                {
                    Cancel();
                    return;
                }

                action.ApplyBindingOverride(TargetBindingIndex(), GeneralizedPath(selectedControl));

                completed = true;
                InputSystem.UnregisterRebind(this);
                _onComplete?.Invoke(this);
            }

            public void AddCandidate(InputControl control, float score)
            {
                if (control == null)
                {
                    throw new ArgumentNullException(nameof(control));
                }
                var index = _candidates.IndexOf(control);
                if (index >= 0)
                {
                    _scores[index] = score;
                }
                else
                {
                    var insertAt = 0;
                    while (insertAt < _scores.Count && _scores[insertAt] >= score)
                    {
                        insertAt++;
                    }
                    _candidates.Insert(insertAt, control);
                    _scores.Insert(insertAt, score);
                }
                selectedControl = _candidates[0];
            }

            public void RemoveCandidate(InputControl control)
            {
                var index = _candidates.IndexOf(control);
                if (index < 0)
                {
                    return;
                }
                _candidates.RemoveAt(index);
                _scores.RemoveAt(index);
                selectedControl = _candidates.Count > 0 ? _candidates[0] : null;
                if (_candidates.Count == 0)
                {
                    _lastMatchTime = -1;
                }
            }

            public void Dispose()
            {
                InputSystem.UnregisterRebind(this);
                _candidates.Clear();
                _scores.Clear();
            }

            /// <summary>
            /// A control went into a new state through the input system (a press from the driver).
            /// </summary>
            internal void OnControlInput(InputControl control)
            {
                if (!started || completed || canceled)
                {
                    return;
                }
                var magnitude = control.EvaluateMagnitude();
                if (magnitude <= 0f)
                {
                    return;
                }
                foreach (var cancelPath in _cancelPaths)
                {
                    if (InputControlPath.Matches(cancelPath, control))
                    {
                        Cancel();
                        return;
                    }
                }
                if (!IsSuitable(control) || _candidates.Contains(control))
                {
                    return;
                }

                AddCandidate(control, magnitude);
                _onPotentialMatch?.Invoke(this);
                if (completed || canceled || _candidates.Count == 0)
                {
                    return;
                }

                // With nothing to drive updates (no player loop) there is no later moment to
                // complete in, so the wait is skipped.
                if (_waitSecondsAfterMatch <= 0f || !InputSystem.isUpdateDriven)
                {
                    Complete();
                }
                else
                {
                    _lastMatchTime = Now;
                }
            }

            internal void OnUpdate()
            {
                if (!started || completed || canceled)
                {
                    return;
                }
                if (_lastMatchTime >= 0 && _candidates.Count > 0 && Now >= _lastMatchTime + _waitSecondsAfterMatch)
                {
                    Complete();
                }
            }

            private static double Now => Time.unscaledTime;

            private bool IsSuitable(InputControl control)
            {
                if (control is InputDevice || control.noisy)
                {
                    return false;
                }
                var expected = ExpectedLayout();
                return string.IsNullOrEmpty(expected) || control.IsLayout(expected);
            }

            /// <summary>
            /// A part of a composite or a Button action wants a button; otherwise the action's
            /// expected control type, if any.
            /// </summary>
            private string ExpectedLayout()
            {
                var index = TargetBindingIndex();
                var actionBindings = action.bindings;
                if (index >= 0 && index < actionBindings.Count && actionBindings[index].isPartOfComposite)
                {
                    return "Button";
                }
                if (!string.IsNullOrEmpty(action.expectedControlType))
                {
                    return action.expectedControlType;
                }
                return action.type == InputActionType.Button ? "Button" : null;
            }

            private int TargetBindingIndex()
            {
                if (bindingIndex >= 0)
                {
                    return bindingIndex;
                }
                var actionBindings = action.bindings;
                for (var i = 0; i < actionBindings.Count; i++)
                {
                    if (!actionBindings[i].isComposite)
                    {
                        return i;
                    }
                }
                return 0;
            }

            /// <summary>
            /// "/Keyboard/k" becomes "&lt;Keyboard&gt;/k"; a virtual mouse's button becomes a
            /// "&lt;Mouse&gt;" path.
            /// </summary>
            private static string GeneralizedPath(InputControl control)
            {
                var device = control.device;
                if (device == null)
                {
                    return control.path;
                }
                string layout;
                // Only keyboards and mice get a base layout name here, and any other device keeps
                // its own layout, while Unity writes the path against the layout in the device's
                // layout chain that introduces the control (a gamepad rather than one specific
                // controller model).
                switch (device)
                {
                    case Keyboard _:
                        layout = "Keyboard";
                        break;
                    case Mouse _:
                        layout = "Mouse";
                        break;
                    default:
                        layout = device.layout;
                        break;
                }
                var relative = control.path.Substring(device.path.Length);
                return "<" + layout + ">" + relative;
            }
        }
    }
}

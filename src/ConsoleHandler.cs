/*
 * Toggles a visual debug console from input and switches the input action map to match. Because
 * InputHandler is marked Conditional on UNITY_EDITOR, calls to it are removed unless that symbol
 * is defined, so in those builds Update does nothing. Opening the console fires a switch to the
 * Console map, and closing it by either key fires an undo, with this component as the source.
 */
using System.Diagnostics;
using VisualDebug;
using Zenject;
using UnityEngine;

public class ConsoleHandler : MonoBehaviour
{
    [SerializeField] private VisualConsoleUI _console;
    
    [Inject] private readonly InputData _input;

    [Inject] private readonly SignalBus _signalBus;
    
    private bool _consoleIsOn = false;
    
    /// <summary>
    /// Zenject calls this after field injection, so the console starts hidden.
    /// </summary>
    [Inject]
    private void Initialize()
    {
        _console.ToggleConsole(false);
    }
    
    private void Update()
    {
        InputHandler();
    }

    [Conditional("UNITY_EDITOR")]
    private void InputHandler()
    {
        if (_input.ToggleConsolePressed)
        {
            _consoleIsOn = !_consoleIsOn;
            _console.ToggleConsole(_consoleIsOn);
            
            if (_consoleIsOn)
            {
                _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.Console, this));
            }
            else
            {
                _signalBus.Fire(new UndoInputActionMapEvent(this));
            }
        }

        // The close key only acts while the console is open; because it is checked after the
        // toggle, pressing both keys in one frame opens and then closes it.
        if (_consoleIsOn && _input.CloseConsolePressed)
        {
            _consoleIsOn = !_consoleIsOn;
            _console.ToggleConsole(_consoleIsOn);
            
            _signalBus.Fire(new UndoInputActionMapEvent(this));
        }
    }
}

/*
 * Lists each done action with its counter, one per line, and rebuilds the whole text on enable and
 * on every PassActionEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComputerDoneActionsScreen : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly DoneActionsDatabase _doneActions;
    
    [SerializeField] private Text _text;
    
    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(UpdateText);
        UpdateText();
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassActionEvent>(UpdateText);
    }

    private void UpdateText()
    {
        // Cleared first so the list is rebuilt from scratch rather than appended to the old text.
        _text.text = "";
        
        foreach (DoneAction action in _doneActions.GetDonActionsList())
        {
            _text.text += action.PlayerAction + ":        " + action.Counter + "\n";
        }
    }
}

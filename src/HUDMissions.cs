/*
 * Turns mission task lists into rich text for a TextMeshPro field and folds or unfolds the mission
 * canvas as more info mode toggles. Both toggle handlers subscribe to the same event, and each
 * ignores the state that is not its own.
 */
using TMPro;
using UnityEngine;
using Zenject;

public class HUDMissions : MonoBehaviour
{
    #region SerializeVariables
    
    [SerializeField] private TextMeshProUGUI _missionsText;
    [SerializeField] private bool _showTasksOnPaper;
    
    #endregion
    
    #region Dependencies
    
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly MissionCanvas _missionCanvas;
    
    #endregion
    
    private void OnEnable()
    { 
        _signalBus.Subscribe<PassMissionsTasksTextEvent>(SetText);
        _signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(EnterMoreInfoMode);
        _signalBus.Subscribe<ToggleMoreInfoModeReceiverEvent>(ExitMoreInfoMode);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassMissionsTasksTextEvent>(SetText);
        _signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(EnterMoreInfoMode);
        _signalBus.Unsubscribe<ToggleMoreInfoModeReceiverEvent>(ExitMoreInfoMode);
    }

    private void EnterMoreInfoMode(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        if (!myEvent.Enable) return;
        
        _missionCanvas.UnfoldTask();
    }

    private void ExitMoreInfoMode(ToggleMoreInfoModeReceiverEvent myEvent)
    {
        if (myEvent.Enable) return;

        _missionCanvas.FoldTasks();
    }

    private void SetText(PassMissionsTasksTextEvent myEvent)
    {
        // Each task becomes "[sprite]" (sprite 0 if done, 1 if not) followed by its translated
        // text in an 18% indent, with three line breaks between tasks and none after the last.
        // Example: two tasks, the first done, give "[<sprite index=
        // 0>]<indent=18%>A</indent>\n\n\n[<sprite index= 1>]<indent=18%>B</indent>". A null list
        // gives an empty string.
        string setText = "";
        
        if (myEvent.SmallText == null)
        {
            setText = "";
        }
        else
        {
            for (int i = 0; i < myEvent.SmallText.Count; i++)
            {
                setText = setText
                          + "[" + (myEvent.SmallText[i].Done ? "<sprite index= 0>" : "<sprite index= 1>") + "]"
                          + "<indent=18%>" + TranslationKeys.Translate(myEvent.SmallText[i].Task, myEvent.SmallText[i].Parameters) + "</indent>"
                          + (i == myEvent.SmallText.Count - 1 ? "" : "\n\n\n");
            }
        }

        // With _showTasksOnPaper off, the field is emptied instead.
        if (_showTasksOnPaper)
        {
            _missionsText.text = setText;
        }
        else
        {
            _missionsText.text = "";
        }
    }
}

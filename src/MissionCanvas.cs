/*
 * Shows mission UI driven by SignalBus events: a task list with check sprites, a large text that
 * can pause the game, and a timed notice. Handlers are subscribed in OnEnable and removed in
 * OnDisable. The task panel's visibility rests on two animator bools, Showing and Hidden, which
 * Update, ToggleVisible and the task handlers set, with Invoke delays that wait out the
 * animations. _taskText holds the latest task list, and UpdateText rebuilds the text from it, also
 * when the language changes or input icons update.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// One task line: a translation key, a done flag and the parameters passed to
/// TranslationKeys.Translate.
/// </summary>
public class TaskText
{
    public string Task;
    public bool Done = false;
    public Dictionary<string, object> Parameters = new Dictionary<string, object>();
}

public class MissionCanvas : MonoBehaviour
{
    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private GameSetting _gameSetting;

    [SerializeField] private Localize _localize;
    [SerializeField] private LocalizationParamsManager _translationParams;

    [SerializeField] private TextMeshProUGUI _currentTaskText;
    [SerializeField] private TextMeshProUGUI _bigTaskText;
    
    
    [SerializeField] private GameObject _bigTaskObj;
    [SerializeField] private GameObject _currentTaskObj;

    [SerializeField] private Animator _tasksAnimator;
    [SerializeField] private Animator _bigTaskTextAnimator;
    
    /// <summary>
    /// Showing and Hidden are bool parameters on _tasksAnimator but triggers on
    /// _bigTaskTextAnimator.
    /// </summary>
    private const string Showing = "Showing";
    private const string Hidden = "Hidden";

    /// <summary>
    /// Set between a HideAndShow request and ShowTaskText; UpdateText resets it.
    /// </summary>
    private bool _animating;
    /// <summary>
    /// While true, Update keeps Hidden false regardless of the VisibilityOfTasks setting.
    /// </summary>
    private bool _tasksUnfolded;
    public bool TasksUnfolded => _tasksUnfolded;
    
    private List<TaskText> _taskText = new List<TaskText>();

    private void Start()
    {
        // Unscaled time lets the task panel animate even while a PauseEvent has stopped game time.
        _tasksAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    private void OnEnable()
    {
        _signalBus.Subscribe<PassMissionsTasksTextEvent>(TaskText);
        _signalBus.Subscribe<PassMissionsBigTextEvent>(BigText);
        _signalBus.Subscribe<MissionNotificationEvent>(MissionPassed);
        _signalBus.Subscribe<ToggleVisibilityOfTasksEvent>(ToggleVisible);
        _signalBus.Subscribe<UpdateInputIconsEvent>(UpdateText);
        _signalBus.Subscribe<RefreshSettingsEvent>(DisableMissionCanvasInGame);
        LocalizationManager.OnLocalizeEvent += UpdateText;
        
        // Each enable starts with the big text, the task panel and the notice all switched off.
        _bigTaskObj.SetActive(false);
        _currentTaskObj.SetActive(false);
        _localize.gameObject.SetActive(false);
    }

    private void OnDisable()
    { 
        _signalBus.Unsubscribe<PassMissionsTasksTextEvent>(TaskText);
        _signalBus.Unsubscribe<PassMissionsBigTextEvent>(BigText);
        _signalBus.Unsubscribe<MissionNotificationEvent>(MissionPassed);
        _signalBus.Unsubscribe<ToggleVisibilityOfTasksEvent>(ToggleVisible);
        _signalBus.Unsubscribe<UpdateInputIconsEvent>(UpdateText);
        _signalBus.Unsubscribe<RefreshSettingsEvent>(DisableMissionCanvasInGame);
        LocalizationManager.OnLocalizeEvent -= UpdateText;
    }

    private void Update()
    {
        // While Showing is set, Hidden is rewritten every frame. For example, with tasks folded
        // and VisibilityOfTasks off it becomes true, and with tasks unfolded it is always false.
        // That also overrides a ToggleVisible result on the next frame.
        if (_tasksAnimator.GetBool(Showing))
        {
            _tasksAnimator.SetBool(Hidden, !_tasksUnfolded && !_gameSetting.VisibilityOfTasks);
        }
    }

    private void ToggleVisible(ToggleVisibilityOfTasksEvent myEvent)
    {
        // When the panel isn't showing, a toggle only clears Hidden and ignores Visible.
        if (!_tasksAnimator.GetBool(Showing))
        {
            _tasksAnimator.SetBool(Hidden, false);
            return;
        }
        _tasksAnimator.SetBool(Hidden, !myEvent.Visible);
    }

    private void BigText(PassMissionsBigTextEvent myEvent)
    {
        // Non-empty text shows the big panel and pauses as the event asks; empty text unpauses,
        // plays the Hidden trigger and disables the object after 0.833 s.
        if (myEvent.BigText != "")
        {
            _signalBus.Fire(new PauseEvent() { PauseGame = myEvent.PauseGame, caller = this});
            // Cancels a pending DisableBigTask, so a text shown right after a hide isn't switched
            // off by the earlier timer.
            CancelInvoke(nameof(DisableBigTask));
            _bigTaskObj.SetActive(true);
            _bigTaskTextAnimator.SetTrigger(Showing);
            _bigTaskText.text = TranslationKeys.Translate(myEvent.BigText);
        }
        else
        {
            _signalBus.Fire(new PauseEvent() { PauseGame = false, caller = this});
            _bigTaskTextAnimator.SetTrigger(Hidden);
            Invoke(nameof(DisableBigTask), 0.833333313F);
            _bigTaskText.text = "";
        }
    }

    private void DisableBigTask()
    {
        _bigTaskObj.SetActive(false);
    }

    private void TaskText(PassMissionsTasksTextEvent myEvent)
    {
        // This check runs before _taskText is replaced, so only the first list after an empty or
        // null one switches the panel on.
        if (_taskText == null || _taskText.Count == 0)
        {
            _tasksAnimator.SetBool(Showing, true);
            _tasksAnimator.SetBool(Hidden, !_gameSetting.VisibilityOfTasks);
        }
        

        _taskText = myEvent.SmallText;

        // HideAndShow hides the panel and shows it again with the text rebuilt after 0.7 s; while
        // _animating is set, later updates wait for that instead of rebuilding the text.
        if (myEvent.HideAndShow)
        {
            _animating = true;
            _tasksAnimator.SetBool(Showing, false);
            Invoke(nameof(ShowTaskText), 0.7F);
        }
        else if (_taskText == null || _taskText.Count == 0)
        {
            _tasksAnimator.SetBool(Showing, false);
            Invoke(nameof(UnhideTasks), 1f);
        }
        else if (!_animating)
        {
            UpdateText();
        }
    }

    private void UnhideTasks()
    {
        _tasksAnimator.SetBool(Hidden, false);
    }

    private void ShowTaskText()
    {
        _tasksAnimator.SetBool(Showing, true);
        UpdateText();
    }
    
    private void MissionPassed(MissionNotificationEvent myEvent)
    {
        // A notice without a translation key is logged and dropped.
        if (string.IsNullOrEmpty(myEvent.NotificationInfo.TranslationKey))
        {
            Debug.LogError("Received MissionNotificationEvent that is null or empty.");
            return;
        }
        
        _localize.gameObject.SetActive(true);
        _localize.SetTerm(myEvent.NotificationInfo.TranslationKey);
        foreach (var t in myEvent.NotificationInfo.Parameters)
        {
            _translationParams.SetParameterValue(t.Key, t.Value, true);
        }
        if (myEvent.IsFromMission)
            _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.MissionAccomplished});
        Invoke(nameof(HideMissionPassedText), 8F);
    }

    private void HideMissionPassedText()
    {
        _localize.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds one entry per task, using sprite 50 for done and 51 for not done. For example, two
    /// tasks with the first done give "[&lt;sprite
    /// index=50&gt;]&lt;indent=18%&gt;A&lt;/indent&gt;", three newlines, then "[&lt;sprite
    /// index=51&gt;]&lt;indent=18%&gt;B&lt;/indent&gt;". No newlines follow the last entry.
    /// </summary>
    public void UpdateText()
    {
        _animating = false;
        if (_taskText != null && _taskText.Count > 0)
        {
            _currentTaskObj.SetActive(true);
            string newText = "";
            for (int i = 0; i < _taskText.Count; i++)
            {
                newText = newText + "[" + (_taskText[i].Done ? "<sprite index=50>" : "<sprite index=51>") + "]<indent=18%>" +
                          TranslationKeys.Translate(_taskText[i].Task, _taskText[i].Parameters) + "</indent>" + (i == _taskText.Count - 1 ? "" : "\n\n\n");
            }
            _currentTaskText.text = newText;
        }
        else
        {
            HideTaskText();
        }
    }

    public void UnfoldTask()
    {
        _tasksUnfolded = true;
    }

    public void FoldTasks()
    {
        _tasksUnfolded = false;
    }

    public void HideTaskText()
    {
        _currentTaskObj.SetActive(false);
        _currentTaskText.text = "";
        // Hidden is cleared 1 s after the text is emptied.
        Invoke(nameof(UnhideTasks), 1f);
    }

    private void DisableMissionCanvasInGame()
    {
        // Disabling the whole object also runs OnDisable, so the canvas stops handling every event
        // until it is enabled again.
        if (_gameplaySettings.ShowIntroductionMissions)
            return;
        gameObject.SetActive(false);
    }
    
    public bool IsTaskActive()
    {
        return _tasksAnimator.GetBool(Showing);
    }

    public bool IsTaskHidden()
    {
        return _tasksAnimator.GetBool(Hidden);
    }
}

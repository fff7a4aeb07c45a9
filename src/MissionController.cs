/*
 * Runs a chain of tutorial missions, one at a time, for either the dog list or the cat list, and
 * keeps the task board text in step with it. Tasks are marked done in three ways: by incoming
 * action signals (CheckMission), by polling each task's custom condition one task per frame
 * (UpdateTasks), or by forced skips. Finishing the current task sets _setNextTask. GoToNextTask
 * then moves TaskIndex forward, either at once or after a delay, and ends the mission once
 * TaskIndex passes the last task. EndMission schedules GetNextMission, which moves _missionIndex
 * on and starts the next mission. SaveGame and LoadGame write and rebuild either a full
 * mid-mission state or, between missions, just the chain and index.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Zenject;

public class MissionController : MonoBehaviour
{
    /// <summary>
    /// Used both to receive every handled signal and to send all text, lock and pause signals; this
    /// controller also receives the big-text events it fires itself.
    /// </summary>
    [Inject] private readonly SignalBus _signalBus;

    [Inject] private readonly InputData _input;
    [Inject] private readonly MissionsList _missionsList;
    [Inject] private readonly GameTimeController _gameTime;
    [Inject] private readonly SaveLoadGameManager _saveLoad;
    [Inject] private readonly AudioClipDataBase _audioClips;
    [Inject] private readonly GameplaySettings _gameplaySetting;
    [Inject] private readonly Logger _logger;

    /// <summary>
    /// Seconds before showing a next task that has a long description, used when that task's own
    /// Delay is not positive.
    /// </summary>
    [SerializeField] private float _bigTextDelay = 2;
    /// <summary>
    /// Null between missions and before a chain starts, and most handlers return early while it is
    /// null.
    /// </summary>
    private IMission _mission;
    /// <summary>
    /// Position of the running or last ended mission in _actualMissions; GetNextMission increments
    /// it before use, so after mission 3 ends, mission 4 starts.
    /// </summary>
    private int _missionIndex;
    /// <summary>
    /// Cursor for the UpdateTasks scan, separate from _mission.TaskIndex, which marks the current
    /// task.
    /// </summary>
    private int _taskIndex;

    // Lists to choose from.
    private List<IMission> _actualMissions;
    /// <summary>
    /// Set when the current task completes; GoToNextTask consumes it in Update, so advancing always
    /// happens on a frame rather than inside a signal handler.
    /// </summary>
    private bool _setNextTask;
    /// <summary>
    /// Group last reported to the task board; -1 means none, so the first CheckGroupForAnimation
    /// call of a mission returns true.
    /// </summary>
    private int _actualGroup = -1;
    private AudioSource _audioSource;
    /// <summary>
    /// Mirrors whether a non-empty big text was last broadcast, and gates InputListener.
    /// </summary>
    private bool _missionDescriptionIsActive;
    /// <summary>
    /// Stored in saves by its enum name and parsed back on load.
    /// </summary>
    private MissionType _missionType;
    private bool _paused;
    /// <summary>
    /// Kept by LoadGame so that the delayed LoadMissions can read it half a second later.
    /// </summary>
    private MissionSave _missionSave;

    #region UnityMethods

    /// <summary>
    /// Subscriptions exist only while the component is enabled, so once Start or a disable turns it
    /// off, saving, loading and task signals are all ignored.
    /// </summary>
    private void OnEnable()
    {
        _signalBus.Subscribe<PassActionEvent>(CheckMission);
        _signalBus.Subscribe<PassMissionsBigTextEvent>(OnSetBigText);
        _signalBus.Subscribe<ForcePassTaskEvent>(SkipTask);
        _signalBus.Subscribe<SkipMissionEvent>(EndMission);
        _signalBus.Subscribe<SetMissionListEvent>(SetMissions);
        _signalBus.Subscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Subscribe<SaveGameEvent>(SaveGame);
        _signalBus.Subscribe<PlayDogMissionEvent>(PlayDogMission);
        _signalBus.Subscribe<PlayCatMissionEvent>(PlayCatMission);
        _signalBus.Subscribe<UpdateInputIconsEvent>(UpdateIcons);
        _signalBus.Subscribe<ToggleMissionsEvent>(ToggleMissions);
        _signalBus.Subscribe<RefreshMissionTasksEvent>(RefreshMissionTasks);
        _signalBus.Subscribe<RefreshSettingsEvent>(DisableMissionsInGame);
    }

    /// <summary>
    /// Must list the same handlers as OnEnable, or a disabled controller would still react to
    /// signals.
    /// </summary>
    private void OnDisable()
    {
        _signalBus.Unsubscribe<PassMissionsBigTextEvent>(OnSetBigText);
        _signalBus.Unsubscribe<PassActionEvent>(CheckMission);
        _signalBus.Unsubscribe<ForcePassTaskEvent>(SkipTask);
        _signalBus.Unsubscribe<SkipMissionEvent>(EndMission);
        _signalBus.Unsubscribe<SetMissionListEvent>(SetMissions);
        _signalBus.Unsubscribe<SecondLoadGameEvent>(LoadGame);
        _signalBus.Unsubscribe<SaveGameEvent>(SaveGame);
        _signalBus.Unsubscribe<PlayDogMissionEvent>(PlayDogMission);
        _signalBus.Unsubscribe<PlayCatMissionEvent>(PlayCatMission);
        _signalBus.Unsubscribe<UpdateInputIconsEvent>(UpdateIcons);
        _signalBus.Unsubscribe<ToggleMissionsEvent>(ToggleMissions);
        _signalBus.Unsubscribe<RefreshMissionTasksEvent>(RefreshMissionTasks);
        _signalBus.Unsubscribe<RefreshSettingsEvent>(DisableMissionsInGame);
    }

    /// <summary>
    /// Setting enabled to false stops Update and triggers OnDisable, which removes every
    /// subscription.
    /// </summary>
    private void Start()
    {
        if (!_gameplaySetting.ShowIntroductionMissions)
        {
            enabled = false;
        }

        // Needs an AudioSource on the same GameObject; its clip is played each time a task is
        // marked done.
        _audioSource = GetComponent<AudioSource>();
        _audioSource.clip = _audioClips.GetClip(SoundID.Task_Complete);
    }

    /// <summary>
    /// Order matters: input can hide the big text, then a condition met this frame marks its task
    /// done, and GoToNextTask advances in the same frame.
    /// </summary>
    private void Update()
    {
        if (!enabled) return;

        InputListener();
        UpdateTasks();
        GoToNextTask();
    }

    /// <summary>
    /// Re-shows the current task without the big text; it assumes a mission is running, since
    /// SetTask reads _mission without a null check.
    /// </summary>
    private void RefreshMissionTasks()
    {
        SetTask(false);
    }

    /// <summary>
    /// Rebuilds the board so that task parameters and icons follow changed input bindings.
    /// </summary>
    private void UpdateIcons()
    {
        if (_mission == null) return;
        _signalBus.Fire(new PassMissionsTasksTextEvent
        {
            SmallText = MakeTaskList(),
            HideAndShow = CheckGroupForAnimation()
        });
    }

    private void PlayDogMission()
    {
        if (!enabled) return;
        // Any chosen chain blocks a restart, even between missions; only the end of a chain in
        // GetNextMission sets it back to null.
        if (_actualMissions != null) return;

        _actualMissions = _missionsList.DogMissions;
        _missionType = MissionType.DogMission;
        // Resets the index inside the indexer, so the chain always begins at its first mission.
        StartMission(_actualMissions[_missionIndex = 0]);
    }

    private void PlayCatMission()
    {
        if (!enabled) return;
        if (_actualMissions != null) return;

        _actualMissions = _missionsList.CatMissions;
        _missionType = MissionType.CatMission;
        // Same start as the dog chain, but with the cat list.
        StartMission(_actualMissions[_missionIndex = 0]);
    }

    #endregion UnityMethods

    #region CustomMethods

    /// <summary>
    /// Start Game.
    /// </summary>
    private void LoadGame()
    {
        // Clears both texts before restoring, so nothing from the previous session stays on
        // screen.
        _signalBus.Fire(new PassMissionsTasksTextEvent
        {
            SmallText = null
        });
        _signalBus.Fire(new PassMissionsBigTextEvent
        {
            BigText = ""
        });
        // Pending timers from before the load would otherwise start or show missions on top of the
        // restored state.
        CancelInvoke("GetNextMission");
        CancelInvoke("SetTaskDelayed");
        _mission = null;
        _actualGroup = -1;
        _missionSave = _saveLoad.SaveData.MissionSave;
        // A save without mission data deactivates the whole GameObject, which also disables the
        // controller.
        if (_missionSave == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // A save with no done tasks was written between missions. Only the mission index and its
        // chain are restored, and GetNextMission then starts the mission after it.
        if (_missionSave.DoneTasksIndex == null)
        {
            _missionIndex = _missionSave.MissionIndex;
            // If the stored name fails to parse, _actualMissions keeps its previous value, and
            // GetNextMission returns early if that value is null.
            if (Enum.TryParse(_missionSave.MissionType, out _missionType))
                _actualMissions = _missionType == MissionType.CatMission ? _missionsList.CatMissions : _missionsList.DogMissions;
            // GetNextMission increments first, so a saved index of 2 starts mission 3 after five
            // seconds.
            Invoke("GetNextMission", 5f);
        }
        else
            Invoke("LoadMissions", 0.5f);
    }

    /// <summary>
    /// Rebuilds a mission saved mid-way: it picks the chain and mission, restores its values and
    /// tasks, and replays the saved done tasks before showing the current one.
    /// </summary>
    private void LoadMissions()
    {
        if (_mission != null) _mission.OnEndMission();

        #region RefreshValues

        _taskIndex = _missionSave.TaskIndex;
        // Enum.Parse throws if the saved string is not a MissionType name.
        var missionType = (MissionType)Enum.Parse(typeof(MissionType), _missionSave.MissionType);
        _actualMissions = missionType == MissionType.CatMission ? _missionsList.CatMissions : _missionsList.DogMissions;
        _missionType = missionType;
        // The saved index must be inside the chosen list, or the indexer throws.
        _mission = _actualMissions[_missionSave.MissionIndex];
        _missionIndex = _missionSave.MissionIndex;

        #endregion RefreshValues

        _mission.LoadValues(_missionSave.Values);
        _mission.TaskIndex = _missionSave.TaskIndex;

        // Builds the task list only when the mission reports that it is not initialized, and
        // releases the tutorial save lock first.
        if (!_mission.Initialized)
        {
            _signalBus.Fire(new ToggleBlockSaveGameEvent
            {
                Lock = false,
                Reason = BlockSavingReason.Tutorial
            });
            _mission.SetTasks();
        }

        // Every Done flag is cleared, so only the indexes in the save end up marked.
        RefreshAllTasks();

        //Make sure all values are ready..
        for (var i = 0; i < _missionSave.DoneTasksIndex.Length; i++)
        {
            _mission.Tasks[_missionSave.DoneTasksIndex[i]].Done = true;
            _mission.Tasks[_missionSave.DoneTasksIndex[i]].OnStart?.Invoke();
            _mission.Tasks[_missionSave.DoneTasksIndex[i]].OnEnd?.Invoke();
        }

        // Shows the restored task without the big text, ends the mission if every task was already
        // done, and reapplies the progress locks.
        SetTask(true);
        CheckIfAllDone();
        CheckBlockers();
    }

    /// <summary>
    /// Recomputes locks from the mission index alone: index 2 and above unlocks build mode and
    /// terrain expansion, 7 and above unlocks animal disease. At index 3, build and terrain are
    /// open and disease stays blocked.
    /// </summary>
    private void CheckBlockers()
    {
        if (_missionIndex >= 2)
            _signalBus.Fire(new ToggleBlockEnterBuildModeEvent
            {
                Lock = false
            });
        else
            _signalBus.Fire(new ToggleBlockEnterBuildModeEvent
            {
                Lock = true
            });

        if (_missionIndex >= 2)
            _signalBus.Fire(new ToggleBlockExpandTerrainEvent
            {
                Block = false
            });
        else
            _signalBus.Fire(new ToggleBlockExpandTerrainEvent
            {
                Block = true
            });

        if (_missionIndex >= 7)
            _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent
            {
                Block = false
            });
        else
            _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent
            {
                Block = true
            });
    }

    /// <summary>
    /// SaveGame
    /// </summary>
    private void SaveGame()
    {
        // Between missions, only the chain and the index are written; DoneTasksIndex stays null,
        // which LoadGame reads as the between-missions case.
        if (_mission == null)
        {
            // Between missions, only the index and the chain are saved so a load resumes with the
            // next mission in the chain.
            _saveLoad.SaveData.MissionSave = new MissionSave { MissionType = _missionType.ToString(), MissionIndex = _missionIndex };
            return;
        }


        var missionSave = new MissionSave();
        missionSave.MissionType = _missionType.ToString();
        // The index is taken from the mission's position in the list rather than from
        // _missionIndex.
        missionSave.MissionIndex = _actualMissions.IndexOf(_mission);
        missionSave.TaskIndex = _mission.TaskIndex;

        // A task's SaveSpecificTask other than -1 replaces the saved current index, so a load
        // resumes at that task.
        if (_mission.Tasks[_mission.TaskIndex].SaveSpecificTask != -1)
            missionSave.TaskIndex = _mission.Tasks[_mission.TaskIndex].SaveSpecificTask;

        var doneTasks = new List<int>();

        // Done tasks are listed except the one at the saved index; that one is restarted on load.
        // With tasks 0 to 2 done and index 2, the list is {0, 1}.
        foreach (var task in _mission.Tasks)
        {
            if (!task.Done) continue;
            if (task == _mission.Tasks[missionSave.TaskIndex]) continue;
            doneTasks.Add(_mission.Tasks.IndexOf(task));
        }

        missionSave.DoneTasksIndex = doneTasks.ToArray();
        // Mission-specific state is stored next to the indexes and handed back through LoadValues.
        missionSave.Values = _mission.SaveValues();
        _saveLoad.SaveData.MissionSave = missionSave;
    }

    /// <summary>
    /// Finish mission if all tasks are done.
    /// </summary>
    private void CheckIfAllDone()
    {
        // Returns at the first undone task; an empty task list counts as all done and ends the
        // mission.
        foreach (var task in _mission.Tasks)
        {
            if (task.Done == false)
                return;
        }

        EndMission();
    }

    /// <summary>
    /// Checks at most one task's CustomCondition per frame. The cursor moves on only when its task
    /// is in another group or already done, so an undone task in the current group is checked again
    /// on each frame until it completes.
    /// </summary>
    private void UpdateTasks()
    {
        if (_mission == null)
        {
            // Between missions the cursor restarts, so a new mission is scanned from task 0.
            _taskIndex = 0;
            return;
        }

        if (_mission.Tasks == null) return;
        // An out-of-range current index, for example right after advancing past the last task,
        // stops the scan for that frame.
        if (_mission.TaskIndex < 0 || _mission.TaskIndex >= _mission.Tasks.Count) return;
        // Wraps the cursor if the task list shrank, for example after StartMission rebuilt it.
        if (_taskIndex >= _mission.Tasks.Count) _taskIndex = 0;
        if (_mission.Tasks[_taskIndex].Group == _mission.Tasks[_mission.TaskIndex].Group &&
            _mission.Tasks[_taskIndex].Done == false)
        {
            if (_mission.Tasks[_taskIndex].CustomCondition != null)
            {
                if (_mission.Tasks[_taskIndex].CustomCondition())
                {
                    _mission.Tasks[_taskIndex].Done = true;
                    _audioSource.Play();
                    _mission.Tasks[_taskIndex].OnEnd?.Invoke();
                    _signalBus.Fire(new PassMissionsTasksTextEvent
                    {
                        SmallText = MakeTaskList(),
                        HideAndShow = CheckGroupForAnimation()
                    });

                    // Only finishing the current task itself advances; other tasks in its group
                    // are just marked done.
                    if (_mission.Tasks[_taskIndex] == _mission.Tasks[_mission.TaskIndex])
                        _setNextTask = true;
                }
            }
        }
        else
        {
            // Steps the cursor and wraps it: with 5 tasks, cursor 4 goes back to 0.
            _taskIndex = _mission != null ? _taskIndex < _mission.Tasks.Count - 1 ? ++_taskIndex : 0 : 0;
        }
    }

    private void GetNextTasksDelayed()
    {
    }


    /// <summary>
    /// Set the list.
    /// </summary>
    private void SetMissions(SetMissionListEvent myEvent)
    {
        Debug.LogWarning("Disabled for now.");
    }

    /// <summary>
    /// This event comes from a Timeline > Signal.
    /// </summary>
    private void SkipTask(ForcePassTaskEvent myEvent)
    {
        // A TaskIndex of -1 means the first undone task; if none is undone, index stays 0.
        if (_mission == null) return;

        var index = 0;
        if (myEvent.TaskIndex == -1)
        {
            for (var i = 0; i < _mission.Tasks.Count; i++)
            {
                if (_mission.Tasks[i].Done == false)
                {
                    index = i;
                    break;
                }
            }
        }
        else
        {
            index = myEvent.TaskIndex;
        }

        // Indexes past the list are ignored.
        if (index >= _mission.Tasks.Count) return;

        _mission.Tasks[index].Done = true;
        _mission.Tasks[index].OnEnd?.Invoke();
        _signalBus.Fire(new PassMissionsTasksTextEvent
        {
            SmallText = MakeTaskList(),
            HideAndShow = CheckGroupForAnimation()
        });
        // As with the other completion paths, only the current task sets the advance flag.
        if (_mission.Tasks[index] == _mission.Tasks[_mission.TaskIndex])
            _setNextTask = true;
    }

    /// <summary>
    /// Lets either UI input close the big description while it is shown.
    /// </summary>
    private void InputListener()
    {
        if (!_missionDescriptionIsActive) return;
        if (_mission == null) return;

        if (_input.InteractionSecondaryUIPressed ||
            _mission != null && _input.ExitUIPressed)
        {
            HideBigText();
        }
    }

    /// <summary>
    /// Set Description on the Board.
    /// </summary>
    /// <param name="NoBigText">Disable invoke for bigText.</param>
    public void SetTask(bool NoBigText = false)
    {
        if (_mission.TaskIndex > _mission.Tasks.Count) _mission.TaskIndex = 0;
        // Builds a log line from the task's translated text when one is found, plus its raw key.
        if (_mission.Tasks[_mission.TaskIndex] != null)
        {
            string log = "Set Task";
            LocalizationManager.TryGetTranslation(_mission.Tasks[_mission.TaskIndex].ShortDescription, out var translation);
            if(translation != string.Empty)
                log += ": \"" + translation + "\"";
            if(_mission.Tasks[_mission.TaskIndex].ShortDescription != null)
                log += " (Short Description: \"" + _mission.Tasks[_mission.TaskIndex].ShortDescription + "\")";
            _logger.Log(LogType.Log, "Mission Controller", this, log, "", "SetTask", 323);
        }
        // OnStart runs on every SetTask for this task, including reloads and RefreshMissionTasks.
        _mission.Tasks[_mission.TaskIndex].OnStart?.Invoke();
        // NoBigText is true for load and refresh, which skip both the big description and its
        // auto-hide timer.
        if (!NoBigText)
            _signalBus.Fire(
            new PassMissionsBigTextEvent
            {
                BigText = _mission.Tasks[_mission.TaskIndex].LongDescription,
                PauseGame = _mission.Tasks[_mission.TaskIndex].PauseOnStart
            });

        // Both branches send the same list; an empty long description only skips the eight-second
        // hide.
        if (_mission.Tasks[_mission.TaskIndex].LongDescription == "")
        {
            _signalBus.Fire(new PassMissionsTasksTextEvent
            {
                SmallText = MakeTaskList(),
                HideAndShow = CheckGroupForAnimation()
            });
            return;
        }

        _signalBus.Fire(new PassMissionsTasksTextEvent
        {
            SmallText = MakeTaskList(),
            HideAndShow = CheckGroupForAnimation()
        });

        if (!NoBigText)
			Invoke("HideBigText", 8f);
    }

    /// <summary>
    /// Returns true once per group change and records the new group, so only the first board update
    /// after a change animates. Every caller consumes the change, so call order decides which
    /// update gets it.
    /// </summary>
    private bool CheckGroupForAnimation()
    {
        if (_actualGroup != _mission.Tasks[_mission.TaskIndex].Group)
        {
            _actualGroup = _mission.Tasks[_mission.TaskIndex].Group;
            return true;
        }

        return false;
    }

    /// <summary>
    /// An empty big text means hidden; OnSetBigText receives this and clears
    /// _missionDescriptionIsActive.
    /// </summary>
    private void HideBigText()
    {
        _signalBus.Fire(new PassMissionsBigTextEvent
        {
            BigText = ""
        });
    }

    /// <summary>
    /// This event is raised by MissionCanvas.
    /// </summary>
    private void OnSetBigText(PassMissionsBigTextEvent myEvent)
    {
        // Any non-empty text, including the text SetTask sends, marks the description as active.
        _missionDescriptionIsActive = myEvent.BigText != "";
    }

    /// <summary>
    /// Lists only the tasks in the current task's group, and is empty when no mission runs; the
    /// mission refreshes its icons before the parameters are read.
    /// </summary>
    private List<TaskText> MakeTaskList()
    {
        var taskList = new List<TaskText>();
        if (_mission == null) return taskList;

        _mission.UpdateIcons();

        foreach (var task in _mission.Tasks)
        {
            if (task.Group != _mission.Tasks[_mission.TaskIndex].Group) continue;
            var taskText = new TaskText
            {
                Task = task.ShortDescription,
                Parameters = task.Parameters,
                Done = task.Done
            };
            taskList.Add(taskText);
        }

        return taskList;
    }

    /// <summary>
    /// Pause or Start the game and the Mission.
    /// </summary>
    /// <param name="pause">
    /// True - Pause.
    /// False - Start
    /// </param>
    private void FreezeGame(bool pause)
    {
        if (!pause)
            _signalBus.Fire(new PassMissionsTasksTextEvent
            {
                SmallText = MakeTaskList(),
                HideAndShow = CheckGroupForAnimation()
            });

        _signalBus.Fire(new PauseEvent
        {
            PauseGame = pause,
            caller = this
        });
    }

    /// <summary>
    /// Start the mission.
    /// </summary>
    /// <param name="mission"></param>
    public void StartMission(IMission mission)
    {
        // Refuses to start while a mission is running; EndMission and LoadGame clear _mission
        // first.
        if (_mission != null)
        {
            Debug.LogError("During mission");
            return;
        }

        _mission = mission;

        // Clears the tasks so that SetTasks rebuilds them fresh, with the index back at the first
        // task.
        if (_mission.Tasks != null && _mission.Tasks.Count > 0)
            _mission.Tasks.Clear();

        _mission.TaskIndex = 0;

        _signalBus.Fire(new ToggleBlockSaveGameEvent { Lock = false, Reason = BlockSavingReason.Tutorial });
        if (_mission != null)
            _logger.Log(LogType.Log, "Mission Controller", this, "STARTING mission: \"" + _mission.ToString() + "\".", "", "StartMission", 408);
        _mission.SetTasks();
        // Shows the first task with its big description.
        SetTask();
    }

    /// <summary>
    /// Event comes from every object that is tracked in my missions
    /// </summary>
    /// <param name="myEvent">What object just fire an event.</param>
    private void CheckMission(PassActionEvent myEvent)
    {
        // Matches one action signal against all undone tasks in the current group, so one signal
        // can complete several tasks.
        if (_mission == null) return;

        foreach (var task in _mission.Tasks)
        {
            if (task.Done == true) continue;
            if (task.Group != _mission.Tasks[_mission.TaskIndex].Group) continue;
            // A task with no item filter, no tracked object and a NULL action has no criteria
            // here; only its condition or a skip can complete it.
            if (task.ItemID < ItemID.CleaningTools_Broom && task.TrackedObject == null && task.RequiredAction == PlayerAction.NULL)
                continue;

            // Only item IDs from CleaningTools_Broom, the first real item, up are compared. IDs below it
            // mean the task does not filter by item.
            if (task.ItemID >= ItemID.CleaningTools_Broom && myEvent.Id != task.ItemID) continue; // ID Check.
            if (task.TrackedObject != null &&
                myEvent.Caller != task.TrackedObject) continue; // Object Check, the event needs to be fired by this object.

            // The action is always compared, so a task with an item filter and a NULL action
            // matches only signals whose action is also NULL.
            if (task.RequiredAction != myEvent.Action) continue; // Action Check.

            task.Done = true;
            _audioSource.Play();
            task.OnEnd?.Invoke();
            _signalBus.Fire(new PassMissionsTasksTextEvent
            {
                SmallText = MakeTaskList(),
                HideAndShow = CheckGroupForAnimation()
            });

            // Advancing waits for the current task; other matched tasks just turn done.
            if (task == _mission.Tasks[_mission.TaskIndex])
                _setNextTask = true;
        }
    }

    /// <summary>
    /// Go to next task.
    /// </summary>
    private void GoToNextTask()
    {
        if (!_setNextTask) return;

        // While game time is stopped, the flag stays set and the move is retried on the next
        // frame.
        if (_gameTime.TimeIsStopped()) return;

        _mission.TaskIndex++;
        _setNextTask = false;

        // Moving past the last task ends the mission.
        if (_mission.TaskIndex >= _mission.Tasks.Count)
        {
            EndMission();
            return;
        }

        var nextTask = _mission.Tasks[_mission.TaskIndex];

        // A next task that is already done is shown at once and the flag is set again, so a run of
        // done tasks is passed one per frame.
        if (nextTask.Done)
        {
            string log = "Going to next task";
            LocalizationManager.TryGetTranslation(nextTask.ShortDescription, out var translation);
            if(translation != string.Empty)
                log += ": \"" + translation + "\"";
            _logger.Log(LogType.Log, "Mission Controller", this, log, "", "GoToNextTask", 475);
            SetTask();
            _setNextTask = true;
        }
        else if (string.IsNullOrEmpty(nextTask.LongDescription))
            SetTask();
        else
        {
            // Uses the task's Delay when positive, else _bigTextDelay; with Delay 0 and the
            // default, it waits 2 s. TaskIndex already points at the new task during the wait, so
            // signals match against its group.
            var delay = nextTask.Delay > 0 ? nextTask.Delay : _bigTextDelay;
            Invoke("SetTaskDelayed", delay);
        }
    }

    /// <summary>
    /// Called by name through Invoke; LoadGame cancels it.
    /// </summary>
    private void SetTaskDelayed()
    {
        SetTask();
    }

    /// <summary>
    /// Also bound to SkipMissionEvent, so a mission can be ended from outside without finishing its
    /// tasks.
    /// </summary>
    private void EndMission()
    {
        if (_mission == null) return;
        if (_mission != null)
            _logger.Log(LogType.Log, "Mission Controller", this, "ENDING mission: \"" + _mission.ToString() + "\"", "", "EndMission", 502);

        _signalBus.Fire(new PassMissionsTasksTextEvent { SmallText = null });
        _signalBus.Fire(new PassMissionsBigTextEvent { BigText = "" });
        _signalBus.Fire(new ToggleTutorialArrowEvent { Show = false });
        _mission.OnEndMission?.Invoke();
        // Must be cleared before GetNextMission runs, because StartMission refuses while a mission
        // is set.
        _mission = null;
        _actualGroup = -1;
        Invoke("GetNextMission", 2f);
    }

    private void GetNextMission()
    {
        // While missions are toggled to paused, this pending step is dropped and scheduled again
        // when missions resume.
        if (_paused) return;
        if (_mission != null) return;
        if (_actualMissions == null) return; //Modding in other mission types..

        // Increments and then checks the bounds: in a list of 10, index 9 becomes 10, and the
        // chain ends instead.
        _missionIndex++;
        if (_actualMissions != null && _actualMissions.Count <= _missionIndex)
        {
            // Clearing the chain lets PlayDogMission or PlayCatMission choose a chain again.
            _actualMissions = null;
            _logger.Log(LogType.Log, "Mission Controller", this, "No more missions.", "", "GetNextMission", 526);
            return;
        }

        _logger.Log(LogType.Log, "Mission Controller", this, "Get next mission.", "", "GetNextMission", 531);
        StartMission(_actualMissions[_missionIndex]);
    }

    /// <summary>
    /// Resuming between missions schedules the next mission again, unless a call is already
    /// pending, because a call dropped while paused is not retried otherwise. Pausing does not stop
    /// a running mission's tasks.
    /// </summary>
    private void ToggleMissions(ToggleMissionsEvent myEvent)
    {
        _paused = myEvent.Pause;
        if (!_paused && _mission == null && _actualMissions != null && !IsInvoking("GetNextMission"))
            Invoke("GetNextMission", 2f);
    }

    /// <summary>
    /// Reset all tasks done at the Start of mission.
    /// </summary>
    private void RefreshAllTasks()
    {
        if (_mission.Tasks == null) return;
        if (_mission.Tasks.Count == 0) return;
        foreach (var task in _mission.Tasks)
        {
            task.Done = false;
        }
    }

    private void RefreshRebinding()
    {
        if (_mission == null) return;
        _mission.UpdateIcons();
    }

    /// <summary>
    /// On a settings refresh with introduction missions turned off, it releases every restriction
    /// the tutorial imposes, switches to free play and deactivates the controller. If the missions
    /// are still on, nothing changes.
    /// </summary>
    private void DisableMissionsInGame()
    {
        if (_gameplaySetting.ShowIntroductionMissions) return;

        _signalBus.Fire(new ToggleBlockEnterBuildModeEvent { Lock = false });
        _signalBus.Fire(new ToggleBlockExpandTerrainEvent { Block = false });
        _signalBus.Fire(new ToggleBlockAnimalDiseaseEvent { Block = false });
        _signalBus.Fire(new ShowHideItemsByIDInShopEvent { ID = ItemID.UNLOCK_EVERYTHING });
        _signalBus.Fire(new HideAllTutorialArrowsEvent{});

        // Both settings flags are changed directly on the shared settings object.
        _gameplaySetting.DuringTutorial = false;
        _gameplaySetting.FreePlay = true;
        _signalBus.Fire(new ToggleThrowingOutEvent { Enable = true });
        _signalBus.Fire(new ToggleLockEmailDeleteEvent { Lock = false });
        _signalBus.Fire(new ToggleHumansEvent { Lock = false });
        _signalBus.Fire(new ToggleLockFundsProcessEvent { Lock = false });
        _signalBus.Fire(new ToggleLockPuttingToAdoptEvent { Lock = false });
        _signalBus.Fire(new RemoveAllAnimalsToTakeEvent(
            new[] { AnimalType.Dog, AnimalType.Cat, AnimalType.Puppy, AnimalType.Kitten }));
        _signalBus.Fire(new ToggleLockRandomAnimalsToTakeEvent(false,
            new[] { AnimalType.Cat, AnimalType.Dog, AnimalType.Puppy, AnimalType.Kitten }));
        _signalBus.Fire(new ToggleInfinityFoodAndWaterEvent { Enable = false });
        _signalBus.Fire(new ToggleAnimalAlwaysHungryThirstyEvent { Enable = false });
        _signalBus.Fire(new ToggleBlockSaveGameEvent { Lock = false, Reason = BlockSavingReason.Tutorial });
        _signalBus.Fire(new ToggleBlockCancelAdEvent { Enable = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_HealingLevel1, Lock = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_WashingLevel1, Lock = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_OfficeLevel1, Lock = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_CatRunLevel1, Lock = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_DogRunLevel1, Lock = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_DogCagesLevel1, Lock = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_CatCagesLevel1, Lock = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_Carpot_TrashBin, Lock = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_Warehouse1, Lock = false });
        _signalBus.Fire(new ToggleModulesEvent { ID = ItemID.Building_PhotographerLvl1, Lock = false });
        _signalBus.Fire(new ToggleAnimalAlwaysCleanEvent { Enable = false });
        _signalBus.Fire(new ToggleLockFurnishedBuildingsEvent { Lock = false });
        _logger.Log(LogType.Log, "Mission Controller", this, "Disable missions in game ENABLED.", "", "DisableMissionsInGame", 603);
        // Deactivating the GameObject triggers OnDisable, so no mission signal is handled
        // afterwards.
        gameObject.SetActive(false);
    }

    #endregion CustomMethods
}

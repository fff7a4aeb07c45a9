using System;
using System.Collections.Generic;

/// <summary>
/// One story mission. MissionController sets its tasks, moves TaskIndex through them and calls
/// OnEndMission when the last group is done.
/// </summary>
public interface IMission
{
    List<MissionTask> Tasks { get; set; }
    int TaskIndex { get; set; }
    bool Initialized { get; set; }
    string MissionPassedText { get; set; }
    Action OnEndMission { get; set; }

    void SetTasks();
    void UpdateIcons();
    MissionSaveValues SaveValues();
    void LoadValues(MissionSaveValues values);
}

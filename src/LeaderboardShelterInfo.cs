/*
 * Serializable leaderboard entry for one shelter. Its setters raise OnParameterChange so listeners
 * can redraw, and the parameterless constructor keeps Name at "Unnamed".
 */
using UnityEngine;

[System.Serializable]
public class LeaderboardShelterInfo
{
    /// <summary>
    /// The field: target serializes the backing field, so the Inspector can edit these values while
    /// code keeps a private setter.
    /// </summary>
    [field: SerializeField] public string Name { get; private set; } = "Unnamed";
    [field: SerializeField] public int Points { get; private set; }
    [field: SerializeField] public Sprite Icon { get; private set; }
    public int CurrentLeague;
    [HideInInspector] public ShelterName ShelterType;
    [HideInInspector] public bool MyShelter;

    /// <summary>
    /// Raised through a null-conditional call, so having no listener is fine; changes to
    /// CurrentLeague, ShelterType and MyShelter raise nothing.
    /// </summary>
    [HideInInspector] public SimpleEvent OnParameterChange;

    public LeaderboardShelterInfo()
    {

    }

    public LeaderboardShelterInfo(string name, int points, Sprite icon, ShelterName shelterType, bool myShelter = false)
    {
        Name = name;
        Points = points;
        Icon = icon;
        MyShelter = myShelter;
        ShelterType = shelterType;
    }

    public void Rename(string name)
    {
        Name = name;

        OnParameterChange?.Invoke();
    }

    public void SetPoints(int points)
    {
        Points = points;

        OnParameterChange?.Invoke();
    }

    public void SetIcon(Sprite icon)
    {
        Icon = icon;

        OnParameterChange?.Invoke();
    }
}

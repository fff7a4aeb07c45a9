/*
 * Mirrors three reset options of GameplaySettings in load-panel toggles and writes changes back,
 * keeping the driveway and computer options from both being on.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Picks settings in LoadGame Panel
/// </summary>
public class TogglesLoadSaveModificators : MonoBehaviour
{
    [Inject] private readonly GameplaySettings _gameplaySettings;

    [SerializeField] private Toggle _resetToDriveway;
    [SerializeField] private Toggle _resetToComputer;
    [SerializeField] private Toggle _resetAnimals;

    private void OnEnable()
    {
        _resetToDriveway.isOn = _gameplaySettings.ResetPlayerPositionToDriveway;
        // Driveway wins if both flags are set, so the two toggles never show on together.
        _resetToComputer.isOn = !_gameplaySettings.ResetPlayerPositionToDriveway && _gameplaySettings.ResetPlayerPositionToComputer;
        _resetAnimals.isOn = _gameplaySettings.ResetAnimalsPosition;
    }

    /// <summary>
    /// Turning one position option on turns the other off in the settings; turning it off leaves
    /// the other unchanged. The toggle widgets are only refreshed from the settings in OnEnable.
    /// </summary>
    public void ToggleDrivewayPosition(bool toggle)
    {
        _gameplaySettings.ResetPlayerPositionToDriveway = toggle;
        if (toggle)
        {
            _gameplaySettings.ResetPlayerPositionToComputer = false;
        }
    }

    public void ToggleComputerPosition(bool toggle)
    {
        _gameplaySettings.ResetPlayerPositionToComputer = toggle;
        if (toggle)
        {
            _gameplaySettings.ResetPlayerPositionToDriveway = false;
        }
    }

    public void ToggleAnimalsPosition(bool toggle)
    {
        _gameplaySettings.ResetAnimalsPosition = toggle;
    }
}

/*
 * Deactivates its object in the prologue or in the full game, depending on the chosen ToggleType;
 * it never activates anything.
 */
using UnityEngine;
using Zenject;

public class OnPrologueToggle : MonoBehaviour
{
    #region Serialize Fields

    [SerializeField] private ToggleType _toggleType;
    private enum ToggleType { DisableOnPrologue, DisableOnFullGame }
    
    #endregion
    
    #region Members

    [Inject] private readonly GameplaySettings _gameplaySettings;

    #endregion

    #region Unity Methods

    /// <summary>
    /// If injection has not happened by Awake, the check is retried through a zero-delay Invoke; if
    /// settings are still missing then, the object is deactivated.
    /// </summary>
    private void Awake()
    {
        if (_gameplaySettings == null)
        {
            Invoke(nameof(LateAwake), 0f);
            return;
        }
        
        ChangeActiveness();
    }

    private void LateAwake()
    {
        if (_gameplaySettings == null)
        {
            gameObject.SetActive(false);
            return;
        }
        
        
        ChangeActiveness();
    }

    #endregion

    #region Custom Methods

    private void ChangeActiveness()
    {
        // Both checks cannot match at once, since one needs IsPrologue true and the other false.
        if (_gameplaySettings.IsPrologue && _toggleType == ToggleType.DisableOnPrologue)
        {
            gameObject.SetActive(false);
        }

        if (!_gameplaySettings.IsPrologue && _toggleType == ToggleType.DisableOnFullGame)
        {
            gameObject.SetActive(false);
        }
    }
    
    #endregion
    
}

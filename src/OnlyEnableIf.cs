/*
 * Keeps its object active only when the current GameType equals the chosen one. The check runs
 * once at Awake or, when injection is late, in a zero-delay Invoke that deactivates the object if
 * settings are still missing.
 */
using UnityEngine;
using Zenject;

public class OnlyEnableIf : MonoBehaviour
{
    #region Serialize Fields

    [SerializeField] private GameType _gameType;

    #endregion
    
    #region Members

    [Inject] private readonly GameplaySettings _gameplaySettings;
    #endregion

    #region Unity Methods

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
        // Sets activeness in both directions, unlike OnPrologueToggle, which only disables.
        gameObject.SetActive(_gameplaySettings.GameType == _gameType);
    }
    
    #endregion
    
}

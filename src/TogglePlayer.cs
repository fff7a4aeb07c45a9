/*
 * Handles BlockPlayerEvent by logging which caller blocked or unblocked player interaction and
 * switching two object groups. Blocking deactivates the first list and activates the second;
 * unblocking does the reverse.
 */
using UnityEngine;
using Zenject;

public class TogglePlayer : MonoBehaviour
{
    #region Serialize Fields & Members

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly Logger _logger;
    
    [SerializeField] private GameObject[] _disableWhileOn;
    [SerializeField] private GameObject[] _enableWhileOn;

    private bool _currentlyBlocked;
    
    #endregion

    #region Unity Methods

    private void OnEnable() => _signalBus.Subscribe<BlockPlayerEvent>(Toggle);

    private void OnDisable() => _signalBus.Unsubscribe<BlockPlayerEvent>(Toggle);

    #endregion

    #region Custom Methods

    private void Toggle(BlockPlayerEvent blockPlayer)
    {
        if (blockPlayer.Blocked)
        {
            // Both block and unblock are logged as warnings in the UnityDebug category.
            _logger.Log(LogType.Warning, LogCategory.UnityDebug, this, $"Player interaction disabled by {blockPlayer.Caller}");   
        }
        else
        {
            _logger.Log(LogType.Warning, LogCategory.UnityDebug, this, $"Player interaction enabled by {blockPlayer.Caller}");
        }
        
        _currentlyBlocked = blockPlayer.Blocked;
        EnableDisableItems(blockPlayer.Blocked);
    }
    
    /// <summary>
    /// Each object's state depends only on the latest event, so repeated events with the same flag
    /// change nothing.
    /// </summary>
    private void EnableDisableItems(bool toggle)
    {
        foreach (var item in _disableWhileOn) 
            item.SetActive(!toggle);
        foreach (var item in _enableWhileOn) 
            item.SetActive(toggle);
    }
    
    #endregion
}

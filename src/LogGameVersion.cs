/*
 * Logs Application.version through the injected logger once at start.
 */
using UnityEngine;
using Zenject;

public class LogGameVersion : MonoBehaviour
{
  [Inject]
  private readonly Logger _logger;
  
  private void Start()
  {
    LogVersion();
  }

  private void LogVersion()
  {
    _logger.Log(LogType.Log, "Game Version", this, "Game Version: " + Application.version);
  }
}

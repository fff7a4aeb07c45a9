/*
 * Writes to the injected logger, once at start, whether the game is running in the Unity Editor or
 * in a build.
 */
using UnityEngine;
using Zenject;

public class LogEditorOrDeploymentTarget : MonoBehaviour
{
  [Inject]
  private readonly Logger _logger;

  private void Start()
  {
    LogIsEditor();
  }

  private void LogIsEditor()
  {
    string text = "The game is being run ";
    text += Application.isEditor ? "FROM the Unity Editor." : " NOT FROM Unity Editor (from Deployment Target/Build)";
    _logger.Log(LogType.Log, "Editor Or Deployment Target", this, text);
  }
}

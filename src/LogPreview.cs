/*
 * Opens the log panel and fills it with the debug manager's log content at the moment of clicking.
 */
using TMPro;
using UnityEngine;
using Zenject;

public class LogPreview : MonoBehaviour
{
    [Inject] private readonly DebugManager debugManager = default;
    
    [SerializeField] private TextMeshProUGUI _logContentText;
    [SerializeField] private GameObject _logObject;

    public void OpenLogPreviewButton()
    {
        _logObject.SetActive(true);
        var logText = debugManager.GetLogContent();
        _logContentText.text =  logText;
    }
}

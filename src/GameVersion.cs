/*
 * Shows the application version in a label, prefixed with "V.".
 */
using TMPro;
using UnityEngine;

public class GameVersion : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _versionLabel;

    private void Start()
    {
        _versionLabel.text = "V." + Application.version;
    }
}

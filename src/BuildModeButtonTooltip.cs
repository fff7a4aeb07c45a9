/*
 * Reports whether both its header and description labels currently hold empty text.
 */
using TMPro;
using UnityEngine;

public class BuildModeButtonTooltip : MonoBehaviour
{
    public BuildModeButtonTooltip()
    {
    }

    [SerializeField]
    private TextMeshProUGUI _header = null;

    [SerializeField]
    private TextMeshProUGUI _description = null;

    public bool IsTooltipEmpty()
    {
        return _description.text == string.Empty && _header.text == string.Empty;
    }
}

/*
 * UI panel for one save file entry, holding text fields for its name and date. When a DLC is
 * missing, it activates a shared blockade parent and blocks the matching DLC blockade.
 */
using System.Collections.Generic;
using TMPro;
using ExtraSaveType;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveFilePanel : MonoBehaviour
{
    public TextMeshProUGUI FileName;
    public TextMeshProUGUI Date;

    public bool NotCompatible;
    public string SaveFileName;
    public SceneName SceneName;

    [HideInInspector]
    public string SavePatch;

    [SerializeField]
    private GameObject _dlcBlockadeParent;

    [SerializeField]
    private List<DLCBlockade> _blockades;

    /// <summary>
    /// Takes the first blockade whose IsAvailable returns true for dlc. If none matches, it logs an
    /// error and returns before the parent is activated, so nothing is shown. Otherwise it
    /// activates the parent first and then calls that blockade's Block.
    /// </summary>
    public void DLCNotAvailable(DLCName dlc)
    {
        DLCBlockade blockade = _blockades.Find(b => b.IsAvailable(dlc));

        if (blockade == null)
        {
            Debug.LogError($"Coudn't find dlc blockade for: {dlc}");
            return;
        }

        TryToEnableDLCBlocker();

        blockade.Block();
    }

    private void TryToEnableDLCBlocker()
    {
        _dlcBlockadeParent.SetActive(true);
    }
}

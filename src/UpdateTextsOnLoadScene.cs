/*
 * On Start, finds every TextMeshPro text in the scene, both UI and world-space, and forces each to
 * rebuild its vertex data and mesh; texts on inactive objects are not found and so are skipped.
 */
using UnityEngine;
using TMPro;

public class UpdateTextsOnLoadScene : MonoBehaviour
{
    void Start()
    {
        var tmpTextsUGUI = FindObjectsOfType<TextMeshProUGUI>(false);
        var tmpTexts = FindObjectsOfType<TextMeshPro>(false);

        for (int i = 0; i < tmpTextsUGUI.Length; i++)
        {
            tmpTextsUGUI[i].UpdateVertexData();
            tmpTextsUGUI[i].ForceMeshUpdate();
        }

        for (int i = 0; i < tmpTexts.Length; i++)
        {
            tmpTexts[i].UpdateVertexData();
            tmpTexts[i].ForceMeshUpdate();
        }
    }
}

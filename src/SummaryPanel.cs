/*
 * A UI row that shows a localized title set by its term key, next to an amount string it displays
 * as given.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class SummaryPanel : MonoBehaviour
{
    [SerializeField] private Localize _tittle;
    [SerializeField] private TextMeshProUGUI _amount;

    public void SetItem(string tittle, string amount)
    {
        _tittle.SetTerm(tittle);
        _amount.text = amount;
    }
}

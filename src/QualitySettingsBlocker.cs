/*
 * Shows a blocker object over one quality setting control and makes the control non-interactable
 * while blocked, reversing both when unblocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualitySettingsBlocker : MonoBehaviour
{
    [SerializeField] private GameObject _blocker;
    [SerializeField] private Selectable _controller;

    public void BlockQualitySetting(bool isBlocked)
    {
        _blocker.SetActive(isBlocked);
        _controller.interactable = !isBlocked;
    }

    public Selectable GetController() => _controller;
}

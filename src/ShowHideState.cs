/*
 * Sends every assigned Animator the "Show" or "Hide" trigger so the whole group switches state
 * together.
 */
using UnityEngine;

public class ShowHideState : MonoBehaviour
{
    [SerializeField] private Animator[] _animators;

    private void Start()
    {
    }

    public void Show()
    {
        SetTriggers("Show", "Hide");
    }

    public void Hide()
    {
        SetTriggers("Hide", "Show");
    }

    private void SetTriggers(string trigger, string resetTrigger)
    {
        // Clearing the opposite trigger keeps an unconsumed earlier request from firing
        // afterwards.
        for (int i = 0; i < _animators.Length; ++i)
        {
            _animators[i].ResetTrigger(resetTrigger);
            _animators[i].SetTrigger(trigger);
        }
    }
}

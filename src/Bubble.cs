/*
 * Raises its event on disable, then drops all subscribers.
 */
using UnityEngine;

public class Bubble : MonoBehaviour
{
    public event SimpleEvent OnBubbleDisabled;
    public void OnDisable()
    {
        OnBubbleDisabled?.Invoke();
        OnBubbleDisabled = null;
    }
}

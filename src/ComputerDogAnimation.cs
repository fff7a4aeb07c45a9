/*
 * Sets the animator speed from a 0-to-1 value, clamped by Mathf.Lerp to the range 0 to 20, so 0.5
 * gives a speed of 10.
 */
using UnityEngine;

public class ComputerDogAnimation : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    public void ChangeSpeed(float value)
    {
        _animator.speed = Mathf.Lerp(0f, 20f, value);
    }
}

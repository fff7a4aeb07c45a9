/*
 * Raises a serialized UnityEvent whenever Done is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoneAnimating : MonoBehaviour
{
    [SerializeField] private UnityEvent _onDone;
    
    public void Done()
    {
        _onDone?.Invoke();
    }
}

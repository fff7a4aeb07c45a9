/*
 * Raises a serialized UnityEvent whenever Close is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class CloseObject : MonoBehaviour
{
    [SerializeField] private UnityEvent _onClose;

    public void Close()
    {
        _onClose?.Invoke();
    }
}

/*
 * Base for components that move their object themselves each physics step while a flag is set;
 * subclasses supply UpdatePosition and UpdateRotation. Starting applies StartRotation and sets the
 * flag; ending restores StartPosition and clears it.
 */
using UnityEngine;
using Zenject;

public class MoveAutonomously : MonoBehaviour
{
    [Inject] protected readonly PlayerHandle _player;
    
    protected bool _moveAutonomously;
    
    private void Awake()
    {
    }

    private void FixedUpdate()
    {
        if (!_moveAutonomously) return;
        OnMoving();
    }

    protected virtual void OnMoving()
    {
        UpdatePosition();
        UpdateRotation();
    }

    protected virtual void UpdatePosition() { }
    protected virtual void UpdateRotation() { }

    /// <summary>
    /// By default both return the current transform values, so starting and ending leave the object
    /// where it is unless a subclass overrides them.
    /// </summary>
    protected virtual Quaternion StartRotation => transform.rotation;

    protected virtual Vector3 StartPosition => transform.position;

    public virtual void StartMovingAutonomously()
    {
        transform.rotation = StartRotation;
        _moveAutonomously = true;
    }

    public virtual void EndMovingAutonomously()
    {
        transform.position = StartPosition;
        _moveAutonomously = false;
    }
}

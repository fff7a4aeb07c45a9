/*
 * Turns button-style requests into continuous movement. Each setter stores a target index and a
 * direction, and Update repeats the matching FurnitureLift call every frame until ResetMovement
 * sets the indices back to -1.
 */
using UnityEngine;

public class PhotoTable : MonoBehaviour
{
    [SerializeField] private FurnitureLift _furnitureLift = null;

    /// <summary>
    /// -1 means idle, 0 or more picks one lift part, and -5 means all parts; for example, LiftUp(2)
    /// makes Lift(2) run every frame, and LiftDownAll makes LowerAll run every frame.
    /// </summary>
    private int _liftIndex = -1;
    
    private int _rotateLeftRightIndex = -1;
    private int _rotateForwardBackwardIndex = -1;
    
    private bool _rotateLeft = false;
    private bool _rotateBackward = false;
    private bool _liftUp = false;

    private void Update()
    {
        ProcessMovement();
    }

    public void LiftUpAll()
    {
        _liftIndex = -5;
        _liftUp = true;
    }
    
    public void LiftDownAll()
    {
        _liftIndex = -5;
        _liftUp = false;
    }

    public void LiftUp(int index)
    {
        _liftIndex = index;
        _liftUp = true;
    }
    
    public void LiftDown(int index)
    {
        _liftIndex = index;
        _liftUp = false;
    }

    public void RotateLeft(int index)
    {
        _rotateLeftRightIndex = index;
        _rotateLeft = true;
    }

    public void RotateRight(int index)
    {
        _rotateLeftRightIndex = index;
        _rotateLeft = false;
    }

    public void ResetMovement()
    {
        _rotateLeftRightIndex = -1;
        _rotateForwardBackwardIndex = -1;
        // The direction flags are left as they are, since they are read only while an index is
        // active.
        _liftIndex = -1;
    }

    private void ProcessMovement()
    {
        // Other negative values such as -3 move nothing here; -5 is handled by the separate branch
        // below.
        if (_liftIndex >= 0)
        {
            if (_liftUp)
            {
                _furnitureLift.Lift(_liftIndex);
            }
            else
            {
                _furnitureLift.Lower(_liftIndex);
            }
        }

        if (_liftIndex == -5)
        {
            if (_liftUp)
            {
                _furnitureLift.LiftAll();
            }
            else
            {
                _furnitureLift.LowerAll();
            }
        }
        
        // Lift and rotation are checked independently, so both can run in the same frame.
        if (_rotateLeftRightIndex >= 0)
        {
            if (_rotateLeft)
            {
                _furnitureLift.RotateLeft(_rotateLeftRightIndex);
            }
            else
            {
                _furnitureLift.RotateRight(_rotateLeftRightIndex);
            }
        }
        
        if (_rotateForwardBackwardIndex >= 0)
        {
            if (_rotateBackward)
            {
                _furnitureLift.RotateForward(_rotateForwardBackwardIndex);
            }
            else
            {
                _furnitureLift.RotateBackwards(_rotateForwardBackwardIndex);
            }
        }
    }
}

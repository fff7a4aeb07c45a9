/*
 * Moves and rotates parts of a piece of furniture with DOTween tweens, each part described by one
 * FurnitureSegment entry. A rotation step adds or subtracts a fixed per-segment angle on one local
 * axis and is refused when the result would pass a configured limit. Lifting works on a single
 * shared 0–1 fraction, _currentLift, which is mapped onto each segment's local Y range; Start
 * applies _startingLiftPoint to every liftable segment. LiftAll and LowerAll restore the shared
 * fraction before each segment, so every segment steps from the same value.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FurnitureLift : MonoBehaviour
{
    /// <summary>
    /// This is the fraction between each segment's LowestPoint and HighestPoint applied in Start;
    /// 0.5 places a segment halfway.
    /// </summary>
    [SerializeField, Range(0,1)] private float _startingLiftPoint = 0.5f; 
    [SerializeField] private float _currentRotationX; 
    [SerializeField] private float _currentRotationY; 
    /// <summary>
    /// There is one shared lift fraction for all segments, not one per segment; each SetLift call
    /// overwrites it.
    /// </summary>
    [SerializeField] private float _currentLift;
    [SerializeField] private List<FurnitureSegment> _furnitureSegments; 
    // Start is called before the first frame update
    void Start()
    {
        SetLiftAll(_startingLiftPoint); 
    }
    public void RotateRight(int index)
    {

        if (_furnitureSegments[index].IsRotatable)
        {
            // The target keeps the current x and z and adds RotateY to the current euler y.
            // Because the step is taken from the current rotation, a call made during a running
            // tween starts from the partly rotated angle.
            Vector3 rotation = new Vector3(_furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.x,
                _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.y + (_furnitureSegments[index].RotateY),
                _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.z);

            // Maps euler y above 180 to negative, like the x checks below; the limit uses
            // HasMaxAngleY.
            float currentAngleY = _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.y;
            if (currentAngleY > 180)
            {
                currentAngleY -= 360;
            }
            // For example, at local y 350 the angle reads -10; with RotateY 15 and maxAngleY 0 the
            // step would reach 5, so it is refused.
            if (currentAngleY + _furnitureSegments[index].RotateY > _furnitureSegments[index].maxAngleY
                && _furnitureSegments[index].HasMaxAngleY)
            {
                return;
            }
            _furnitureSegments[index].SegmentObject.transform.DOLocalRotate(rotation, _furnitureSegments[index].RotateYTime); 
        }
    }

    public void RotateLeft(int index)
    {

        if (_furnitureSegments[index].IsRotatable)
        {
            Vector3 rotation = new Vector3(_furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.x,
                _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.y - (_furnitureSegments[index].RotateY),
                _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.z);

            float currentAngleY = _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.y;
            if (currentAngleY > 180)
            {
                currentAngleY -= 360;
            }
            // For example, at y 10 with RotateY 15 and minAngleY 0 the step would reach -5, so it
            // is refused.
            if (currentAngleY - _furnitureSegments[index].RotateY < _furnitureSegments[index].minAngleY 
                && _furnitureSegments[index].HasMaxAngleY)
            {
                return;
            }
            _furnitureSegments[index].SegmentObject.transform.DOLocalRotate(rotation, _furnitureSegments[index].RotateYTime);
        }
    }
    public void RotateForward(int index)
    {

        if (_furnitureSegments[index].IsRotatable)
        {
            Vector3 rotation = new Vector3(_furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.x + (_furnitureSegments[index].RotateX),
                _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.y,
                _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.z);

            float currentAngle = _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.x;

            // Euler x comes back in 0–360, so values above 180 are shifted to negative to make the
            // limit compare work around 0; 300 becomes -60.
            if(currentAngle > 180)
            {
                currentAngle -= 360; 
            }


            if (currentAngle + _furnitureSegments[index].RotateX > _furnitureSegments[index].maxAngleX
                && _furnitureSegments[index].HasMaxAngleX)
            {
                return;
            }
            _furnitureSegments[index].SegmentObject.transform.DOLocalRotate(rotation, _furnitureSegments[index].RotateXTime);
        }
    }
    public void RotateBackwards(int index)
    {

        if (_furnitureSegments[index].IsRotatable)
        {
            Vector3 rotation = new Vector3(_furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.x - (_furnitureSegments[index].RotateX),
            _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.y,
                _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.z);

            float currentAngle = _furnitureSegments[index].SegmentObject.transform.localRotation.eulerAngles.x;

            if (currentAngle > 180)
            {
                currentAngle -= 360;
            }


            // This mirrors RotateForward: the step is refused when it would drop below minAngleX
            // while the limit flag is set.
            if (currentAngle - _furnitureSegments[index].RotateX < _furnitureSegments[index].minAngleX
                && _furnitureSegments[index].HasMaxAngleX)
            {
                return;
            }
            _furnitureSegments[index].SegmentObject.transform.DOLocalRotate(rotation, _furnitureSegments[index].RotateXTime);
        }
    }

    private void SetLift(int index, float desiredLift)
    {
        _currentLift = desiredLift; 
        // An empty list or an index past the end leaves every segment untouched.
        if (_furnitureSegments.Count == 0 || index >= _furnitureSegments.Count)
            return; 

        // This is a linear map of the fraction onto the segment range; LowestPoint 0, HighestPoint
        // 2 and lift 0.25 give local y 0.5.
        float y = (_furnitureSegments[index].LowestPoint + (_furnitureSegments[index].HighestPoint - _furnitureSegments[index].LowestPoint) * desiredLift); 
        _furnitureSegments[index].SegmentObject.transform.DOLocalMoveY(y, _furnitureSegments[index].LiftTime);
    }

    public void Lift(int index)
    {
        // The step is applied only when the result stays strictly between 0 and 1, so a step that
        // would reach either end is dropped rather than clamped; at 0.75 with LiftSpeed 0.25,
        // nothing happens.
        if(_currentLift + _furnitureSegments[index].LiftSpeed < 1 
            && _currentLift + _furnitureSegments[index].LiftSpeed > 0 )
        {
            SetLift(index, _currentLift + _furnitureSegments[index].LiftSpeed); 
        }
    }
    public void Lower(int index)
    {
        if (_currentLift - _furnitureSegments[index].LiftSpeed < 1 
            && _currentLift - _furnitureSegments[index].LiftSpeed > 0)
        {
            SetLift(index, _currentLift - _furnitureSegments[index].LiftSpeed);
        }
    }
    private void SetLiftAll(float lift)
    {
        if (_furnitureSegments.Count == 0)
            return;
        for (int i = 0; i < _furnitureSegments.Count; i++)
        {
            // Segments not flagged IsLiftable are skipped. Each SetLift call sets the shared
            // fraction, so it ends equal to lift when any segment is liftable.
            if (_furnitureSegments[i].IsLiftable)
            {
                SetLift(i, lift);
            }
        }
    }
    /// <summary>
    /// Each Lift or Lower starts from the _currentLift held before the call, so segments move
    /// together.
    /// </summary>
    public void LiftAll()
    {
        if (_furnitureSegments.Count == 0)
            return;
        float startLift = _currentLift;
        float endLift = startLift;
        for (int i = 0; i < _furnitureSegments.Count; i++)
        {
            if (!_furnitureSegments[i].IsLiftable)
                continue;
            _currentLift = startLift;
            Lift(i);
            // The highest result is kept, so the shared fraction rises if at least one segment's
            // step fits inside 0–1, and stays at startLift if none does.
            endLift = Mathf.Max(endLift, _currentLift);
        }
        _currentLift = endLift;
    }
    public void LowerAll()
    {

        if (_furnitureSegments.Count == 0)
            return;
        float startLift = _currentLift;
        float endLift = startLift;
        for (int i = 0; i < _furnitureSegments.Count; i++)
        {
            if (!_furnitureSegments[i].IsLiftable)
                continue;
            _currentLift = startLift;
            Lower(i);
            // The lowest result is kept; with a start of 0.5 and a step of 0.25 on a liftable
            // segment, the fraction ends at 0.25.
            endLift = Mathf.Min(endLift, _currentLift);
        }
        _currentLift = endLift;
    }

}

/*
 * Snaps a pointer onto the line through _p1 and _p2 and supplies a matching rotation, but only
 * within _maxPointerDistance of that line. Points farther away pass through unchanged.
 */
using UnityEngine;

public class SnapInformation : MonoBehaviour
{
    [SerializeField] private Transform _p1;
    [SerializeField] private Transform _p2;
    [SerializeField] private float _rotationToSet = 0;
    
    [SerializeField] private float _maxPointerDistance = 3; 
    
    private void Start()
    {
        
    }

    public Vector3 GetClosesPoint(Vector3 point)
    {
        // This projects onto the infinite line, not the segment. With _p1 at the origin, _p2 at
        // (10,0,0) and the point at (4,0,2), pos is (4,0,0) at distance 2, which snaps under the
        // default limit of 3.
        var pos = Vector3.Project(point - _p1.position, _p2.position - _p1.position) + _p1.position;

        if (Vector3.Distance(point, pos) > _maxPointerDistance)
        {
            return point;
        }
        
        return pos;
    }

    public Quaternion GetRotation(Vector3 point, Quaternion rotation)
    {
        var pos = Vector3.Project(point - _p1.position, _p2.position - _p1.position) + _p1.position;
        
        if (Vector3.Distance(point, pos) > _maxPointerDistance)
        {
            return rotation;
        }

        // Within range, the incoming rotation is ignored and this object's rotation is returned
        // with _rotationToSet added to its yaw.
        return Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + _rotationToSet, transform.rotation.eulerAngles.z);
    }
}

/*
 * Draws the leash with the LineRenderer as a cubic Bezier curve from _linePoint to the bound
 * animal's leash point, and hides the line when no animal is bound. The rope sags more the closer
 * the two ends are.
 */
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(BaseLeash))]
public class LeashVisualization : MonoBehaviour
{
    [SerializeField] private Transform _linePoint;
    [SerializeField] private int _numberOfPoints = 10;
    [SerializeField] private float _maxDistance = 5;
    [SerializeField] private float _minHeight = 1;
    [SerializeField, Range(0,1)] private float _p1Distance = 0.3f;
    [SerializeField, Range(0,1)] private float _p2Distance = 0.6f;
    /// <summary>
    /// Evaluated again on every access, so it follows bind and unbind changes at once.
    /// </summary>
    private Transform _targetTransform => leash.Animal == null ? null : leash.Animal.AnimalInfo.LeashPoint;
    private BaseLeash leash;
    private LineRenderer _lineRenderer;
    // Start is called before the first frame update
    void Start()
    {
        leash = GetComponent<BaseLeash>()
            ;
        _lineRenderer = GetComponent<LineRenderer>();
        // One extra point for the exact end at the animal.
        _lineRenderer.positionCount = _numberOfPoints + 1;
    }

    void Update()
    {
        VisualizeLeash();
    }

    private void VisualizeLeash()
    {
        if (_targetTransform == null)
        {
            _lineRenderer.enabled = false;
            return;
        }
        
        _lineRenderer.enabled = true;
        Vector3[] points = new Vector3 [_numberOfPoints + 1];
        for (int i = 0; i < _numberOfPoints; i++)
        {
            points[i] = GetLeashPosition((float) i / (float) _numberOfPoints);
        }
        // The loop stops at t = (n-1)/n, so the last point is set to the animal's leash point
        // directly.
        points[_numberOfPoints] = _targetTransform.position;
        _lineRenderer.SetPositions(points);
    }

    /// <summary>
    /// Both inner control points sit 30% and 60% of the way along the straight line and are lowered
    /// by the sag. Example: 2.5 units apart, _maxDistance 5, _minHeight 1 gives a sag of 0.5, and
    /// at 5 or more the sag is 0. The nested Lerps evaluate the curve at t.
    /// </summary>
    private Vector3 GetLeashPosition(float t)
    {
        Vector3 zero = _targetTransform.position;
        Vector3 direction = _linePoint.position;
        float offset =
            Mathf.Lerp(_minHeight, 0,
                Vector3.Distance(direction, zero) / _maxDistance);
        Vector3 firstPoint = Vector3.Lerp(direction, zero, _p1Distance);
        Vector3 secondPoint = Vector3.Lerp(direction, zero, _p2Distance);
        firstPoint.y -= offset;
        secondPoint.y -= offset;
        
        Vector3 position1 = Vector3.Lerp(direction, firstPoint, t);
        Vector3 position2 = Vector3.Lerp(firstPoint, secondPoint, t);
        Vector3 position3 = Vector3.Lerp(secondPoint, zero, t);

        Vector3 position4 = Vector3.Lerp(position1, position2, t);
        Vector3 position5 = Vector3.Lerp(position2, position3, t);

        return Vector3.Lerp(position4, position5, t);
    }
    
}

/*
 * Builds a ring of world-space points on an ellipse around a given transform and answers which
 * ring point lies nearest to a position. Activate sizes the axes from a bounds vector shrunk by
 * the reduction percentage, then samples the ellipse once into _points. GetClosestPoint only reads
 * that cached array, so before any successful Activate it logs an error and returns the zero
 * vector. Optional debug spheres mark every sampled point, and the nearest one is tinted green.
 * The rotation duration and speed modifier are only exposed for other code to read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class EllipseCalculator : MonoBehaviour
{
    /// <summary>
    /// Number of samples around the ellipse; points are spaced 1/_pathResolution of a full turn
    /// apart, so 37 gives steps of about 9.7 degrees. With zero, _points becomes an empty array and
    /// GetClosestPoint returns the zero vector.
    /// </summary>
    [SerializeField] private int _pathResolution = 37;
    [SerializeField] private float _rotationDuration = 1f;
    /// <summary>
    /// Fraction cut from each bound before it becomes an axis; 0.25 turns a bound of 2 into an axis
    /// of 1.5. The cap below 1 keeps axes positive for positive bounds.
    /// </summary>
    [SerializeField, Range(0f, 0.99f)] private float _sizeReductionPercentage;
    [SerializeField, Range(1f, 5f)] private float _rotationSpeedModifier;

    /// <summary>
    /// After SetAxes this always holds the larger of the two reduced bounds, and it is laid along
    /// the center's local z.
    /// </summary>
    private float _majorAxis;
    private float _minorAxis;
    /// <summary>
    /// World positions from the last CalculateEllipse; null until the first Activate and not
    /// cleared by Deactivate.
    /// </summary>
    private Vector3[] _points;
    /// <summary>
    /// Transform the ring was last built around; Activate compares against it to skip rebuilding,
    /// and Deactivate nulls it so the next Activate rebuilds.
    /// </summary>
    private Transform _center;
    
    private readonly List<GameObject> _debuggingSpheres = new List<GameObject>();

    public bool isDebuggingOn;

    public float RotationDuration => _rotationDuration;
    public float RotationSpeedModifier => _rotationSpeedModifier;
    
    private bool _isActive;

    public void Activate(Transform center, Vector3 bounds)
    {
        if (center == null)
            return;
        
        // With the same center as before the existing points are kept, so new bounds passed with
        // an unchanged center have no effect until Deactivate clears _center.
        if (center == _center)
            return;
        
        _center = center;
        SetAxes(bounds);
        // bounds.y becomes a vertical offset in the center's local space.
        CalculateEllipse(_center, bounds.y);

        _isActive = true;
    }

    /// <summary>
    /// Reduces the x and z bounds, clamps non-positive results to 0.1 and orders them so _majorAxis
    /// &gt;= _minorAxis. Because of the swap the long side always lands on local z: bounds x=1, z=3
    /// and bounds x=3, z=1 both give major 3 and minor 1.
    /// </summary>
    private void SetAxes(Vector3 bounds)
    {
        var majorAxis = bounds.x - (bounds.x * _sizeReductionPercentage);
        var minorAxis = bounds.z - (bounds.z * _sizeReductionPercentage);

        if (majorAxis <= 0)
            majorAxis = 0.1f;

        if (minorAxis <= 0)
            minorAxis = 0.1f;
        
        if(majorAxis >= minorAxis)
        {
            _majorAxis = majorAxis;
            _minorAxis = minorAxis;
        }
        else
        {
            _minorAxis = majorAxis;
            _majorAxis = minorAxis;
        }
    }

    /// <summary>
    /// Cached _points stay after this, so GetClosestPoint keeps answering from the old ring. Debug
    /// spheres are removed only if debugging is still on at this moment.
    /// </summary>
    public void Deactivate()
    {
        _center = null;
        
        if (isDebuggingOn)
            RemoveDebuggingSpheres();
        
        _isActive = false;
    }

    public bool IsEllipseCalculatorActive()
    {
        return _isActive;
    }

    /// <summary>
    /// Maps a fraction of a full turn to local (x, z). Step 0 gives (0, major), 0.25 gives (minor,
    /// 0) and 0.5 gives (0, -major), so the trace runs from local +z toward +x.
    /// </summary>
    private Vector2 CalculatePointPosition(float step)
    {
        var angle = Mathf.PI * 2 * step;

        var x = Mathf.Sin(angle) * _minorAxis;
        var z = Mathf.Cos(angle) * _majorAxis;

        return new Vector2(x, z);
    }

    /// <summary>
    /// Samples _pathResolution evenly spaced steps in [0,1). Each local offset (x, heightOffset, z)
    /// is rotated by the center's orientation through TransformDirection, which ignores scale, and
    /// then added to the center position. Points are fixed in world space at build time and do not
    /// follow later movement of the center.
    /// </summary>
    private void CalculateEllipse(Transform center, float heightOffset = 0)
    {
        var points = new Vector3[_pathResolution];

        for (var i = 0; i < _pathResolution; i++)
        {
            var point2D = CalculatePointPosition(i / (float)_pathResolution);

            var localDirection = center.TransformDirection(new Vector3(point2D.x, heightOffset, point2D.y));
            var centerTransformPoisition = center.position;
            
            var point = new Vector3(centerTransformPoisition.x + localDirection.x, 
                centerTransformPoisition.y + localDirection.y, centerTransformPoisition.z + localDirection.z);
            
            points[i] = point;
            
            // Markers are created in the same pass, so there is one sphere per point built while
            // debugging is on.
            if (isDebuggingOn)
                AddDebuggingSpheres(points[i]);
        }

        _points = points;
    }
    
    /// <summary>
    /// Linear scan over all cached points. On a tie the earlier index wins, because only a strictly
    /// smaller distance replaces the candidate.
    /// </summary>
    public Vector3 GetClosestPoint(Vector3 position)
    {
        if (_points == null)
        {
            Debug.LogError("Ellipse Calculator || List of ellipse points is EMPTY! Returning Vector3.zero");
            return Vector3.zero;
        }
        
        var tempPoint = new Vector3();
        
        for (var index = 0; index < _points.Length; index++)
        {
            // Seeds the candidate with the first point so later comparisons have a baseline.
            if (index == 0)
                tempPoint = _points[index];

            if (Vector3.Distance(position, _points[index]) < Vector3.Distance(position, tempPoint))
                tempPoint = _points[index];
        }

        if (isDebuggingOn)
            PaintDebuggingSpheres(tempPoint);
        
        return tempPoint;
    }
    
    /// <summary>
    /// Tints a marker green when its position matches the chosen point under Vector3 equality, and
    /// magenta otherwise; the chosen value comes from the same positions the markers were placed
    /// at.
    /// </summary>
    private void PaintDebuggingSpheres(Vector3 activeSphere)
    {
        if (_debuggingSpheres == null)
            return;

        foreach (var sphere in _debuggingSpheres)
            sphere.GetComponent<MeshRenderer>().material.color = sphere.transform.position == activeSphere ? Color.green : Color.magenta;
    }

    /// <summary>
    /// Spawns a small sphere marker with its collider disabled, so markers take no part in physics.
    /// </summary>
    private void AddDebuggingSpheres(Vector3 position)
    {
        var newSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        newSphere.transform.localScale = new Vector3(0.03f, 0.03f, 0.03f);
        
        _debuggingSpheres.Add(newSphere);

        if (newSphere.TryGetComponent(out SphereCollider sphereCollider))
            sphereCollider.enabled = false;
        
        newSphere.transform.position = position;
    }

    /// <summary>
    /// Destroys every marker and empties the list so a later build starts fresh.
    /// </summary>
    private void RemoveDebuggingSpheres()
    {
        if (_debuggingSpheres == null)
            return;

        foreach (var sphere in _debuggingSpheres)
            Destroy(sphere);
        
        _debuggingSpheres.Clear();
    }
}

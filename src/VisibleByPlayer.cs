/*
 * Tests every frame whether this object's position lies inside the main camera's viewport and
 * exposes the result through Visible.
 */
using UnityEngine;

public class VisibleByPlayer : MonoBehaviour
{
    private float _clampingAngle = 90;
    private bool _visible; 
    private Camera _mainCamera;
    private Transform _cameraTransform;
    private Transform _itSelf;

    public bool Visible
    {
        get { return _visible; }
    }

    void Awake()
    {
        _mainCamera = Camera.main; 
        _cameraTransform = _mainCamera.transform;
        _itSelf = transform; 
    }

    void Update()
    {
        CheckVisible();
    }

    private void CheckVisible()
    {
        Vector3 direction = _itSelf.position - _cameraTransform.position;
        float angle = Vector3.Angle(direction, _cameraTransform.forward);


        // Points more than 90 degrees off the camera forward are not tested, because for a point
        // behind the camera the viewport projection can still land inside 0–1.
        if (angle > _clampingAngle)
            return;

        Vector2 castPos = _mainCamera.WorldToViewportPoint(_itSelf.position);

        // Only x and y are checked, so distance and objects in between do not affect the result.
        if (castPos.x >= 0f && castPos.x <= 1f && castPos.y >= 0f && castPos.y <= 1f)
        {
            //visible
            _visible = true; 
        }
        else
        {
            _visible = false; 
            //not visible
        }
    }

}

/*
 * Turns the object's forward axis toward the main camera every frame, or, with the once flag set,
 * a single time on enable before disabling itself.
 */
using UnityEngine;
using UnityEngine.U2D;

public class FaceToCamera : MonoBehaviour
{
    [SerializeField]
    private bool _once;
    private Camera _mainCamera;

    private void OnEnable()
    {
        _mainCamera = Camera.main;
        if (_once)
        {
            RotateObject();
            this.enabled = false;
        }
    }
    private void Update()
    {
        RotateObject();
    }

    private void RotateObject()
    {
        transform.LookAt(_mainCamera.transform.position, Vector3.up);

    }
}

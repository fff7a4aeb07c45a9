/*
 * Moves this object along -_baseOffset in proportion to how far the main camera's aspect ratio is
 * from _baseAspect, once on enable and again every frame while _debugging is set. Screens wider
 * than the base use the x multiplier, and narrower ones use the y multiplier.
 */
using UnityEngine;

public class ComputerCameraPositionFix : MonoBehaviour
{
    [SerializeField] private bool _debugging;
    
    [SerializeField] private Vector3 _baseOffset = Vector3.forward;
    [SerializeField] private float _baseAspect = 1.77f;
    [SerializeField] private Vector2 _scalingMultiplier = new Vector2(0.1f, 0.3f);
    
    private Camera _mainCamera;
    private void Update()
    {
        if (!_debugging)
        {
            return;
        }
        
        if (_mainCamera.aspect > _baseAspect)
        {
            transform.localPosition = -_baseOffset * (1f + Mathf.Abs(_mainCamera.aspect - _baseAspect) * _scalingMultiplier.x);
        }
        else
        {
            transform.localPosition = -_baseOffset * (1f + Mathf.Abs(_mainCamera.aspect - _baseAspect) * _scalingMultiplier.y);
        }
    }

    private void OnEnable()
    {
        _mainCamera = Camera.main;

        // With the defaults, aspect 2.0 gives 1 + 0.23 × 0.1 = 1.023, so the local position is (0,
        // 0, -1.023); aspect 1.33 gives 1 + 0.44 × 0.3 = 1.132.
        if (_mainCamera.aspect > _baseAspect)
        {
            transform.localPosition = -_baseOffset * (1f + Mathf.Abs(_mainCamera.aspect - _baseAspect) * _scalingMultiplier.x);
        }
        else
        {
            transform.localPosition = -_baseOffset * (1f + Mathf.Abs(_mainCamera.aspect - _baseAspect) * _scalingMultiplier.y);
        }
    }
}

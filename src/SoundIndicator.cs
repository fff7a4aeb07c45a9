/*
 * Places a UI marker on the canvas for a world-space sound source. The controller calls
 * InitializeSoundIndicator right after instantiating it, drives UpdateIndicator every frame and
 * destroys it through DestroyIndicator. While the indicator is shown, each update projects the
 * source through the main camera. On screen, the marker sits above the source with a fixed
 * rotation. Off screen, it is clamped to a margin inside the canvas edge and turned toward the
 * source.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(RectTransform))]
public class SoundIndicator : MonoBehaviour
{
    [Inject] private SoundIndicatorsController _soundIndicatorController;
    [Inject] private Logger _logger;
    [SerializeField] private Image _indicatorImage;
    [SerializeField] private Image _iconImage;
    [SerializeField] private float _outOfSightOffset = 20f;
    [SerializeField] private GameObject _imagesParent;

    private SoundIndicatorSource _soundIndicatorSource;
    private Camera _mainCamera;
    private RectTransform _canvasRect;
    private RectTransform _rectTransform;
    private bool _isIndicatorVisible;
    
    private void Awake()
    {
    }
    
    /// <summary>
    /// Call right after instantiating.
    /// </summary>
    public void InitializeSoundIndicator(SoundIndicatorSource soundIndicatorSource, Canvas canvas)
    {
        // Caches the camera, canvas rect and source that positioning reads, since these fields are
        // set only here. Sprites are picked by the source's importance and type, and a missing
        // database entry leaves a null sprite.
        name = "Sound indicator for " + soundIndicatorSource.Transform.name;
        _mainCamera = Camera.main;
        _rectTransform = GetComponent<RectTransform>();
        _soundIndicatorSource = soundIndicatorSource;
        _canvasRect = canvas.GetComponent<RectTransform>();
        _indicatorImage.sprite = _soundIndicatorController.GetImage(_soundIndicatorSource.Importance);
        _iconImage.sprite = _soundIndicatorController.GetIcon(_soundIndicatorSource.Type);
    }
    
    public void UpdateIndicator()
    {
        // Hidden indicators skip positioning entirely, which also keeps their images inactive
        // after HideIndicator.
        if (!_isIndicatorVisible)
        {
            return;
        }
        SetIndicatorPosition();
    }
    
    public void DestroyIndicator()
    {
        Destroy(gameObject);
    }
    
    public void HideIndicator()
    {
        _isIndicatorVisible = false;
        _imagesParent.SetActive(_isIndicatorVisible);
    }
    
    public void ShowIndicator()
    {
        // Only the flag changes; ShowAndRotateSoundIndicator reactivates the images parent on the
        // next update.
        _isIndicatorVisible = true;
    }
    
    private void SetIndicatorPosition()
    {
        // The source object can be destroyed while this indicator lives. Unity's null check
        // catches that, and the controller is asked to remove the source and destroy this
        // indicator.
        if (_soundIndicatorSource.Transform == null)
        {
            _logger.Log(LogType.Error, "Sound Indicator", this,
                "Transform of the Sound Indicator's source object (\"" + name +
                "\") is NULL for some reason - DISABLING THIS INDICATOR...");
            _soundIndicatorController.DisableIndicator(_soundIndicatorSource);
            return;
        }
        
        // Gives x and y in screen pixels, with z as the depth in front of the camera, negative
        // behind it.
        Vector3 indicatorPosition = _mainCamera.WorldToScreenPoint(_soundIndicatorSource.Transform.position);

        // Is in range
        if (indicatorPosition.z >= 0 && indicatorPosition.x <= _canvasRect.rect.width * _canvasRect.localScale.x &&
            indicatorPosition.y <= _canvasRect.rect.height * _canvasRect.localScale.x
            && indicatorPosition.x >= 0 && indicatorPosition.y >= 0)
        {
            indicatorPosition = InRangeIndicatorPosition();
            ShowAndRotateSoundIndicator(false, indicatorPosition);
        }
        else
        {
            if (indicatorPosition.z >= 0)
            {
                indicatorPosition = OutOfRangeIndicatorPosition(indicatorPosition);
                ShowAndRotateSoundIndicator(true, indicatorPosition);
            }
            else
            {
                // Projection mirrors points behind the camera, so negating them about the screen
                // centre makes the arrow point to the correct side.
                Vector3 canvasCenter = new Vector3(_canvasRect.rect.width * 0.5f, _canvasRect.rect.height * 0.5f, 0) * _canvasRect.localScale.x;
                // On a 1920x1080 canvas at scale 1, a mirrored point at (300, 200) becomes (1620,
                // 880).
                indicatorPosition = canvasCenter * 2 - indicatorPosition;
                indicatorPosition = OutOfRangeIndicatorPosition(indicatorPosition);
                ShowAndRotateSoundIndicator(true, indicatorPosition);
            }
        }

        _rectTransform.position = indicatorPosition;
    }
    
    private Vector3 InRangeIndicatorPosition()
    {
        Vector3 sourcePosition = _soundIndicatorSource.Transform.position;
        // Projects a point raised by IndicatorAnchorY, and zeroes z so the marker stays in the
        // canvas plane.
        Vector3 indicatorPosition = _mainCamera.WorldToScreenPoint(new Vector3(sourcePosition.x, sourcePosition.y + _soundIndicatorSource.IndicatorAnchorY, sourcePosition.z));
        indicatorPosition.z = 0;
        // Fit indicator to the distance
        indicatorPosition.y += _indicatorImage.sprite.bounds.size.y * Vector3.Distance(sourcePosition, _mainCamera.transform.position);
        return indicatorPosition;
    }
    
    /// <summary>
    /// Returns the position of the indicator if it is out of the camera's view.
    /// Lerps it from the center of the screen to the edges. 
    /// </summary>
    private Vector3 OutOfRangeIndicatorPosition(Vector3 indicatorPosition)
    {
        // Works relative to the canvas centre. Each divider is how far the offset can be scaled
        // before reaching that axis's margin, so the smaller one names the edge hit first.
        indicatorPosition.z = 0;
        Vector3 canvasCenter = new Vector3(_canvasRect.rect.width * 0.5f, _canvasRect.rect.height * 0.5f, 0) *
                               _canvasRect.localScale.x;
        indicatorPosition -= canvasCenter;
        
        float horizontalDivider = ((_canvasRect.rect.width * 0.5f) - _outOfSightOffset) / Mathf.Abs(indicatorPosition.x);
        float verticalDivider = ((_canvasRect.rect.height * 0.5f) - _outOfSightOffset) / Mathf.Abs(indicatorPosition.y);
        
        // Horizontal
        if (horizontalDivider < verticalDivider)
        {
            // With a 1920x1080 canvas, scale 1 and offset 20, the offset (1000, 200) gives
            // dividers 0.94 and 2.6. So x becomes 940 and y = tan(11.3°)·940 ≈ 188, ending at
            // (1900, 728).
            float angle = Vector3.SignedAngle(Vector3.right, indicatorPosition, Vector3.forward);
            indicatorPosition.x = Mathf.Sign(indicatorPosition.x) * ((_canvasRect.rect.width * 0.5f) - _outOfSightOffset) * _canvasRect.localScale.x;
            indicatorPosition.y = Mathf.Tan(Mathf.Deg2Rad * angle) * indicatorPosition.x;
        }
        // Vertical
        else
        {
            float angle = Vector3.SignedAngle(Vector3.up, indicatorPosition, Vector3.forward);
            indicatorPosition.y = Mathf.Sign(indicatorPosition.y) * ((_canvasRect.rect.height * 0.5f) - _outOfSightOffset) * _canvasRect.localScale.y;
            // The angle from up is positive for points to the left, so the minus sign makes x
            // negative there when y is positive.
            indicatorPosition.x = -Mathf.Tan(Mathf.Deg2Rad * angle) * indicatorPosition.y;
        }
        
        indicatorPosition += canvasCenter;
        return indicatorPosition;
    }
    
    private void ShowAndRotateSoundIndicator(bool isOutOfSight, Vector3 indicatorPosition)
    {
        // It's possible, that while this Indicator was not visible it had to be disabled. Since it became visible again, it has to be enabled.
        if (_isIndicatorVisible && !_imagesParent.activeSelf)
        {
            _imagesParent.SetActive(true);
        }
        
        // In sight, the rotation is a fixed 180° about z. Out of sight, it is the angle from up to
        // the marker's direction from the canvas centre.
        _indicatorImage.rectTransform.rotation = Quaternion.Euler(isOutOfSight ? RotationOutOfSightSoundIndicator(indicatorPosition) : RotationInSightSoundIndicator());
    }
    
    private Vector3 RotationOutOfSightSoundIndicator(Vector3 indicatorPosition)
    {
        Vector3 canvasCenter = new Vector3(_canvasRect.rect.width * 0.5f, _canvasRect.rect.height * 0.5f, 0) * _canvasRect.localScale.x;
        float rotZ = Vector3.SignedAngle(Vector3.up, indicatorPosition - canvasCenter, Vector3.forward);
        return new Vector3(0, 0, rotZ);
    }
    
    private Vector3 RotationInSightSoundIndicator()
    {
        return new Vector3(0, 0, 180);
    }
}

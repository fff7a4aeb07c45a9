/*
 * A hand-held or tripod-mounted in-game photo camera. Each frame it reads input. While held or in
 * tripod mode it also looks for animals in the crosshair, checks for geometry blocking the lens,
 * and shows or hides the viewfinder. Use either raises the camera or sets the shutter animation
 * trigger. CreateTexture renders the item's own Camera into a temporary RenderTexture and copies
 * the result into screenShot. CreatePhoto then stores that texture in the photos database, either
 * as a computer-visible entry or as a hidden entry backing a newly spawned Photo item. The flags
 * _closeToEyes, _camOnTripodEnabled and _collisionDetected, together with the pending screenShot,
 * gate all of these paths.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CameraInfo : Interactable
{
    [Inject] private readonly PhotosDatabase _photosDatabase;
    [Inject] private readonly GameSetting    _gameSetting;
    [Inject] private readonly GameTimeController    _gameTime;
    [Inject] private readonly AudioClipDataBase    _audioClips;
    [Inject] private readonly DLCManager    _DLCManager;
    [Inject] private readonly InputData    _inputData;
    [Inject] private readonly Equipment _equipment;
    
    
    /// <summary>
    /// Local hold position used while the camera is raised to the eye; ZoomOut restores
    /// _defaultPos, which Initialize captured.
    /// </summary>
    [SerializeField] private Vector3 _zoomPosition = Vector3.zero;
    [SerializeField] private SoundID    _takAPhotoSound = SoundID.Camera1;

    [SerializeField] private Photo  _photo;

    [SerializeField] private Camera _camera;

    [SerializeField] private GameObject _screen;

    [SerializeField] private bool _sendToComputer;
    [SerializeField] private AudioSource _audioSrc;

    [SerializeField] private TextMeshProUGUI _animalNameText;
    [SerializeField] private GameObject      _detectedAnimalIcon;
    [SerializeField] private GameObject      _moreSettingText;
    [SerializeField] private GameObject      _moreSettingController;

    [SerializeField] private GameObject _obstacleIndicator;
    
    /// <summary>
    /// A mask of -1 covers every layer; the same mask drives both the lens-collision sphere cast
    /// and the obstacle ray.
    /// </summary>
    [SerializeField] private LayerMask   _checkingCameraLayers = -1;
    [SerializeField] private float       _raycastDistance = 0.6f;
    [SerializeField] private float       _zoomSpeed       = 2f;
    /// <summary>
    /// The wide field of view, 60, is the "min" zoom, and the narrow one, 17, is the "max", because
    /// a lower fieldOfView magnifies more; ProcessInput clamps fieldOfView between them.
    /// </summary>
    [SerializeField] private float       _minZoom         = 60;
    [SerializeField] private float       _maxZoom         = 17;
    [SerializeField] private ItemCameraController _cameraController;
    
    [SerializeField] private Animator _zoomAnimator;
    [SerializeField] private Slider   _zoomBar;

    [SerializeField]
    private GameObject _photoPostprocessing;
    
    private Animator    _anim;
    
    private string _animTrigger            = "Take photo";
    private string _animTriggerNoPrint     = "Take photo no print";

    private string _zoomAnimatorShowName = "Show";
    private string _zoomAnimatorDisplayedName = "displayed";
    private string _zoomAnimatorIdleName      = "Idle";

    public Camera       Camera  => _camera;
    /// <summary>
    /// Holds the last captured frame until CreatePhoto consumes and clears it; while it is
    /// non-null, Use refuses another shot.
    /// </summary>
    private Texture2D  screenShot;
    
    private int        _layerMask;
    /// <summary>
    /// _visibleAnimalInfo follows whatever is under the crosshair frame by frame, while
    /// _foundAnimal snapshots it at the shutter press, so the saved photo records the animal aimed
    /// at when the shot was triggered.
    /// </summary>
    private AnimalInfo _visibleAnimalInfo;
    private AnimalInfo _foundAnimal;

    private RenderTexture _defaultRenderTexture;
    
    private ItemInfo _info;
    private ItemInfo _myPhotoInfo;

    public bool _closeToEyes = false;
    private Vector3       _defaultPos;

    private SkinDiseaseDetect skinDiseaseDetect;
    /// <summary>
    /// Filled by CheckForSkinDisease during capture and cleared by CreatePhoto; null means no skin
    /// disease was framed.
    /// </summary>
    private class SkinDiseaseDetect
    {
        public string       animalName;
        public AnimalType   animalType;
    }

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        // base.Initialize() calls the base class implementation directly, not the override below.
        base.Initialize();
    }

    /// <summary>
    /// Caches components and the camera's original target texture. That texture serves both as the
    /// size template for captures and as the target restored after each render, so this must run
    /// before CreateTexture.
    /// </summary>
    protected override void Initialize()
    {
        _audioSrc.clip = _audioClips.GetClip(_takAPhotoSound);
        
        _defaultPos = StaticLocalPosition;
        _anim       = GetComponent<Animator>();
        _info       = GetComponent<ItemInfo>();
        // Animal-only mask used for detection and the skin-disease ray, kept separate from
        // _checkingCameraLayers, which also includes scenery.
        _layerMask  = LayerMask.GetMask("Animal");
        
        _defaultRenderTexture = _camera.targetTexture;

        _myPhotoInfo = _photo.GetComponent<ItemInfo>();
        
        _photoPostprocessing.SetActive(false);
    }
    
    /// <summary>
    /// Builds a path under the data folder, e.g. width 1920 and height 1080 give
    /// "&lt;dataPath&gt;/Screenshots/screen_1920x1080_&lt;timestamp&gt;.png".
    /// </summary>
    private string ScreenShotName(int width, int height)
    {
        return string.Format("{0}/Screenshots/screen_{1}x{2}_{3}.png",
            Application.dataPath,
            width, height,
            System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    private void Update()
    {
        ProcessInput();
        
        // Input is read every frame, but detection and lens checks run only while held or after
        // tripod mode is fully enabled. SetCameraActive comes last so the screen reflects this
        // frame's collision result.
        if (!_isHeld && !_camOnTripodEnabled) return;
        
        DetectAnimal();
        CheckCollision();
        SetCameraActive();
    }

    public void HandlePutOnTripod()
    {
        _animalNameText.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Casts of growing width, all 4 units long, are tried in turn, and the first hit wins. A thin
    /// ray is followed by spheres of radius 0.16, 0.8 and 2.8, so an animal dead centre is
    /// preferred over one off to the side. For example, an animal 1.5 units off-axis misses the 0.8
    /// sphere but is caught by the 2.8 one.
    /// </summary>
    private void DetectAnimal()
    {
        if (_player == null)
            return;

        if (!_closeToEyes) return;

        var ray = _camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        
        if (Physics.Raycast(ray, out var hit, 4, _layerMask, QueryTriggerInteraction.Ignore))
        {
            FoundAnimal(hit);
            return;
        }

        if (Physics.SphereCast(ray, 0.16f, out hit, 4, _layerMask, QueryTriggerInteraction.Ignore))
        {
            FoundAnimal(hit);
            return;
        }

        if (Physics.SphereCast(ray, 0.8f, out hit, 4, _layerMask, QueryTriggerInteraction.Ignore))
        {
            FoundAnimal(hit);
            return;
        }
        
        if (Physics.SphereCast(ray, 2.8f, out hit, 4, _layerMask, QueryTriggerInteraction.Ignore))
        {
            FoundAnimal(hit);
            return;
        }
        
        AnimalNotVisible();
    }

    /// <summary>
    /// Work is done only when the hit collider differs from _focusedObject, so an animal held in
    /// view does not repeat the component lookups and the obstacle ray every frame.
    /// </summary>
    private bool FoundAnimal(RaycastHit hit)
    {
        if (hit.collider.gameObject != _focusedObject)
        {
            _focusedObject = hit.collider.gameObject;
            
            if (_focusedObject == null) return false;
          
            _visibleAnimalInfo = TryGetAnimalInfo(hit);
            
            if (_visibleAnimalInfo == null) return false;

            // The obstacle test runs once per newly focused object; if it fails, focus is cleared
            // so the next frame re-evaluates.
            if (CheckObstacle(_focusedObject.transform))
            {
                AnimalNotVisible();
             
                return false;   
            }

            _animalNameText.text = _visibleAnimalInfo.Name ?? "";
           
            _detectedAnimalIcon.layer = LayerMask.NameToLayer("Held Object");
            _detectedAnimalIcon.SetActive(true);
        }
        
        return true; 
    }

    /// <summary>
    /// Casts the centre ray against the scenery mask, out to the distance between this item and the
    /// animal. If the first thing hit does not resolve to the visible animal, something is in front
    /// of it. For example, a rock at 2 units in front of an animal at 3.5 units yields a null
    /// AnimalInfo, and the method returns true. If nothing is hit, the method returns false.
    /// </summary>
    private bool CheckObstacle(Transform animalObj)
    {
        if (!animalObj)
            return false;
        
        var ray = _camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        var distance = Vector3.Distance(animalObj.position, this.transform.position);
        if (Physics.Raycast(ray, out var hit, distance, (int)_checkingCameraLayers, QueryTriggerInteraction.Ignore))
        {
            if (_visibleAnimalInfo != TryGetAnimalInfo(hit))
                return true;
            
            return false;
        }
        
        return false;
    }
    
    /// <summary>
    /// hit.transform is the rigidbody's transform when the collider has one; if the component is
    /// not there, the lookup walks up the parents and returns null when none has it.
    /// </summary>
    private AnimalInfo TryGetAnimalInfo(RaycastHit hit)
    {
        var animalInfo = hit.transform.gameObject.GetComponent<AnimalInfo>();
        if (animalInfo == null)
        {
            animalInfo = hit.transform.gameObject.GetComponentInParent<AnimalInfo>();
        }

        return animalInfo;
    }
    
    private GameObject _focusedObject;
    
    /// <summary>
    /// Also resets _focusedObject, so that seeing the same animal again goes through the full check
    /// in FoundAnimal.
    /// </summary>
    private void AnimalNotVisible()
    {
        _visibleAnimalInfo = null;
        _focusedObject = null;
        _animalNameText.text = "";
        _detectedAnimalIcon.SetActive(false);
    }

    /// <summary>
    /// Only while raised: a blocked lens hides the screen and the render camera and shows the
    /// indicator. Layers are reapplied every frame to the indicator and every child transform it
    /// returns.
    /// </summary>
    private void SetCameraActive()
    {
        if (!_closeToEyes) return;
        _screen.SetActive(!_collisionDetected && _closeToEyes);
        _camera.gameObject.SetActive(!_collisionDetected && _closeToEyes);

        _obstacleIndicator.SetActive(_collisionDetected);
        _obstacleIndicator.layer = LayerMask.NameToLayer("Held Object");
        
        foreach (var child in _obstacleIndicator.transform.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = LayerMask.NameToLayer("Held Object");
        }
    }


    /// <summary>
    /// Frame counter: each call either decrements it or casts and resets it to 1, so the sphere
    /// cast runs every other frame, and _collisionDetected keeps the last result in between.
    /// </summary>
    private float _collisionTimer;
    private bool _collisionDetected;
    private void CheckCollision()
    {
        if (!_isHeld) return;
        
        if (_collisionTimer > 0)
        {
            _collisionTimer--;
            return;
        }

        _collisionTimer = 1;
        
        // SphereCastNonAlloc fills at most the 8 slots of this buffer, and size says how many were
        // filled.
        RaycastHit[] hits = new RaycastHit[8];
        // A sphere of radius 0.09 starts 1/30 unit behind the item and sweeps forward for
        // _raycastDistance, 0.6 by default.
        var size = Physics.SphereCastNonAlloc(transform.position - transform.forward / 30, 
            0.09f, transform.forward,
            hits, _raycastDistance, 
            (int)_checkingCameraLayers);

        if (size == 0)
        {
            _collisionDetected = false;
            return;
        }
        
        for (var i = 0; i < size; i++)
        {
            // The item itself and colliders tagged Player or HDRPCustomPass are ignored; any other
            // hit counts as a blocked lens.
            if (hits[i].collider.gameObject != this.gameObject &&
                !hits[i].collider.gameObject.CompareTag("Player") && 
                !hits[i].collider.gameObject.CompareTag("HDRPCustomPass"))
            {
                _collisionDetected = true;
                return;
            }
        }

        _collisionDetected = false;
    }

    /// <summary>
    /// Since AbleToDrop is false while raised, this lowers the camera, asks for the hold position
    /// to be recalculated, and clears the player's drop press.
    /// </summary>
    public override void OnNotAbleToDrop()
    {
        ZoomOut();
        _signalBus.Fire(new RefreshHoldPositionEvent());
        _player.GetPlayerFocus().RefreshFocus();
        _player.UnpressedToDrop();
    }

    /// <summary>
    /// Guarded against repeat calls. It snaps, rather than eases, the item to _zoomPosition, resets
    /// the view to the widest field of view, and shows extra settings only when the Photographer
    /// DLC is available.
    /// </summary>
    private void ZoomIn()
    {
        if (_closeToEyes) return;
        
        _closeToEyes = true;
        
        StaticLocalPosition = _zoomPosition;
        MoveSmooth = false;
        
        _screen.SetActive(true);
        _camera.gameObject.SetActive(true);
        
        _camera.fieldOfView = _minZoom;

        _equipment.EnabledBar = false;

        if (_DLCManager.IsDLCAvailable(DLCName.Photographer))
        {
            _moreSettingText.SetActive(true);
            _moreSettingController.SetActive(true);
        }

        _signalBus.Fire(new ToggleTutorialArrowTransparencyEvent() { Transparent = true});

        if (!Clickable)
            _signalBus.Fire(new RefreshHoldPositionEvent());
        
        _player.GetPlayerFocus().RefreshFocus();
        
        _signalBus.Fire(new ChangeCursorEvent { Cursor = CursorType.Hidden });
        _signalBus.Fire(new ToggleFocusEvent { Enable = false });
        
        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, TranslationKeys.TakeAPhoto);
        TooltipsHandler.ShowInfo(TooltipType.RightAdditional, TranslationKeys.ZoomOut);
    }

    /// <summary>
    /// Mirror of ZoomIn, restoring the smooth default hold, tooltips, cursor and focus.
    /// UnlockCamera at the end does nothing while tripod mode is enabled.
    /// </summary>
    private void ZoomOut()
    {
        if (!_closeToEyes) return;
        
        _screen.SetActive(false);
        
        StaticLocalPosition = _defaultPos;
        MoveSmooth = true;
        
        _closeToEyes = false;
        
        _moreSettingText.SetActive(false);
        
        _camera.gameObject.SetActive(false);
        _detectedAnimalIcon.SetActive(false);

        _equipment.EnabledBar = true;
        
        _signalBus.Fire(new ToggleTutorialArrowTransparencyEvent() { Transparent = false});
        _signalBus.Fire(new ToggleFocusEvent { Enable = true });

        _player.GetPlayerFocus().RefreshFocus();
        
        _signalBus.Fire(new ChangeCursorEvent { Cursor = CursorType.Normal });
        
        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, TranslationKeys.ZoomIn);
        TooltipsHandler.ShowInfo(TooltipType.RightAdditional, TranslationKeys.HoldToDrop);
        
        _obstacleIndicator.SetActive(false);
        UnlockCamera();
    }

    /// <summary>
    /// true enters tripod mode: it locks interactions, switches to the UI action map and blocks the
    /// player. _camOnTripodEnabled is set only after 0.1 s, so during those first frames
    /// ProcessInput still takes the non-tripod branch. false undoes these steps and clears the flag
    /// at once.
    /// </summary>
    private void ToggleItemCamera(bool toggle)
    {
        if (toggle)
        {
            _player.LockInteractions();
            
            _signalBus.Fire(new SwitchInputActionMapEvent(ActionMap.UI, this));
            _signalBus.Fire(new BlockPlayerEvent(true, this, true));
            _signalBus.Fire(new ToggleTooltipEvent { Enabled = false});
            _signalBus.Fire(new HideAnimalStatusesUIEvent());
            
            _cameraController.ToggleCameraController(true);
            ToggleOutline(true);
            
            OnEndFocus();
            Invoke(nameof(EnableCamOnTripod), 0.1f);
        }
        else
        {
            _player.UnlockInteractions();
            
            _signalBus.Fire(new ToggleTooltipEvent { Enabled = true});
            _signalBus.Fire(new BlockPlayerEvent(false, this, true));
            _signalBus.Fire(new UndoInputActionMapEvent(this));
            
            _cameraController.ToggleCameraController(false);
            _player.GetPlayerFocus().RefreshFocus();
            ToggleOutline(false); 
            
            OnFocus();
            _camOnTripodEnabled = false;
        }
    }
    
    private bool _camOnTripodEnabled = false;
    private void EnableCamOnTripod()
    {
        _camOnTripodEnabled = true;
    }

    /// <summary>
    /// Scrolling shifts the field of view by _zoomSpeed * deltaTime per frame, clamped to the 17 to
    /// 60 range. At 60 fps with speed 2, each frame moves about 0.033 degrees.
    /// </summary>
    private void ProcessInput()
    {
        if (_closeToEyes)
        {
            if (_inputData.MouseScrollWheelUp || _inputData.MouseScrollWheelUIUp)
            {
                _camera.fieldOfView -= _zoomSpeed * Time.deltaTime;
                
                if (_camera.fieldOfView < _maxZoom)
                    _camera.fieldOfView = _maxZoom;
                
                ShowZoomBar();
            }
            
            if (_inputData.MouseScrollWheelDown || _inputData.MouseScrollWheelUIDown)
            {
                _camera.fieldOfView += _zoomSpeed * Time.deltaTime;
                
                if (_camera.fieldOfView > _minZoom)
                    _camera.fieldOfView = _minZoom;

                ShowZoomBar();
            }
        }

        // Outside tripod mode only the secondary press matters, and it just lowers the camera;
        // shooting goes through Use instead.
        if (!_camOnTripodEnabled)
        {
            if (_inputData.InteractionSecondaryUIPressed)
            {
                ZoomOut();
            }
            return;
        }

        // In tripod mode, the primary press fires the shutter trigger directly, without the
        // collision or pending-screenShot checks that Use applies.
        if (_inputData.InteractionUIPressed)
        {
            StaticLocalPosition = _defaultPos;
            _foundAnimal = _visibleAnimalInfo;
            _anim.SetTrigger(_sendToComputer ? _animTriggerNoPrint : _animTrigger);
        }

        if (_inputData.InteractionSecondaryUIPressed)
        {
            _player.UnlockInteractions();
            ZoomOut();
            ToggleItemCamera(false);
        }
    }

    /// <summary>
    /// Restarts the Show animation from Idle, or replays Displayed from time 0 to keep the bar
    /// visible. The slider spans 17 to 60 and shows the raw field of view, so a value of 38.5 puts
    /// it halfway.
    /// </summary>
    private void ShowZoomBar()
    {
        if (_zoomAnimator.GetCurrentAnimatorStateInfo(0).IsName(_zoomAnimatorIdleName))
        {
            _zoomAnimator.Play(_zoomAnimatorShowName, 0);
        }
        else if (_zoomAnimator.GetCurrentAnimatorStateInfo(0).IsName(_zoomAnimatorDisplayedName))
        {
            _zoomAnimator.Play(_zoomAnimatorDisplayedName, 0, 0);
        }
        
        _zoomBar.maxValue = _minZoom;
        _zoomBar.minValue = _maxZoom;
        _zoomBar.value = _camera.fieldOfView;
    }
    
    /// <summary>
    /// Does nothing while game time is stopped. When Clickable, it enters tripod mode and raises
    /// the camera, then resets the hold position back to default. Otherwise the first use raises
    /// the camera and later uses fire the shutter, unless the lens is blocked or a capture is still
    /// pending.
    /// </summary>
    public override void Use()
    {
        if(_gameTime.TimeIsStopped()) return;
        
        if (Clickable)
        {
            ToggleItemCamera(true);
            ZoomIn();
            
            StaticLocalPosition = _defaultPos;

            _signalBus.Fire(new ToggleCursorUIEvent { EnableCursor = false});
        }
        else
        {
            if (!_closeToEyes)
            {
                ZoomIn();
                return;
            }

            if (_collisionDetected) return;
            
            if(screenShot != null) return;
            
            _foundAnimal = _visibleAnimalInfo;
            _signalBus.Fire(new ToggleTooltipEvent { Enabled = false});
            _anim.SetTrigger(_sendToComputer ? _animTriggerNoPrint : _animTrigger);
        }
    }
    
    /// <summary>
    /// While the camera is raised, interaction with other objects is suppressed.
    /// </summary>
    public override void TryToInteractWith(Interactable otherInteractable)
    {
        if (_closeToEyes) return;
        
        base.TryToInteractWith(otherInteractable);
    }

    /// <summary>
    /// The post-processing object is switched on, and the name label hidden if the setting asks for
    /// it, only for the duration of this single render, then restored at the end.
    /// </summary>
    private void CreateTexture()
    {
        _photoPostprocessing.SetActive(true);
        
        if (!_gameSetting.PrintAnimalNameOnPhoto)
        {
            _animalNameText.gameObject.SetActive(false);
        }

        _audioSrc.Play();
        
        // A temporary target of the same size as the default texture, with a 24-bit depth buffer,
        // is used for one Render. Its pixels are read while it is RenderTexture.active, then the
        // camera gets its original target back.
        RenderTexture renderTexture = new RenderTexture(_defaultRenderTexture.width, _defaultRenderTexture.height, 24);
        _camera.targetTexture = renderTexture;

        screenShot = new Texture2D(_defaultRenderTexture.width, _defaultRenderTexture.height, TextureFormat.RGB24, false);
        
        _camera.Render();
        
        RenderTexture.active = renderTexture;
        screenShot.ReadPixels(new Rect(0, 0, _defaultRenderTexture.width, _defaultRenderTexture.height), 0, 0);
        RenderTexture.active = null;
        _camera.targetTexture = _defaultRenderTexture;

        CheckForSkinDisease();
        
        // The event's caller is the animal visible at capture time, not the snapshot in
        // _foundAnimal.
        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.TakeAPhoto, Caller = _visibleAnimalInfo ? _visibleAnimalInfo.gameObject : null});
        
        Destroy(renderTexture);

        _animalNameText.gameObject.SetActive(true);
        _photoPostprocessing.SetActive(false);
    }

    /// <summary>
    /// Consumes screenShot from CreateTexture. With _sendToComputer the frame goes only to the
    /// database. Otherwise a hidden database entry is made and a physical Photo copied from the
    /// template is spawned, linked to it by key and equipped. Clearing state at the end allows the
    /// next shot.
    /// </summary>
    private void CreatePhoto()
    {
        if (_sendToComputer)
        {
            SendToDatabase(screenShot);
        }
        else
        {
            _myPhotoInfo.CanBeSaved = true;
            
            var key     = SendToDatabase(screenShot, false);
            // Copied at the template's own position and rotation, then switched on with physics
            // enabled below.
            var photo   = Instantiate(_photo.gameObject, _photo.transform.position, _photo.transform.rotation).GetComponent<Photo>();

            var itemInfo  = GetComponent<ItemInfo>();
            itemInfo.LocationChecker.CanBeAssignedAsChild = true;
            itemInfo.CanBeSaved = true;
            
            photo.gameObject.layer = LayerMask.NameToLayer("InteractableNoCollision");
            photo.SetNoCollisionLayer();
            photo.gameObject.SetActive(true);
            
            photo.gameObject.GetComponent<Rigidbody>().isKinematic = false;
            
            photo.SetPhotoKey(key);
            
            photo.GetComponent<BoxCollider>().enabled = true;
            if (_foundAnimal)
            {
                photo.PhotoInfo.Animal = _foundAnimal;
            }

            if (skinDiseaseDetect != null)
            {
                photo.SetDetectedSkinDisease(skinDiseaseDetect.animalName, skinDiseaseDetect.animalType);
            }
            
            _signalBus.Fire(new EquipToProperSlotEvent { Interactable = photo});
        }

        skinDiseaseDetect = null;
        screenShot = null;
        _myPhotoInfo.CanBeSaved = true;
    }
    
    /// <summary>
    /// Instantiate copies the texture, so the database entry has its own copy of the frame. A fresh
    /// GUID string becomes the key returned to link a spawned Photo; passing visible false hides
    /// the entry from the computer.
    /// </summary>
    private string SendToDatabase(Texture2D texture, bool visible = true)
    {
        var photoInfo = new PhotoInfo
        {
            photo           = Instantiate(texture),
            ComputerVisible = visible,
            Key             = Guid.NewGuid().ToString(),
            TimeOfMaking    = DateTime.Now
        };

        if (_foundAnimal)
        {
            photoInfo.Animal    = _foundAnimal;
            photoInfo.AnimalKey = _foundAnimal.Key;
            photoInfo.Name      = _foundAnimal.Name;
            photoInfo.Type      = _foundAnimal.Type;
        }

        _photosDatabase.AddPhoto(photoInfo);
        
        return photoInfo.Key;
    }

    /// <summary>
    /// Casts the centre ray 3 units against animals. It records the animal's name and type only if
    /// that animal has a skin disease and the hit lands within about 0.245 units of the disease
    /// point, since sqrt(0.06) ≈ 0.245. A hit 0.2 away gives 0.04 and passes; one 0.3 away gives
    /// 0.09 and is rejected.
    /// </summary>
    private void CheckForSkinDisease()
    {
        var ray = _camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        if (Physics.Raycast(ray, out var hit, 3, _layerMask, QueryTriggerInteraction.Ignore))
        {
            var animalInfo = TryGetAnimalInfo(hit);
            var obj = animalInfo.DiseasesController.GetDiseaseOfType(Diseases.Skin) as DiseaseSkin;
            if (obj == null)
            {
                return;
            }

            var t = obj.GetSkinPointTransform(); 
            if ((t.position - hit.point).sqrMagnitude > 0.06f)
            {
                return;
            }
            
            Debug.Log(Vector3.Dot(this.transform.position - t.position, t.forward));
                
            skinDiseaseDetect = new SkinDiseaseDetect();
            skinDiseaseDetect.animalName = animalInfo.Name;
            skinDiseaseDetect.animalType = animalInfo.Type;
        }
    }

    /// <summary>
    /// The layer is applied to both the item's own hierarchy and its renderer's hierarchy.
    /// </summary>
    public override void SetHeldLayer()
    {
        SetLayerForChildsOfTransform(gameObject, LayerMask.NameToLayer("Held Object"));
        SetLayerForChildsOfTransform(MyRenderer.gameObject, LayerMask.NameToLayer("Held Object"),100);    
    }

    public override void SetNoCollisionLayer()
    {
        SetLayerForChildsOfTransform(gameObject, LayerMask.NameToLayer("InteractableNoCollision"));
        SetLayerForChildsOfTransform(MyRenderer.gameObject, LayerMask.NameToLayer("InteractableNoCollision"),100);
    }

    /// <summary>
    /// The renderer hierarchy is reset first, then the base class handles the rest.
    /// </summary>
    public override void ResetLayerToDefault()
    {
        SetLayerForChildsOfTransform(MyRenderer.gameObject, _defaultLayer,100);
        base.ResetLayerToDefault();
    }

    /// <summary>
    /// In tripod mode, tooltips and interactions are restored by ToggleItemCamera(false) instead.
    /// </summary>
    private void UnlockCamera()
    {
        if (_camOnTripodEnabled) return;
        
        _signalBus.Fire(new ToggleTooltipEvent { Enabled = true});
        _player.UnlockInteractions();
    }

    /// <summary>
    /// Hides the camera's extra UI and clears the left tooltip; TooltipsHandler is null-checked on
    /// this path.
    /// </summary>
    public override void OnDrop()
    {
        base.OnDrop();
        
        Clickable = false;
        _moreSettingController.SetActive(false);
        _obstacleIndicator.SetActive(false);
        _animalNameText.gameObject.SetActive(false);
        
        if(TooltipsHandler != null)
            TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, "");
    }

    /// <summary>
    /// Restores the name label, marks the item as storable in equipment, and shows the zoom-in
    /// hint.
    /// </summary>
    public override void OnPickUp()
    {
        base.OnPickUp();
        _animalNameText.gameObject.SetActive(true);
        Clickable = false;
        if (_info != null)
        {
            _info.CanBeStoredInEquipment = true;
        }
        
        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, TranslationKeys.ZoomIn);
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        base.ShowInteractInfoWithOtherObject(interactable);
    }

    public override void OnExitFocusWithOther(Interactable interactable)
    {
        TooltipsHandler.ShowInfo(TooltipType.LeftAdditional, TranslationKeys.ZoomIn);
        base.OnExitFocusWithOther(interactable);
    }

    /// <summary>
    /// Dropping is allowed only when the camera is lowered.
    /// </summary>
    public override bool AbleToDrop()
    {
        return !_closeToEyes;
    }

    public override bool FocusingInteractiveObject()
    {
        if (_closeToEyes) return false;
        return base.FocusingInteractiveObject();
    }

    /// <summary>
    /// Finishes any pending capture into a photo before stowing, then lowers the camera, so a taken
    /// shot is not lost.
    /// </summary>
    public override void ObjectHiddenToEQ()
    {
        if (screenShot != null)
            CreatePhoto();

        ZoomOut();
        base.ObjectHiddenToEQ();
    }
}

/*
 * A held tool for spreading cream on an animal's skin disease. While it is held, each frame Update
 * does four things in order: it finds the disease point on the focused animal, keeps the cream
 * model beside the focus point, refreshes focus when reachability changes, and paints cream while
 * the look input moves. Entering usable mode needs the focus point within _distToEnterUsableMode
 * of the disease point. It then moves a temporary camera to face the wound and tweens the model
 * into place. Exiting applies the medicine, restores the main camera and tweens the model back to
 * the local pose stored in Initialize.
 */
using DG.Tweening;
using UnityEngine;
using VitinariSimulator.AudioEnums;
using Zenject;

public class CreamForSkinDisease : Interactable
{
    /// <summary>
    /// Multiplied by Time.deltaTime each painted frame, so this acts as a per-second amount for
    /// CreamOnPointTexture.
    /// </summary>
    [SerializeField] private float _strength = 20f;
    [SerializeField] private float _size = 0.7f;
    /// <summary>
    /// Painting happens only while the focus point is strictly closer than this to the disease
    /// point.
    /// </summary>
    [SerializeField] private float _creamingDistance = 0.1f;
    /// <summary>
    /// Used both to allow entering usable mode and to leave it automatically in
    /// RefreshCreamPosition, so the same 0.16 threshold governs entry and exit.
    /// </summary>
    [SerializeField] private float _distToEnterUsableMode = 0.16f;
    /// <summary>
    /// Gap kept between the focus point and the cream model, measured along the disease point's
    /// forward axis.
    /// </summary>
    [SerializeField] private float _closestDistanceToTarget = 0.05f;
    /// <summary>
    /// How far out along the disease point's forward axis the temporary camera sits.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float _distToWound = 0.4f;
    [SerializeField] private Vector3 _camOffset;
    [SerializeField] private GameObject _creamModel;
    /// <summary>
    /// ~0 sets every bit, so by default the UV raycast considers all layers.
    /// </summary>
    [SerializeField] private LayerMask _animalsMask = ~0;
    [SerializeField] private ParticleSystem _creamParticles;
    [SerializeField] private CursorType _creamCursor = CursorType.Shave;

    [Inject] private readonly InputData _input;
    [Inject] private readonly HealingManager _healingManager;
    [Inject] private readonly AudioClipDataBase _audioClips;

    private DiseaseSkin _skin;
    /// <summary>
    /// Current disease point; a change here triggers reloading the splat map and recomputing
    /// _uvPos.
    /// </summary>
    private Transform _diseasePoint;
    private RenderTexture _creamSplatMap;
    /// <summary>
    /// Local rotation and position captured in Initialize; OnExitUsableMode tweens back to them
    /// after reparenting.
    /// </summary>
    private Quaternion _startModelRoot;
    private Vector3 _startModelPos;
    private AnimalInfo _animal;
    private AudioSource _audioSource;
    /// <summary>
    /// Mesh UV where the ray toward the disease point hits, the centre of the area CountCreamedArea
    /// samples.
    /// </summary>
    private Vector2 _uvPos = Vector2.zero;
    /// <summary>
    /// True while the enter tween runs and after an exit; it blocks model repositioning and makes
    /// OnExitUsableMode return early. Only the callback at the end of the enter tween clears it.
    /// </summary>
    private bool _lockRefreshingCreamModelPos;
    /// <summary>
    /// Last result of AbleToEnterUsableMode, kept so focus is refreshed only when that result
    /// flips.
    /// </summary>
    private bool _inCuttingDist;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        _audioSource = GetComponent<AudioSource>();
    }

    protected override void Initialize()
    {
        base.Initialize();
        TooltipsHandler.SetAdditionalInfoText("");
        // The clip loops, so it plays continuously from entering usable mode until Stop on exit.
        _audioSource.clip = _audioClips.GetClip(SoundID.Tool_Mop);
        _startModelRoot = _creamModel.transform.localRotation;
        _startModelPos = _creamModel.transform.localPosition;
        _audioSource.loop = true;
    }

    private void Update()
    {
        if (!IsHeld())
            return;

        // Runs first so that positioning, tooltips and painting all use this frame's _diseasePoint
        // and _skin.
        RefreshNearestSkinDisease();
        RefreshCreamPosition();
        CheckForChangeTooltips();
        Creaming();
    }

    public bool IsInCreamingDistance()
    {
        if (_diseasePoint == null)
            return false;

        return Vector3.Distance(_player.FocusedPoint(), _diseasePoint.position) < _creamingDistance;
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        if (TooltipsHandler)
            TooltipsHandler.SetAdditionalInfoText("");
        // Starting from false means that if the disease is already in reach, the first held frame
        // sees a change and refreshes focus.
        _inCuttingDist = false;
    }

    public override void OnDrop()
    {
        base.OnDrop();
    }

    private void RefreshCreamPosition()
    {
        if (!InUsableMode)
            return;

        if (_lockRefreshingCreamModelPos)
            return;

        // The model faces against the disease point's normal, tilted -20 degrees about X, and sits
        // _closestDistanceToTarget out from the focus point and 0.1 units back along the player's
        // facing.
        Quaternion lookRotation = Quaternion.LookRotation(-_diseasePoint.forward);
        _creamModel.transform.rotation = lookRotation * Quaternion.Euler(-20f, 0f, 0f);
        _creamModel.transform.position = _player.FocusedPoint() + _diseasePoint.forward * _closestDistanceToTarget + _player.transform.rotation * new Vector3(0, 0, -0.1f);

        // Moving the focus beyond the entry distance ends usable mode without the player releasing
        // anything.
        if (Vector3.Distance(_player.FocusedPoint(), _diseasePoint.position) > _distToEnterUsableMode)
            OnExitUsableMode();
    }

    private void RefreshNearestSkinDisease()
    {
        // Continues only when the focus is an AnimalInteraction whose Unity object still exists.
        if (_player.FocusedInteractable() is not AnimalInteraction a || !a)
            return;

        AnimalInfo ani = a.AnimalInfo;

        // A null AnimalInfo does not replace the last known animal.
        if (_animal != ani && ani != null)
            _animal = ani;

        if (_animal == null)
            return;

        if (!_animal.Interaction.IsOnModule(ModuleFunctionType.Surgery))
            return;

        // The as cast gives null when the disease is missing or of another class; in that case the
        // previous _diseasePoint is kept.
        _skin = _animal.DiseasesController.GetDiseaseOfType(Diseases.Skin) as DiseaseSkin;

        if (_skin == null)
            return;

        Transform base_closestSkinPoint = _skin.GetSkinPointTransform();

        // The raycast and splat-map lookup run only when the disease point changes, not every
        // frame.
        if (_diseasePoint != base_closestSkinPoint)
        {
            _diseasePoint = base_closestSkinPoint;
            _creamSplatMap = _animal.ShaderController.GetAccuracySplatMap();

            // The ray starts one unit outward along the point's forward axis and aims back at it,
            // so the first animal-layer hit lies on the skin there. If nothing is hit, hit stays
            // default and _uvPos becomes (0,0).
            var rayOrigin = _diseasePoint.position + _diseasePoint.forward;
            var direction = -_diseasePoint.forward;
            var ray = new Ray(rayOrigin, direction);

            Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, _animalsMask, QueryTriggerInteraction.Ignore);

            _uvPos = hit.textureCoord;
        }
    }

    private void Creaming()
    {
        if (!InUsableMode)
            return;

        if (!IsInCreamingDistance())
            return;

        // Painting needs look movement: the signed sum of both axes must reach 0.01 in size, so
        // x=0.3 with y=-0.3 counts as still.
        if (Mathf.Abs(_input.Look.x + _input.Look.y) < 0.01f)
            return;

        // Painting uses the focused texture point, while progress is measured around the fixed
        // _uvPos.
        _animal.ShaderController.CreamOnPointTexture(_player.FocusedTexturePoint(), _strength * Time.deltaTime, _size, true);

        // CountCreamedArea returns 0 to 1; for example 0.75 becomes 75.
        float percentage = 100f * CountCreamedArea();
        // If the skin disease is gone, the progress bar is not updated.
        if (!_skin)
        {
            percentage = -1;
            return;
        }

        // The bar gets the 0 to 1 fraction back, or -1 when the animal is off the surgery module,
        // the same value sent after exit.
        _animal.Interaction.TooltipsHandler.SetProgressBar(_animal.Interaction.IsOnModule(ModuleFunctionType.Surgery) ? percentage / 100 : -1, true, true);
    }

    private float CountCreamedArea()
    {
        // With no splat map the covered fraction is reported as 0.
        if (!_creamSplatMap)
            return 0;

        // ReadPixels copies from the active RenderTexture, so the splat map is made active for the
        // read and then cleared.
        RenderTexture.active = _creamSplatMap;
        Texture2D creamPosition = new Texture2D(_creamSplatMap.width, _creamSplatMap.height);
        creamPosition.ReadPixels(new Rect(0, 0, _creamSplatMap.width, _creamSplatMap.height), 0, 0);
        creamPosition.Apply();
        RenderTexture.active = null;

        float sum = 0;
        // With a step of 4 from -4 while below 4, x and y each take only -4 and 0. That gives four
        // bilinear samples, at the UV and 4 pixels left and/or down.
        for (int x = -4; x < 4; x += 4)
            for (int y = -4; y < 4; y += 4)
                sum += creamPosition.GetPixelBilinear(_uvPos.x + x / (float)_creamSplatMap.width, _uvPos.y + y / (float)_creamSplatMap.height).r;

        // A new Texture2D is allocated on every painted frame and destroyed here.
        Destroy(creamPosition);

        // 4*4/64 equals 1/4, so this is the mean of the four red samples; reds of 1, 1, 0.5 and
        // 0.5 give 3*16/64 = 0.75.
        return sum * 4 * 4 / 64;
    }

    private bool AbleToEnterUsableMode()
    {
        // Entry needs a live skin disease, a known point, and the focus point within
        // _distToEnterUsableMode.
        if (!_skin)
            return false;

        if (_diseasePoint == null)
            return false;

        if (Vector3.Distance(_player.FocusedPoint(), _diseasePoint.position) > _distToEnterUsableMode)
            return false;

        return true;
    }

    public override void EnterUsableMode(Interactable other)
    {
        if (!AbleToEnterUsableMode())
            return;

        base.EnterUsableMode(other);
        // Absorbing stays forbidden during creaming; OnExitUsableMode re-allows it.
        _skin.ForbidAbsorbing();
    }

    protected override void OnEnterUsableMode()
    {
        base.OnEnterUsableMode();
        TooltipsHandler.SetAdditionalInfoText("Shave around");
        TooltipsHandler.ShowAdditionalInfo();
        _audioSource.Play();
        // Blocks per-frame repositioning and early exit until the 0.1 s tween below finishes.
        _lockRefreshingCreamModelPos = true;
        _creamModel.SetActive(true);
        // Unparenting makes local coordinates equal world ones, so DOLocalMove can target the
        // world-space pos computed below.
        _creamModel.transform.parent = null;
        // Mouse movement stays locked during the tween and is unlocked in the sequence's final
        // callback.
        _player.GetPlayerFocus().LockMovingMouseInUsableMode();

        Quaternion quaternion = Quaternion.LookRotation(-_diseasePoint.forward);
        _healingManager.SwitchToTempCamera();
        // The camera sits _distToWound along the wound's normal and looks back along -forward at
        // it.
        _healingManager.SetTempCamPos(_diseasePoint.forward * _distToWound + _diseasePoint.position);
        _healingManager.SetTempCamRot(quaternion);

        Quaternion q = Quaternion.LookRotation(-_diseasePoint.forward) * Quaternion.Euler(-20f, 0f, 0f);
        Vector3 pos = _player.FocusedPoint() + _diseasePoint.forward * _closestDistanceToTarget + _player.transform.rotation * new Vector3(0, 0, -0.1f);
        Sequence s = DOTween.Sequence();
        s.Append(_creamModel.transform.DOLocalMove(pos, 0.1f));
        s.Join(_creamModel.transform.DOLocalRotateQuaternion(q, 0.1f));
        s.AppendCallback(() =>
        {
            _player.GetPlayerFocus().UnlockMovingMouseInUsableMode();
            _lockRefreshingCreamModelPos = false;
        });
    }

    protected override void OnExitUsableMode()
    {
        // Ignored while the enter tween runs or after an exit has already happened, so exit logic
        // runs once per entry.
        if (_lockRefreshingCreamModelPos)
            return;

        base.OnExitUsableMode();
        TooltipsHandler.SetAdditionalInfoText("Spread around");
        TooltipsHandler.HideAdditionalInfo();
        _creamParticles.Stop();
        _creamModel.SetActive(false);
        // Medicine is applied on every exit, whatever fraction was covered.
        _skin.ApplyMedicine();
        _skin.AllowAbsorbing();
        _lockRefreshingCreamModelPos = true;
        _healingManager.SwitchToMainCamera();
        // Reparenting first lets the local tween below return to the pose stored in Initialize.
        _creamModel.transform.parent = transform;
        Sequence s = DOTween.Sequence();
        s.Append(_creamModel.transform.DOLocalMove(_startModelPos, 0.45f));
        s.Join(_creamModel.transform.DOLocalRotateQuaternion(_startModelRoot, 0.45f));
        s.AppendCallback(() =>
        {
            _player.GetPlayerFocus().ResetDetectionSettings();
            // The progress bar is cleared only after the 0.45 s return tween completes.
            _animal.Interaction.TooltipsHandler.SetProgressBar(-1, true, true);
        });
        _audioSource.Stop();
    }

    private void CheckForChangeTooltips()
    {
        // Outside usable mode only: when the entry condition flips, focus is refreshed so the
        // tooltip state can change.
        if (InUsableMode)
            return;

        bool ableToGet = AbleToEnterUsableMode();
        if (_inCuttingDist != ableToGet)
        {
            _player.GetPlayerFocus().RefreshFocus();
            _inCuttingDist = ableToGet;
        }
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        // Animals get tool-specific tooltips; every other interactable falls back to the base
        // behaviour.
        if (interactable.InteractableType == InteractableTypes.Animal)
        {

            ItemTooltipHandler tooltipHandler = interactable.TooltipsHandler;
            // Points the tooltip at the disease point once one is known, otherwise at the animal's
            // own target.
            if (_diseasePoint != null)
                _signalBus.Fire(new PassTooltipTargetEvent() { TargetByTransform = _diseasePoint.transform });
            else
                tooltipHandler.UseMyTarget();

            // The flag is cleared on each call and set again below only when the animal is off the
            // surgery module.
            InteractionOfType(InteractableTypes.Animal).ActionForbidden = false;

            if (!((AnimalInteraction)interactable).IsOnModule(ModuleFunctionType.Surgery))
            {
                InteractionOfType(InteractableTypes.Animal).ActionForbidden = true;

                // The warning names the surgery table as the item that is needed.
                tooltipHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.red, new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.Medical_SurgeryTable)));

                tooltipHandler.ShowCursor(CursorType.NoInteraction);
                interactable.OnEnterNoInteraction();
            }
            else
                EnterRangeInRange(tooltipHandler, interactable);
        }
        else
            base.ShowInteractInfoWithOtherObject(interactable);
    }

    private void EnterRangeInRange(ItemTooltipHandler tooltipHandler, Interactable interactable)
    {
        // Three states: disease in reach, a disease point known but too far, or no disease point
        // found.
        if (AbleToEnterUsableMode() && _skin)
        {
            tooltipHandler.ShowCursor(_creamCursor);
            tooltipHandler.ShowInfo(TooltipType.Left, TranslationKeys.Hold);
            tooltipHandler.ShowInfo(TooltipType.Warning, TranslationKeys.CreamArea, Color.green);
            interactable.OnEnterCrossInteraction();
        }
        else if (_diseasePoint != null)
        {
            tooltipHandler.ShowCursor(CursorType.Normal);
            tooltipHandler.ShowInfo(TooltipType.Warning, TranslationKeys.FindTheDisease, Color.yellow);
            interactable.OnEnterNoInteraction();
        }
        else
        {
            tooltipHandler.ShowCursor(CursorType.NoInteraction);
            tooltipHandler.ShowInfo(TooltipType.Warning, TranslationKeys.AnimalHasNoSkinDisease, Color.yellow);
            interactable.OnEnterNoInteraction();
        }
    }
}

/*
 * Shows a placement preview of an Interactable being dropped and decides whether it may be placed
 * there. StartDropping copies the item's mesh, and its optional second renderer, onto the
 * projection children and tweens them in; EndDropping tweens them out. Each LateUpdate,
 * TryToProject poses the projection at the focus point, rotated by player input.
 * CheckForEnableDisable then fires start and end projecting events, and both hologram materials
 * are tinted from the placement and drop tests. FocusedNewLayer and NoFocus supply the layer that
 * CanBePlaced checks, and GetProjectsTransform returns the pose the item should take.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class HologramSystem : MonoBehaviour
{
    /// <summary>
    /// While true, RefreshHologramColor never shows the able-to-drop color.
    /// </summary>
    public bool CantPlace = true;
    [SerializeField] private Color _ableToDropColor = Color.blue;
    [SerializeField] private Color _cantPlaceColor = Color.red;
    [SerializeField] private Color _cantDropColor = Color.red;
    [SerializeField] private Transform _projection;
    [SerializeField] private Transform _mainProjection;
    [SerializeField] private Transform _additionalProjection;
    [SerializeField] private ItemPlaceCollider _colliderChecker;
    [SerializeField] private ProjectionLocationChecker _locationChecker;
    /// <summary>
    /// -1 sets every bit, so by default every layer is placeable.
    /// </summary>
    [SerializeField] private LayerMask _placableMask = -1;

    public GameObject LastFocusedGameObject { get; private set; }

    [Inject] private readonly SignalBus _signalBus;
    [Inject] private readonly PlayerFocus _focus;
    [Inject] private readonly PlayerInfo _player;
    [Inject] private readonly InputData _input;
    [Inject] private readonly KeyIconHandler _iconHandler;

    private MeshFilter _mesh;
    private Material _material;
    private Renderer _projectionRenderer;
    private Renderer _additionalRenderer;
    private MeshFilter _additionalMesh;
    private Material _additionalMaterial;
    private Interactable _projectingInteractable;
    private bool _dropping;
    private bool _projecting;

    private float angle;

    private bool _focused = true;
    private LayerMask _currentLayer = -1;

    /// <summary>
    /// Degrees per second at a Rotate input of 1. Half a second at full input turns the preview 60
    /// degrees.
    /// </summary>
    private const float RotationSpeed = 120f;

    private TranslationParameter _icon1;
    private TranslationParameter _icon2;

    public ItemPlaceCollider PlaceCollider => _colliderChecker;
    public TranslationParameter Icon1 => _icon1;
    public TranslationParameter Icon2 => _icon2;

    /// <summary>
    /// Renderer.material gives each renderer its own material instance, so tinting here affects
    /// only the hologram. The children start at zero scale and stay invisible until StartDropping
    /// tweens them up.
    /// </summary>
    private void Start() {
        RefreshTooltipIcons();

        _mesh = _mainProjection.GetComponentInChildren<MeshFilter>();
        _projectionRenderer = _mainProjection.GetComponentInChildren<Renderer>();
        _material = _projectionRenderer.material;

        _additionalMesh = _additionalProjection.GetComponentInChildren<MeshFilter>();
        _additionalRenderer = _additionalProjection.GetComponentInChildren<Renderer>();
        _additionalMaterial = _additionalRenderer.material;

        // Detached from its parent so the projection keeps its own world pose.
        _projection.parent = null;

        _projection.gameObject.SetActive(true);
        _projection.transform.localScale = Vector3.one;

        _mainProjection.gameObject.SetActive(true);
        _mainProjection.transform.localScale = Vector3.zero;

        _additionalProjection.gameObject.SetActive(true);
        _additionalProjection.transform.localScale = Vector3.zero;
    }

    private void OnEnable() {
        _signalBus.Subscribe<UseHologramTooltipTargetEvent>(UseMyTarget);
        _signalBus.Subscribe<UpdateInputIconsEvent>(RefreshTooltipIcons);
    }

    private void OnDisable() {
        _signalBus.Unsubscribe<UseHologramTooltipTargetEvent>(UseMyTarget);
        _signalBus.Unsubscribe<UpdateInputIconsEvent>(RefreshTooltipIcons);
    }

    private void RefreshTooltipIcons() {
        // Both icons are rebuilt on each UpdateInputIconsEvent, and read through Icon1 and Icon2.
        _icon1 = new TranslationParameter(TranslationKeys.KeyIndex, _iconHandler.GetInputIcon(InputActionIconIndexType.RotateLeftRight, 0, 2, "/left"));
        _icon2 = new TranslationParameter(TranslationKeys.KeyIndex1, _iconHandler.GetInputIcon(InputActionIconIndexType.RotateLeftRight, 0, 6, "/right"));
    }

    /// <summary>
    /// Items that cannot project are ignored entirely. If MyRenderer is null, the mesh copy is
    /// skipped but dropping still starts.
    /// </summary>
    public void StartDropping(Interactable interactable)
    {
        if (interactable == null)
        {
            Debug.LogError("Started dropping null interactable");
            return;
        }

        if (!interactable.AbleToProject) return;

        _projectionRenderer.enabled = true;
        _additionalRenderer.enabled = true;

        _projectingInteractable = interactable;

        _focus.RefreshFocus();

        if (interactable.MyRenderer != null)
        {
            _locationChecker.Appeared();

            if (interactable.MyRenderer.TryGetComponent(out SkinnedMeshRenderer skinnedMeshRenderer)) {
                _mesh.mesh = skinnedMeshRenderer.sharedMesh;
            }
            else if (interactable.MyRenderer.TryGetComponent(out MeshFilter mesh)) {
                _mesh.mesh = mesh.sharedMesh;
            }
            else {
                // A renderer with neither a SkinnedMeshRenderer nor a MeshFilter ends here, before
                // _dropping is set, so no projection happens.
                return;
            }

            _mainProjection.transform.DOKill();
            // DOKill first stops any shrink tween from EndDropping that is still running, so the
            // two tweens do not fight over the scale.
            _mainProjection.transform.DOScale(_projectingInteractable.MyRenderer.transform.lossyScale, 0.25f).SetEase(Ease.OutBack);

            // Rotation and position are taken relative to the item's root, so the projection child
            // reproduces the renderer's offset inside the item.
            Quaternion lookRot = Quaternion.LookRotation(_projectingInteractable.transform.InverseTransformDirection(_projectingInteractable.MyRenderer.transform.forward));
            _mainProjection.transform.localRotation = lookRot;
            _mainProjection.transform.localPosition = interactable.transform.InverseTransformPoint(_projectingInteractable.MyRenderer.transform.position);


            // Hidden when the item has no second renderer, through UnityEngine.Object's implicit
            // bool conversion.
            _additionalProjection.gameObject.SetActive(interactable.AdditionalRender);
            if (interactable.AdditionalRender != null) {
                lookRot = Quaternion.LookRotation(interactable.transform.InverseTransformDirection(_projectingInteractable.AdditionalRender.transform.forward));
                _additionalProjection.transform.localRotation = lookRot;
                _additionalProjection.transform.localPosition = interactable.transform.InverseTransformPoint(_projectingInteractable.AdditionalRender.transform.position);

                _additionalMesh.mesh = interactable.AdditionalRender.GetComponent<MeshFilter>().mesh;
                _additionalRenderer.materials = AllMaterials(interactable.AdditionalRender, _additionalMaterial).ToArray();

                _additionalProjection.transform.DOKill();
                _additionalProjection.transform.DOScale(_projectingInteractable.AdditionalRender.transform.lossyScale, 0.25f).SetEase(Ease.OutBack);
            }
        }

        // Initial yaw offset. For example, a RotationOffset.y of 90 plus a StartAngleYOffset of 0
        // starts the preview 90 degrees from the player's yaw.
        angle = _projectingInteractable.RotationOffset.y + interactable.StartAngleYOffset;
        _dropping = true;

        _colliderChecker._target = interactable;
    }

    /// <summary>
    /// Builds one slot per material of the source renderer, so every submesh renders with the
    /// hologram material.
    /// </summary>
    private Material[] AllMaterials(Renderer renderer, Material desiredMaterial) {
        Material[] desired = new Material[renderer.materials.Length];
        for (int i = 0; i < renderer.materials.Length; i++) {
            desired[i] = desiredMaterial;
        }
        return desired;
    }

    /// <summary>
    /// Clearing _dropping makes CanProject false, so the next LateUpdate fires EndProjectingEvent
    /// and hides the collider checker.
    /// </summary>
    public void EndDropping()
    {
        if(_projectingInteractable == null)
        {
            return;
        }

        _mainProjection.transform.DOKill();
        _additionalProjection.transform.DOKill();

        _mainProjection.transform.DOScale(0, 0.25f).SetEase(Ease.InBack);
        _additionalProjection.transform.DOScale(0, 0.25f).SetEase(Ease.InBack);

        _projectingInteractable = null;
        _dropping = false;

        _colliderChecker._target = null;
    }

    public void FocusedNewLayer(LayerMask layer) {
        _focused = true;
        _currentLayer = layer;
    }

    public void NoFocus() {
        _focused = false;
    }

    /// <summary>
    /// Edge-triggered: each event fires only on a change of CanProject, not every frame.
    /// </summary>
    private void CheckForEnableDisable() {
        if(CanProject() && _projecting == false) {
            _signalBus.Fire(new StartProjectingEvent());
            _colliderChecker.gameObject.SetActive(true);
            _projecting = true;
        } else if(!CanProject() && _projecting == true) {
            _signalBus.Fire(new EndProjectingEvent());
            _colliderChecker.gameObject.SetActive(false);
            _projecting = false;
        }
    }

    /// <summary>
    /// An item with an empty PlacableLocations list may go anywhere. Otherwise the location
    /// checker's current location must match one of the entries.
    /// </summary>
    private bool AllowedLocation() {
        if (!_projecting) return false;

        if (_projectingInteractable.PlacableLocations.Length == 0) {
            return true;
        }

        for (int i = 0; i < _projectingInteractable.PlacableLocations.Length; i++) {
            if (_projectingInteractable.PlacableLocations[i] == _locationChecker.CurrentLocation) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs once per material each frame, so CanBePlaced and CanBeDropped run twice per frame.
    /// Placeable gives _ableToDropColor. Otherwise the colour depends on whether the item can still
    /// be dropped.
    /// </summary>
    private void RefreshHologramColor(Material desiredMaterial) {
        if (_projectingInteractable == null) return;

        var GetColor = _ableToDropColor;
        if (CantPlace || !CanBePlaced())
        {
            GetColor = CanBeDropped(_projectingInteractable) ? _cantPlaceColor : _cantDropColor;
        }
        desiredMaterial.SetColor("_BaseColor", GetColor);
    }

    private void LateUpdate() {
        TryToProject();

        CheckForEnableDisable();
        RefreshHologramColor(_material);
        RefreshHologramColor(_additionalMaterial);
    }

    public bool CanBePlaced() => CanBePlaced(_currentLayer);

    /// <summary>
    /// Refreshes LastFocusedGameObject even when nothing is being projected.
    /// </summary>
    public bool CanBePlaced(LayerMask layer) {
        LastFocusedGameObject = _focus.FocusedObject();
        if(_projectingInteractable == null) return false;


        // layer is used as a layer index. mask == (mask | 1 << layer) holds only when that bit is
        // already set. For example, layer 8 needs bit 256 set in both _placableMask and the item's
        // AdditionalPlacableFilterMask.
        return (_focused &&
                _placableMask.value == (_placableMask.value | (1 << layer)) &&
                _projectingInteractable.AdditionalPlacableFilterMask.value == (_projectingInteractable.AdditionalPlacableFilterMask.value | (1 << layer)) &&
                AllowedLocation());
    }

    /// <summary>
    /// Casts from this object along the player-to-item direction, for the player-to-item distance.
    /// Any hit on the collider checker's layers blocks the drop, and so does the Player layer
    /// unless the item has NoPlayerColl. Otherwise the item's place collider must not overlap
    /// anything.
    /// </summary>
    public bool CanBeDropped(Interactable interactable) {
        Vector3 dir = interactable.transform.position - _player.transform.position;
        float dist = dir.magnitude;

        if (Physics.Raycast(new Ray(transform.position, dir), out var hit, dist, _colliderChecker.CollidingLayers | (interactable.NoPlayerColl ? 0 : LayerMask.GetMask("Player")), QueryTriggerInteraction.Ignore)) {
            return false;
        }

        bool colliding = _colliderChecker.IsColliding(interactable.PlaceCollider.transform, interactable.PlaceCollider, interactable.NoPlayerColl);

        return !colliding;
    }

    /// <summary>
    /// Final yaw is angle plus this object's yaw, so the preview turns with the player. Input adds
    /// Rotate × deltaTime × 120 to angle each frame.
    /// </summary>
    private void TryToProject() {
        if (!CanProject()) return;

        Quaternion yRot = Quaternion.AngleAxis(angle + transform.eulerAngles.y, Vector3.up);

        Quaternion projectionRot = yRot;
        projectionRot *= Quaternion.Euler(_projectingInteractable.ProjectionRotationOffset);

        if (!_projectingInteractable.RotateToNormal) {
            angle += _input.Rotate * Time.deltaTime * RotationSpeed;
            _projection.transform.rotation = projectionRot;
        }
        else {
            angle += _input.Rotate * Time.deltaTime * RotationSpeed;

            // On ground whose normal is exactly up, the yaw includes the player's yaw. On any
            // other surface it is 180 + angle, measured after the preview's forward is aligned to
            // the hit normal.
            Quaternion yCharacterRot = Quaternion.Euler(0, _focus.HitPoint().normal == Vector3.up ? (angle + transform.rotation.eulerAngles.y) : 180f + angle, 0);
            _projection.transform.rotation = Quaternion.LookRotation(_focus.HitPoint().normal, Vector3.up);
            _projection.transform.rotation *= Quaternion.Euler(_projectingInteractable.ProjectionRotationOffset);
            _projection.transform.rotation *= yCharacterRot;
        }

        // Replaces each Euler angle with its negative absolute value. The y of the rotated
        // collider size, halved and made positive, lifts the preview so its collider rests on the
        // focus point.
        var NegativeAbsRotation = new System.Func<Quaternion, Quaternion>(rotation =>
        {
            rotation.eulerAngles = new Vector3(-Mathf.Abs(rotation.eulerAngles.x), -Mathf.Abs(rotation.eulerAngles.y), -Mathf.Abs(rotation.eulerAngles.z));
            return rotation;
        });
        float halfHeight = (NegativeAbsRotation(_projection.transform.rotation) * _projectingInteractable.PlaceCollider.size).y / 2;
        halfHeight = Mathf.Abs(halfHeight);
        Vector3 pos = Vector3.up * halfHeight;
        pos += _projectingInteractable.PlaceCollider.gameObject.transform.position;
        pos -= _projectingInteractable.transform.position;

        // Adds the offset from the item's pivot to its place collider, then removes the rotated
        // position offset and collider center.
        pos -= projectionRot * (_projectingInteractable.ProjectionPositionOffset + _projectingInteractable.PlaceCollider.center);

        if(_projectingInteractable.RotateToNormal) {
            // Items aligned to a surface normal discard the offset above and keep only
            // ProjectionPositionOffset.y along the projection's up axis.
            pos =  _projection.transform.up * _projectingInteractable.ProjectionPositionOffset.y;
        }

        _projection.transform.position = _focus.FocusPoint().position + pos;

        // The collider checker follows the projection so that its overlap tests use the previewed
        // pose.
        _colliderChecker.gameObject.transform.rotation = _projection.rotation;
        _colliderChecker.gameObject.transform.position = _projection.position;
    }

    /// <summary>
    /// The &amp;&amp; short-circuits, so _projectingInteractable is not read while not dropping.
    /// </summary>
    public bool CanProject() {
        return _dropping && _projectingInteractable.AbleToProject;
    }

    /// <summary>
    /// Converts the projection pose, which marks the place collider, back to the item's pivot. For
    /// example, with the collider 0.5 above the pivot and the projection at (2, 1, 3), the result
    /// is (2, 0.5, 3).
    /// </summary>
    public PosAndRot GetProjectsTransform() {
        return new PosAndRot {pos = _projection.transform.position - _projectingInteractable.PlaceCollider.gameObject.transform.position + _projectingInteractable.transform.position, rot = _projection.rotation};
    }

    /// <summary>
    /// Answers a tooltip-target request with the projection renderer and the item's
    /// WorldTooltipOffset, only while an item is being projected.
    /// </summary>
    private void UseMyTarget() {
        if(!_projectingInteractable) return;

        if(!_projectionRenderer) return;

        _signalBus.Fire(new PassTooltipTargetEvent { Target = _projectionRenderer, WorldOffset = _projectingInteractable.WorldTooltipOffset});
    }
}

public class PosAndRot
{
    public Vector3 pos = Vector3.zero;
    public Quaternion rot;
}

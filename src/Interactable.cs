/*
 * A MonoBehaviour for world items the player can focus, pick up, drop, combine with other items
 * and place on furniture or in buildings. Focus and pairing calls drive outline colours, fade
 * tweens and tooltip slots. OnPickUp and OnDrop flip the held state, the NavMeshObstacle and
 * Clickable. TryToInteractWith looks up the Interaction entry for the other object's type and
 * dispatches Use, usable mode, throwing out or dropping. Build mode and loading signals from the
 * SignalBus set rigidbody kinematics and trigger coroutines that reattach the item to furniture or
 * a building underneath. A repeating check moves runaway objects back to the origin.
 */
using System.Collections.Generic;
using System.Collections;
using Knife.HDRPOutline.Core;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using Zenject;

[RequireComponent(typeof(ItemTooltipHandler))]
public class Interactable : MonoBehaviour
{
    public InteractableTypes InteractableType;
    public List<Interaction> Interactions = new List<Interaction>();
    public bool Pickable = true;
    public LocationType[] PlacableLocations;
    public bool Clickable;
    public bool UsableWhileHolding;
    public bool AlwaysKinematic;
    public SoundID PickUpSound, DropSound;
    [HideInInspector] public bool MoveSmooth = true;
    [HideInInspector] public bool DisableRotationUpdate;
    [HideInInspector] public bool UpdatePosAndRot = true;
    public bool RotateToNormal;
    public Vector3 RotationOffset = Vector3.zero;
    public Vector3 StaticLocalPosition = new Vector3(0.3f, -0.2f, 0.5f);
    public float StartAngleYOffset;
    public bool AdjustStaticPositionToCamera = true;
    public bool AbleToProject = true;
    public Vector3 ProjectionRotationOffset = Vector3.zero;
    public Vector3 ProjectionPositionOffset = Vector3.zero;
    /// <summary>
    /// Defaults to -1, a mask with every layer set.
    /// </summary>
    public LayerMask AdditionalPlacableFilterMask = -1;
    public bool ExitUsableModeWithMouse;
    public bool ExitUsableModeWithDist;
    public float DistToExitUsableMode = 3f;
    public float LimitDistToTarget = 1f;
    [HideInInspector] public Color OutlineColor;
    [SerializeField] private OutlineObject[] _outlines;
    [SerializeField] private bool _disableOutline;
    public Renderer MyRenderer;
    public Renderer AdditionalRender;
    public BoxCollider PlaceCollider;
    public ItemTooltipHandler TooltipsHandler;
    /// <summary>
    /// Captured from the GameObject's layer in InitializeAtAwake. ResetLayerToDefault restores it
    /// and NoPlayerColl compares against it. It holds -1 until Awake runs.
    /// </summary>
    protected LayerMask _defaultLayer = -1;
    public bool NoPlayerColl
    {
        get
        {
            // _defaultLayer was assigned from gameObject.layer, so its value is a layer index, not
            // a bit mask. It can be compared directly with the index NameToLayer returns.
            var noPlayerCollLayer = LayerMask.NameToLayer(Constants.InteractableNoCollision);
            return _defaultLayer.value.Equals(noPlayerCollLayer);
        }
    }
    private UnityEvent _onPickUp;
    /// <summary>
    /// Plain 0–100 value behind the virtual Status and SetStatus accessors.
    /// </summary>
    [Range(0, 100)] public float _status;
    /// <summary>
    /// Transform of the object this item is paired with while in usable mode. It is cleared on
    /// exit, and a destroyed target forces an exit.
    /// </summary>
    [HideInInspector] public Transform UsableModeTarget;
    [HideInInspector] public bool InUse;
    [HideInInspector] public bool InUsableMode;
    public Vector3 WorldTooltipOffset = Vector3.zero;
    [Inject] protected readonly PlayerHandle _player;
    [Inject] protected readonly SignalBus _signalBus;
    [Inject] private readonly GameplaySettings _gameplaySettings;
    [Inject] private readonly Equipment _equipment;
    [Inject] private readonly HologramSystem _hologramSystem;
    [Inject] private readonly LayerMasks _masks;
    [Inject] private readonly BuildMode _buildMode;
    [Inject] private readonly Logger _logger;
    [Inject] private readonly AudioClipDataBase _audioClipDataBase;
    protected bool _focused;
    protected bool _isHeld;
    /// <summary>
    /// While set, ShowInteractInfoWithOtherObject returns immediately. It is true for the whole of
    /// usable mode.
    /// </summary>
    protected bool _lockInfoWithOtherObj;
    protected ItemInfo _itemInfo;
    protected Rigidbody _rb;
    private bool _initialized;
    /// <summary>
    /// Clickable is saved here and cleared during OnPickUp. OnDrop writes it back only if nothing
    /// set Clickable to true in the meantime.
    /// </summary>
    private bool _clickableOnPickup;
    /// <summary>
    /// Set on pickup and cleared when the item is hidden into equipment. OnExitFocusWithOther
    /// restores the drop and usage tooltips only while this is set.
    /// </summary>
    private bool _isVisibleInHands;
    /// <summary>
    /// The partner object whose ExitUsableModeWithDist, ExitUsableModeWithMouse and
    /// DistToExitUsableMode settings decide when usable mode ends.
    /// </summary>
    private Interactable _UsableModeInteractable;
    private NavMeshObstacle _navMeshObstacle;
    private Furniture _onFurniture;
    public Furniture OnFurniture => _onFurniture;
    public Rigidbody Rb => _rb;
    private AbleToThrowOut _throwingOut;
    /// <summary>
    /// Last build-mode state applied to the rigidbody. OnToggleBuildMode acts only when the
    /// incoming state differs from this.
    /// </summary>
    protected bool _buildModeEnabled;
    /// <summary>
    /// Bound on each coordinate. PositionOutOfBounds treats anything beyond ±99999 on any axis as
    /// lost.
    /// </summary>
    private const int _maxMinPosForObjects = 99999;

    private void Awake()
    {
        InitializeAtAwake();
    }

    private void Start()
    {
        Initialize();
    }

    protected virtual void OnEnable()
    {
        // Subscriptions are paired with the TryUnsubscribe calls in OnDisable, so a disabled
        // object receives no build mode or loading signals.
        _signalBus.Subscribe<BuildModeChangedEvent>(OnToggleBuildMode);
        _signalBus.Subscribe<LoadingCompletedEvent>(LoadingCompleted);
        
        if (_buildMode == null)
            return;

        // Build mode may have changed while the object was disabled, so the current state is
        // applied once on enable. The transition check in OnToggleBuildMode makes this a no-op
        // when nothing changed.
        OnToggleBuildMode(_buildMode.BuildModeEnabled);
    }

    protected virtual void OnDisable()
    {
        _signalBus.TryUnsubscribe<LoadingCompletedEvent>(LoadingCompleted);
        _signalBus.TryUnsubscribe<BuildModeChangedEvent>(OnToggleBuildMode);
        
        // The tooltip and focus state are dropped, because a disabled object can no longer receive
        // OnEndFocus from the player.
        if (_focused)
        {
            HideInfo();
            OnEndFocus();
        }

        DisableOutline(true);
    }

    public virtual void ForceFasterInitialize()
    {
        // Both steps run ahead of Unity's Awake and Start. The _initialized guard makes the later
        // Start call return at once.
        InitializeAtAwake();
        Initialize();
    }

    protected virtual void InitializeAtAwake()
    {
        // Runs the out-of-bounds check 2 seconds after this call and then every 60 seconds.
        InvokeRepeating(nameof(PositionAntyBugChecker), 2,60);
        
        _defaultLayer = gameObject.layer;
        if (TooltipsHandler == null)
        {
            TooltipsHandler = GetComponent<ItemTooltipHandler>();
        }

        if (MyRenderer == null)
        {
            MyRenderer = GetComponent<Renderer>();
        }

        if (MyRenderer == null)
        {
            MyRenderer = GetComponentInChildren<Renderer>();
        }

        if (PlaceCollider == null)
        {
            PlaceCollider = GetComponent<BoxCollider>();
        }

        if (PlaceCollider == null)
        {
            PlaceCollider = GetComponentInChildren<BoxCollider>();
        }
        
        // Outlines serialized in the inspector take priority. The children are searched only when
        // that array is empty.
        if (_outlines.Length == 0)
        {
            _outlines = GetComponentsInChildren<OutlineObject>();
        }
        
        if (_navMeshObstacle == null)
        {
            SetUpNavMeshObstacle();
        }

        if (TryGetComponent(out Rigidbody rb))
        {
            _rb = rb;
            _rb.useGravity = true;
            // A rigidbody starts kinematic if build mode is already active or the item is flagged
            // AlwaysKinematic. _buildModeEnabled is recorded so later toggles are compared against
            // this starting state.
            _rb.isKinematic = _buildMode.BuildModeEnabled || AlwaysKinematic;
            _buildModeEnabled = _buildMode.BuildModeEnabled;
        }

        TryInitializeItemInfo();
    }

    protected virtual void Initialize()
    {
        if (_initialized)
            return;


        _throwingOut = GetComponent<AbleToThrowOut>();
        if (_throwingOut != null)
        {
            // Throw-out entries are added at runtime only when an AbleToThrowOut component is
            // present and reports support for that receptacle type.
            if (_throwingOut.InteractableWithBin())
                Interactions.Add(new Interaction(
                    TranslationKeys.ThrowOut,
                    InteractableTypes.Bin,
                    InteractionTypes.ThrowOut,
                    false, CursorType.Throw, SoundID.UNASSIGNED));
            if (_throwingOut.InteractableWithContainer())
                Interactions.Add(new Interaction(
                    TranslationKeys.ThrowOut,
                    InteractableTypes.TrashContainer,
                    InteractionTypes.ThrowOut,
                    false, CursorType.Throw, SoundID.UNASSIGNED));
        }

        // Outlines start disabled. EnableOutline turns them on when the item is focused.
        foreach (var outline in _outlines)
        {
            if (outline == null)
                continue;
            outline.enabled = false;
        }

        _initialized = true;

        // These defaults are appended after any inspector entries. InteractionOfType returns the
        // first match, so a configured Animal, Computer or PhotoTable entry always wins over the
        // fallback with no action and the no-interaction cursor.
        if (InteractionOfType(InteractableTypes.Animal) == null)
            Interactions.Add(new Interaction(
                "",
                InteractableTypes.Animal,
                InteractionTypes.None, true, CursorType.NoInteraction, SoundID.UNASSIGNED));

        if (InteractionOfType(InteractableTypes.Computer) == null)
            Interactions.Add(new Interaction(
                "",
                InteractableTypes.Computer,
                InteractionTypes.None, true, CursorType.NoInteraction, SoundID.UNASSIGNED));

        if (InteractionOfType(InteractableTypes.PhotoTable) == null)
            Interactions.Add(new Interaction(
                "",
                InteractableTypes.PhotoTable,
                InteractionTypes.None, true, CursorType.NoInteraction, SoundID.UNASSIGNED));

        // Covers objects already held at initialization, for example after ForceFasterInitialize
        // on an item put straight into the hands. The held tooltips are shown immediately.
        if (IsHeld())
        {
            ShowDropTooltip();
            ShowUsageTooltip();
            if (TooltipsHandler)
            {
                TooltipsHandler.ShowAdditionalInfo();
            }
        }
    }

    private void SetUpNavMeshObstacle()
    {
        // A NavMeshObstacle on the root is preferred. Otherwise the first one found in the
        // children is used, and the field may stay null.
        if (TryGetComponent(out _navMeshObstacle))
            return;

        _navMeshObstacle = GetComponentInChildren<NavMeshObstacle>();
    }

    private bool HasNavMeshObstacle()
    {
        return _navMeshObstacle != null;
    }

    public virtual void OnPickUp()
    {
        // The item is detached from its furniture before anything else, so the furniture no longer
        // counts it as placed while it is held.
        TryDisconnectFromFurniture();

        _clickableOnPickup = Clickable;
        Clickable = false;
        if (TooltipsHandler)
        {
            TooltipsHandler.ShowAdditionalInfo();
        }

        ShowDropTooltip();
        ShowUsageTooltip();
        _isHeld = true;
        _isVisibleInHands = true;
        _signalBus.Fire(new ToggleTutorialArrowEvent(){Target = gameObject, Show = false});

        _onPickUp?.Invoke();

        // Rigidbodies overlapping the item's place box, scaled to 0.6 of the collider size, are
        // woken. Objects that were resting on or against it react to its removal instead of
        // staying asleep in mid-air.
        var colls = Physics.OverlapBox(
            PlaceCollider.transform.position + PlaceCollider.center,
            PlaceCollider.size * 0.6f, PlaceCollider.transform.rotation);

        foreach (var coll in colls)
        {
            if (coll.TryGetComponent(out Rigidbody rb))
            {
                rb.WakeUp();
            }
        }

        if (HasNavMeshObstacle())
        {
            // The obstacle is turned off while held so the carried item does not carve the nav
            // mesh. OnDrop turns it back on.
            _navMeshObstacle.enabled = false;
        }
    }

    public virtual void FailedPickingUp()
    {
    }

    public virtual void Use()
    {
    }

    public virtual void EnterUsableMode(Interactable other)
    {
        // Re-entering is ignored, so nested usable modes cannot overwrite the stored partner.
        if (InUsableMode)
            return;

        _UsableModeInteractable = other;
        UsableModeTarget = other.transform;

        // Order matters here. The partner and target are stored before OnEnterUsableMode runs, so
        // overrides can read UsableModeTarget. Tooltips are then locked so focus changes cannot
        // redraw them.
        _player.EnterUsableMode();
        InUsableMode = true;
        _lockInfoWithOtherObj = true;
        OnEnterUsableMode();
        HideInfo();
        other.OnEndFocus();
        _signalBus.Fire(new HidePlayerCursorEvent() {Blocked = true});
        _signalBus.Fire(new ChangeCursorEvent() {Cursor = CursorType.Hidden});
        _signalBus.Fire(new LockToolTipsEvent(){Locked = true});
    }

    protected virtual void OnEnterUsableMode()
    {
        
    }

    public virtual void CheckForExittingUsableMode()
    {
        // Exit conditions are checked in order: the target was destroyed (Unity null), then the
        // distance rule, then the mouse rule. Each rule takes its enable flag and distance from
        // the partner object, not from this item.
        bool ShouldExitUsableMode()
        {
            if (UsableModeTarget == null)
                return true;

            if (_UsableModeInteractable.ExitUsableModeWithDist &&
                _player.AbleToExitUsableModeWithDist(_UsableModeInteractable.DistToExitUsableMode,
                    UsableModeTarget))
                return true;

            if (_UsableModeInteractable.ExitUsableModeWithMouse &&
                _player.AbleToExitUsableModeUsingMouse())
                return true;
            return false;
        }

        if (InUsableMode == false)
            return;

        if (ShouldExitUsableMode())
        {
            OnExitUsableMode();
            return;
        }

    }

    protected virtual void OnExitUsableMode()
    {
        // Teardown mirrors EnterUsableMode. The tooltip lock and cursor are released first, then
        // the local state is cleared, then the player leaves usable mode and the partner reference
        // is dropped.
        _logger.Log(LogType.Log, nameof(Interactable), this, GetObjectInfoStringForLog(this) + " has EXITED Usable Mode at " +
                                   GetLocationStringForLog(this));
        
        _signalBus.Fire(new LockToolTipsEvent(){Locked = false});
        _signalBus.Fire(new HidePlayerCursorEvent() {Blocked = false});
        _signalBus.Fire(new ToolTipsSendInteractableInfoEvent() {InteractableObject = null});
        _signalBus.Fire(new ChangeCursorEvent() {Cursor = CursorType.Normal});
        InUsableMode = false;
        UsableModeTarget = null;
        _lockInfoWithOtherObj = false;
        _player.ExitUsableMode();
        _UsableModeInteractable = null;
    }

    public virtual void ShowInfo()
    {
        // Only the object the player is currently focusing may show its info. Calls for any other
        // object are ignored.
        if (_player.FocusedInteractable() != this)
            return;

        if (!TooltipsHandler)
        {
            return;
        }

        TooltipsHandler.ShowInfo();
    }

    /// <summary>
    /// Decides what the held item and the focused object show when the two are paired. Precedence:
    /// locked does nothing, throw-out tooltip, configured interaction, stacking into equipment,
    /// clickable, and otherwise no interaction. The tooltips are drawn on the focused object's
    /// handler.
    /// </summary>
    public virtual void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        // This local function shadows the Clickable field inside this method. The field is still
        // read through interactable.Clickable below.
        void Clickable()
        {
            interactable.OnEnterCrossInteraction();
            interactable.ShowInfo();
        }

        if (_lockInfoWithOtherObj)
            return;

        if (_throwingOut != null)
        {
            // Throw-out handling applies only to bins and trash containers. Other object types
            // fall through to the configured interactions.
            if (interactable.InteractableType == InteractableTypes.Bin ||
                interactable.InteractableType == InteractableTypes.TrashContainer)
            {
                _throwingOut.ShowTooltip(interactable);
                return;
            }
        }

        HideInfo();

        if (TryGetInteractionType(interactable.InteractableType, out var interaction))
        {
            interactable.TooltipsHandler.UseMyTarget();
            interactable.TooltipsHandler.ShowInfo(TooltipType.Warning, interaction.Warning,
                interaction.WarningColor);
            interactable.TooltipsHandler.ShowInfo(TooltipType.Left, interaction.LeftTooltip);
            interactable.TooltipsHandler.ShowCursor(interaction.CursorType);
            interactable.TooltipsHandler.ShowDefaultName();

            // A forbidden interaction still shows its warning and cursor. Only the outline colour
            // changes, to the no-interaction colour.
            if (interaction.ActionForbidden)
                interactable.OnEnterNoInteraction();
            else
                interactable.OnEnterCrossInteraction();

            // The held item's drop hint is hidden while a cross interaction is shown.
            // OnExitFocusWithOther brings it back.
            HideDropTooltip();
            return;
        }

        // No interaction entry matches, so the focused object is checked for stacking with the
        // equipment slot. If it stacks, the right tooltip offers a pick up with no translation
        // parameters.
        if (_equipment.AbleToStackWithSlot(interactable))
        {
            interactable.OnEnterPickup();
            _signalBus.Fire(new SetTooltipEvent(TooltipType.Right, TranslationKeys.PickUp,
                new TranslationParameter[] { }));
            interactable.TooltipsHandler.ShowDefaultName();
            return;
        }

        if (interactable.Clickable)
        {
            Clickable();
        }
        else
        {
            interactable.TooltipsHandler.ShowDefaultName();
            interactable.OnEnterNoInteraction();
        }
    }

    public virtual void OnExitFocusWithOther(Interactable interactable)
    {
        if (!_isVisibleInHands)
            return;

        ShowDropTooltip();
        ShowUsageTooltip();
    }

    public virtual void OnFocus()
    {
        // With outlines disabled, the whole focus reaction is skipped, including setting _focused
        // and the no-interaction tooltip.
        if (_disableOutline)
        {
            return;
        }

        _focused = true;

        // Colour choice: clickable objects get the interaction colour, non-pickable ones get the
        // no-interaction colour plus name and cursor, and everything else keeps the pickable
        // colour.
        OutlineColor = _gameplaySettings.PickableOutlineColor;

        if (Clickable)
        {
            OutlineColor = _gameplaySettings.InteractionOutlineColor;
        }
        else if (!Pickable)
        {
            TooltipsHandler.ShowDefaultName();
            TooltipsHandler.ShowCursor(CursorType.NoInteraction);
            OutlineColor = _gameplaySettings.NoInteractionOutlineColor;
        }

        EnableOutline();
    }

    public virtual void EnableOutline()
    {
        // No outline is shown while the player is in usable mode or projecting a hologram.
        if (_player.UsableMode)
            return;

        if (_player.IsProjecting())
            return;

        foreach (var outline in _outlines)
        {
            if (outline == null)
                continue;
            if (outline.gameObject.activeInHierarchy == false)
                continue;

            outline.enabled = true;
            outline.Color = OutlineColor;
            var copy = outline.Color;
            // The fade starts from alpha 0 if the outline was fully opaque. Otherwise it continues
            // from its current alpha, so a half-faded outline at 0.4 resumes from 0.4. It then
            // tweens to 1 over 0.2 seconds.
            copy = new Color(OutlineColor.r, OutlineColor.g, OutlineColor.b, outline.Color.a == 1 ? 0 : outline.Color.a);
            outline.Color = copy;
            // Tweens are keyed by the outline's instance ID. Killing by that ID stops a running
            // fade-out before the fade-in starts, so the two tweens never fight over the colour.
            DOTween.Kill(outline.GetInstanceID());
            var tween = DOTween.ToAlpha(() => outline.Color, x =>
            {
                // The setter checks the outline still exists and is active, because the tween can
                // outlive the object or run while it is hidden.
                if (outline != null && outline.enabled && outline.gameObject.activeInHierarchy)
                    outline.Color = x;
            }, 1, 0.2f);
            tween.SetId(outline.GetInstanceID());
        }
    }

    public virtual void DisableOutline(bool immediate = false)
    {
        foreach (var outline in _outlines)
        {
            if (outline == null)
                continue;

            // Outlines on inactive GameObjects are skipped and keep whatever enabled state they
            // had.
            if (outline.gameObject.activeInHierarchy == false )
                continue;

            // The outline is kept enabled so the fade to transparent stays visible. The OnComplete
            // handler disables it once alpha reaches 0 after 0.5 seconds.
            outline.enabled = true;
            DOTween.Kill(outline.GetInstanceID());

            if (!immediate)
            {
                var tween = DOTween.ToAlpha(() => outline.Color, x =>
                {
                    if (outline != null && outline.enabled && outline.gameObject.activeInHierarchy)
                        outline.Color = x;
                }, 0, 0.5f).OnComplete(() =>
                {
                    if (outline != null)
                        outline.enabled = false;
                });
                tween.SetId(outline.GetInstanceID());
            }
            else
                outline.enabled = false;
        }
    }

    public virtual void OnEndFocus()
    {
        _focused = false;
        DisableOutline();
    }

    public virtual void TryToInteractWith(Interactable otherInteractable)
    {
        // A null target means nothing is focused. The held item is used on its own only if
        // UsableWhileHolding is set.
        if (otherInteractable == null)
        {
            if (UsableWhileHolding)
            {
                _logger.Log(LogType.Log, nameof(Interactable), this, GetObjectInfoStringForLog(this) + " was USED/INTERACTED WITH while BEING HELD" +
                                           GetLocationStringForLog(this));
                Use();
            }

            return;
        }

        var interaction = InteractionOfType(otherInteractable.InteractableType);

        // With no configured entry for the other object's type, a clickable target is simply used.
        // Focus is not refreshed on this path.
        if (interaction == null)
        {
            if (otherInteractable.Clickable)
            {
                _logger.Log(LogType.Log, nameof(Interactable), this, GetObjectInfoStringForLog(otherInteractable) + " was CLICKED,  while " +
                                           GetObjectInfoStringForLog(this) + " is BEING HELD at " +
                                           GetLocationStringForLog(otherInteractable));
                otherInteractable.Use();
            }

            return;
        }

        // A forbidden interaction returns before the focus refresh, so the current tooltips stay
        // as they are.
        if (interaction.ActionForbidden)
            return;


        switch (interaction.Action)
        {
            case InteractionTypes.UseHeld:
                _logger.Log(LogType.Log, nameof(Interactable), this, GetObjectInfoStringForLog(this) + " BEGAN INTERACTING with " + GetObjectInfoStringForLog(otherInteractable) +
                                           " at " + GetLocationStringForLog(otherInteractable));
                Use();
                break;
            case InteractionTypes.UseFocused:
                _logger.Log(LogType.Log, nameof(Interactable), this, "INTERACTION with " + GetObjectInfoStringForLog(otherInteractable) + " BEGAN, while " +
                                           GetObjectInfoStringForLog(this) + " is BEING HELD at " +
                                           GetLocationStringForLog(otherInteractable));
                otherInteractable.Use();
                break;
            case InteractionTypes.UseBoth:
                _logger.Log(LogType.Log, nameof(Interactable), this, "INTERACTION of " + GetObjectInfoStringForLog(this) + " and " + GetObjectInfoStringForLog(otherInteractable) +
                                           " has BEGUN at " + GetLocationStringForLog(otherInteractable));
                otherInteractable.Use();
                Use();
                break;
            case InteractionTypes.EnterUsableMode:
                _logger.Log(LogType.Log, nameof(Interactable), this, GetObjectInfoStringForLog(this) + " ENTERED Usable Mode with " + GetObjectInfoStringForLog(otherInteractable) +
                                           " at " + GetLocationStringForLog(otherInteractable));
                EnterUsableMode(otherInteractable);

                break;
            case InteractionTypes.ThrowOut:
                // The cast produces null for a target that is not a Bin, and ThrowOut receives
                // that null.
                ThrowOut(otherInteractable as Bin);
                break;
            case InteractionTypes.Drop:
                _logger.Log(LogType.Log, nameof(Interactable), this, GetObjectInfoStringForLog(this) + " has been DROPPED at " + GetLocationStringForLog(this));
                _signalBus.Fire(new ForceToDropObjectEvent());
                break;
            case InteractionTypes.None:
                break;
            default:
                if (otherInteractable.Clickable)
                {
                    _logger.Log(LogType.Log, nameof(Interactable), this, GetObjectInfoStringForLog(otherInteractable) + " was CLICKED, while " +
                                               GetObjectInfoStringForLog(this) + " is BEING HELD at " +
                                               GetLocationStringForLog(otherInteractable));
                    otherInteractable.Use();
                }

                break;
        }

        // Focus is refreshed after every dispatched action because the action may have changed
        // what the player holds or looks at.
        _player.GetPlayerFocus().RefreshFocus();
    }

    /// <summary>
    /// Sound is sent as a signal, so whatever listens for PlayInteractionSoundEvent plays it.
    /// Nothing plays for unassigned sounds or missing entries.
    /// </summary>
    protected void PlayInteractionSound(InteractableTypes interactableType)
    {
        if (!TryGetInteractionType(interactableType, out var interaction))
            return;

        if (interaction.InteractionSound != SoundID.UNASSIGNED)
            _signalBus.Fire(new PlayInteractionSoundEvent()
                {SoundID = interaction.InteractionSound});
    }

    protected void PlayInteractionSound(InteractableTypes interactableType, AnimalInfo animalInfo,
        SoundPriority priority = SoundPriority.Normal)
    {
        if (!TryGetInteractionType(interactableType, out var interaction))
            return;

        // The sound plays through the animal's mouth audio at the given priority and is skipped
        // when no AnimalInfo is supplied.
        if (interaction.InteractionSound != SoundID.UNASSIGNED && animalInfo != null)
            animalInfo.AnimalBehaviourController.PlayMouthAudioOneShot(interaction.InteractionSound, priority);
    }

    protected void PlayInteractionSound(InteractableTypes interactableType, Interactable otherInteractable)
    {
        if (!TryGetInteractionType(interactableType, out var interaction))
            return;

        // The sound plays only if the other object really has the requested type and this object
        // has its own AudioSource. The clip is resolved from the injected database.
        if (interaction.InteractionSound != SoundID.UNASSIGNED &&
            otherInteractable.InteractableType == interactableType && TryGetComponent(out AudioSource source))
        {
            source.PlayOneShot(_audioClipDataBase.GetClip(interaction.InteractionSound));
        }
    }

    public bool TryGetInteractionType(InteractableTypes interactionType, out Interaction interaction)
    {
        interaction = GetInteractionOfType(interactionType);

        return interaction != null;
    }

    public Interaction GetInteractionOfType(InteractableTypes interactionType)
    {
        return InteractionOfType(interactionType);
    }

    /// <summary>
    /// A linear scan that returns the first entry whose InteractionObject equals the type. Earlier
    /// list entries shadow later duplicates.
    /// </summary>
    protected Interaction InteractionOfType(InteractableTypes interactionType)
    {
        for (int i = 0; i < Interactions.Count; i++)
        {
            if (interactionType == Interactions[i].InteractionObject)
            {
                return Interactions[i];
            }
        }

        return null;
    }

    protected void ThrowOut(Bin bin)
    {
        // While the gameplay setting forbids throwing out, the player gets a notification and the
        // item stays in hand.
        if (_gameplaySettings.ThrowingOutItems == false)
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CompleteMissionFirst, new TranslationParameter[]{}));
            return;
        }

        _logger.Log(LogType.Log, nameof(Interactable), this, GetObjectInfoStringForLog(this) + " has been THROWN OUT to " + GetObjectInfoStringForLog(bin) +
                                   " at " + GetLocationStringForLog(bin));
        _throwingOut.TryToThrowOut(bin);
    }

    #region Layer change

    public virtual void ResetLayerToDefault()
    {
        // Restores the layer captured at Awake on this object and its eligible children.
        SetLayerForChildsOfTransform(gameObject, _defaultLayer);
    }

    public virtual void SetNoCollisionLayer()
    {
        SetLayerForChildsOfTransform(gameObject, LayerMask.NameToLayer("InteractableNoCollision"));
    }

    public virtual void SetHeldLayer()
    {
        SetLayerForChildsOfTransform(gameObject, LayerMask.NameToLayer("Held Object"));
    }

    public virtual void SetIgnoreAllLayer()
    {
        SetLayerForChildsOfTransform(gameObject, LayerMask.NameToLayer("Ignore All"));
    }

    #endregion

    public virtual void OnChangeLocation(LocationType from, Location to)
    {
        // Focus is refreshed only when this item is held or focused, because only then can the
        // location change alter the tooltips on screen.
        if (IsHeld() || _player.FocusedInteractable() == this)
        {
            _player.GetPlayerFocus().RefreshFocus();
        }
    }

    public virtual void StartProjecting()
    {
        if (!TooltipsHandler)
            return;

        HideDropTooltip();
        HideUsageTooltip();
        // The additional-info slot shows the rotating hint with two hologram icons for projectable
        // items and the release hint for the rest. The cursor follows the same split.
        TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo,
            AbleToProject ? TranslationKeys.Rotating : TranslationKeys.Release, default,
            _hologramSystem.Icon1,
            _hologramSystem.Icon2);

        if (AbleToProject)
            TooltipsHandler.ShowCursor(CursorType.Rotate);
        else
            TooltipsHandler.ShowCursor(CursorType.Hidden);
    }

    public virtual void ObjectHiddenToEQ()
    {
        // Clearing this stops OnExitFocusWithOther from restoring hand tooltips for an item that
        // is now in equipment.
        _isVisibleInHands = false;

        if (!HasItemInfo())
            return;
        
        _itemInfo.LocationChecker.SetNoLocation();
    }

    public virtual void EndProjecting(bool dropped = true)
    {
        if (!TooltipsHandler)
            return;

        // A drop clears the additional info. A cancelled projection restores the held-item
        // tooltips.
        if (dropped)
        {
            TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, "");
        }
        else
        {
            ShowDropTooltip();
            ShowUsageTooltip();
            TooltipsHandler.ShowAdditionalInfo();
        }

        TooltipsHandler.ShowCursor(CursorType.Normal);
    }

    public virtual void HideInfo()
    {
        if (TooltipsHandler)
        {
            TooltipsHandler.HideInfo();
        }
    }

    public virtual void OnDrop()
    {
        if (TooltipsHandler)
        {
            TooltipsHandler.HideAdditionalInfo();
            TooltipsHandler.ShowCursor(CursorType.Normal);
            HideDropTooltip();
            HideUsageTooltip();
        }

        // Dropping during usable mode runs the full exit, so cursor and tooltip locks are
        // released.
        if (InUsableMode)
            OnExitUsableMode();

        _isHeld = false;
        // Reports the put-down action with the item's ID, or UNASSIGNED when no ItemInfo is
        // cached.
        _signalBus.Fire(new PassActionEvent() {Action = PlayerAction.PutDownItem, Id = _itemInfo ? _itemInfo.ID : ItemID.UNASSIGNED });

        // Clickable is restored from the value saved at pickup only if it is still false.
        if (Clickable == false)
            Clickable = _clickableOnPickup;

        if (HasNavMeshObstacle())
        {
            _navMeshObstacle.enabled = true;
        }
    }

    protected virtual void TryDisconnectFromFurniture()
    {
        if (_onFurniture == null)
            return;

        // The furniture is told first, then the reference is cleared and the transform unparented
        // with its world pose kept. The location is refreshed last because the parent changed.
        _onFurniture.PickupInteractable(this);
        _onFurniture = null;

        transform.SetParent(null, true);
        
        if (GetItemInfo() == null)
            return;
        GetItemInfo().LocationChecker.Refresh();
    }

    public virtual IEnumerator TryToInjectOurselfToFurniture()
    {
        // Waits one physics step and then the end of the frame, so the item's position after
        // placement is settled before the scene is queried.
        yield return new WaitForFixedUpdate();
        yield return new WaitForEndOfFrame();
        if (PlaceCollider == null)
        {
            yield break;
        }

        // Items whose ItemInfo forbids assigning to a building never attach. Items without an
        // ItemInfo still try.
        if (_itemInfo != null && (_itemInfo.AbleToAssignToBuilding == false))
        {
            yield break;
        }

        // The collider centre is rotated into world space so the probe starts from the true middle
        // of a rotated item.
        var center = PlaceCollider.transform.position  +  PlaceCollider.transform.rotation * PlaceCollider.center;

        var ray = new Ray(center, Vector3.down);
        RaycastHit bestHit;
        // The first probe is an unlimited downward ray against the parenting mask, with triggers
        // ignored, so the surface directly below wins.
        if (Physics.Raycast(ray, out bestHit, Mathf.Infinity, _masks.ParentingInteractables, QueryTriggerInteraction.Ignore))
        {
            if (TryGetFurniture(bestHit.collider, out var furniture))
            {
                InjectToFurniture(furniture);
                yield break;
            }
        }
        // Fallback probe: a box lowered by 0.03 whose half extents are size / 2.1, slightly inside
        // the collider (size 1 gives 0.476), plus 0.01 in height. It catches supports that the
        // centre ray missed. The first furniture found wins.
        var colls = Physics.OverlapBox(
                center - Vector3.up * 0.03f,
            PlaceCollider.size / 2.1f + Vector3.up * 0.01f, PlaceCollider.transform.rotation, _masks.ParentingInteractables, QueryTriggerInteraction.Ignore);
        foreach (var coll in colls)
        {
            if (TryGetFurniture(coll, out var furniture))
            {
                InjectToFurniture(furniture);
                yield break;
            }
        }

        // No support was found, so any old furniture link is dropped and the item stays
        // unparented.
        TryDisconnectFromFurniture();
    }

    private bool TryGetFurniture(Collider coll, out Furniture furniture)
    {
        furniture = null;

        // The item's own colliders are ignored so it never attaches to itself.
        if (coll.gameObject == gameObject)
            return false;

        furniture = coll.GetComponent<Furniture>();
        if (furniture == null)
        {
            furniture = coll.GetComponentInParent<Furniture>();
        }

        // A collider of another interactable passes on that interactable's furniture. An item
        // placed on a book that sits on a table therefore attaches to the table.
        if (furniture == null && coll.TryGetComponent(out Interactable interactable))
        {
            if (interactable == this)
                return false;

            furniture = interactable.OnFurniture;
        }

        // Rejects a result that resolves to this same GameObject, for example when this item is
        // itself furniture.
        if(furniture != null && furniture.gameObject == gameObject)
            return false;
        
        return furniture != null;
    }

    public void InjectToFurniture(Furniture furniture)
    {
        // Furniture is notified first. The reference is stored afterwards, and
        // TryDisconnectFromFurniture later uses it to undo the link.
        furniture.PutDownInteractable(this);
        _onFurniture = furniture;
    }

    public bool IsHeld()
    {
        return _isHeld;
    }

    public virtual float Status()
    {
        return _status;
    }

    public virtual void SetStatus(float status)
    {
        _status = status;
    }

    public virtual bool AbleToPickup()
    {
        return Pickable;
    }

    public virtual bool AbleToDrop()
    {
        return true;
    }

    public virtual void OnNotAbleToDrop()
    {
    }

    public virtual void OnEnterCrossInteraction()
    {
        if (_disableOutline)
        {
            return;
        }

        OutlineColor = _gameplaySettings.InteractionOutlineColor;
        EnableOutline();
    }

    public virtual void OnEnterNoInteraction()
    {
        if (_disableOutline)
        {
            return;
        }

        OutlineColor = _gameplaySettings.NoInteractionOutlineColor;
        TooltipsHandler.ShowCursor(CursorType.NoInteraction);
        EnableOutline();
    }

    public virtual void OnEnterPickup()
    {
        if (_disableOutline)
        {
            return;
        }

        OutlineColor = _gameplaySettings.PickableOutlineColor;
        TooltipsHandler.ShowCursor(CursorType.Pickup);
        EnableOutline();
    }

    /// <summary>
    /// Sets the layer on obj and then walks its children deepest-first up to maxDepth levels (100
    /// by default). Children on the Location or Only For Player layers are left alone together with
    /// their whole subtree.
    /// </summary>
    public void SetLayerForChildsOfTransform(GameObject obj, LayerMask layer, int maxDepth = 100, int currDepth = 0)
    {
        obj.layer = layer.value;
        if (currDepth >= maxDepth)
            return;
        // Iterates from the last child down to index 0. Each child is assigned before the
        // recursion into it.
        for (int i = obj.transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = obj.transform.GetChild(i).gameObject;
            if (child.layer != LayerMask.NameToLayer("Location") && child.layer != LayerMask.NameToLayer("Only For Player"))
            {
                child.layer = layer;
                SetLayerForChildsOfTransform(child, layer, maxDepth, currDepth + 1);
            }
        }
    }

    public virtual bool FocusingInteractiveObject()
    {
        // Reads the player's focused interactable. The result is true when this item has a
        // non-forbidden entry for that type, or has no entry and the target is clickable.
        Interactable objectInHands = _player.FocusedInteractable();

        if (objectInHands == null)
            return false;

        var interaction = InteractionOfType(objectInHands.InteractableType);
        if (interaction == null)
        {
            if (objectInHands.Clickable)
                return true;

            return false;
        }

        return !interaction.ActionForbidden;
    }

    protected void ToggleOutline(bool enable)
    {
        // The argument is stored as is. Passing true sets _disableOutline, which makes OnFocus and
        // the OnEnter methods return early.
        _disableOutline = enable;
    }

    public virtual void ShowDropTooltip()
    {
        if (!TooltipsHandler)
            return;

        // Projectable items are dropped by holding and the rest by clicking, and the hint follows
        // AbleToProject.
        TooltipsHandler.ShowInfo(TooltipType.RightAdditional,
            AbleToProject ? TranslationKeys.HoldToDrop : TranslationKeys.ClickToDrop);
    }

    public virtual void HideDropTooltip()
    {
        if (!TooltipsHandler)
            return;

        TooltipsHandler.ShowInfo(TooltipType.RightAdditional, "");
    }

    /// <summary>
    /// The base class shows no usage hint. Subclasses override this or call the string overload.
    /// </summary>
    public virtual void ShowUsageTooltip()
    {
    }

    public virtual void ShowUsageTooltip(string info)
    {
        if (!TooltipsHandler)
            return;

        TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, info);
    }

    public virtual void HideUsageTooltip()
    {
        if (!TooltipsHandler)
            return;

        TooltipsHandler.ShowInfo(TooltipType.AdditionalInfo, "");
    }

    protected void KillOutlineTweens()
    {
        foreach (var outline in _outlines)
        {
            DOTween.Kill(outline.GetInstanceID());
        }
    }

    protected virtual void TryInitializeItemInfo()
    {
        // Once cached, ItemInfo is never looked up again.
        if (_itemInfo != null)
            return;

        // The tooltip handler's ItemInfo takes precedence over an ItemInfo component on this
        // GameObject.
        if (TooltipsHandler != null && TooltipsHandler.ItemInfo != null)
        {
            _itemInfo = TooltipsHandler.ItemInfo;
        }

        if (_itemInfo == null)
        {
            _itemInfo = GetComponent<ItemInfo>();
        }
    }

    public virtual ItemInfo GetItemInfo()
    {
        // Unity's overloaded equality makes this true when the method is called on a destroyed
        // component. In that case the method logs and returns null instead of touching the
        // GameObject.
        if (this == null)
        {
            Debug.LogError("For some reason my class is null???");
            return null;
        }
        
        TryInitializeItemInfo();
        return _itemInfo;
    }

    public virtual bool HasItemInfo()
    {
        if (_itemInfo != null)
            return true;

        // Fills the cache the same way as TryInitializeItemInfo. An error is logged when neither
        // source provides an ItemInfo.
        if (TooltipsHandler != null && TooltipsHandler.ItemInfo != null)
        {
            _itemInfo = TooltipsHandler.ItemInfo;
        }

        if (_itemInfo == null)
        {
            _itemInfo = GetComponent<ItemInfo>();
        }

        if (_itemInfo == null)
            Debug.LogError($"There is no {typeof(ItemInfo)} in {name}");

        return false;
    }

    public ItemID GetItemID()
    {
        var info = GetItemInfo();
        if (info == null)
            return ItemID.UNASSIGNED;

        return info.ID;
    }

    private void OnToggleBuildMode(BuildModeChangedEvent myEvent)
    {
        // Every state other than Off counts as build mode enabled.
        OnToggleBuildMode(myEvent.Mode != BuildModeState.Off);
    }

    public virtual void OnToggleBuildMode(bool enabled)
    {
        // Inactive objects and objects without a rigidbody ignore build mode. Only transitions
        // relative to _buildModeEnabled trigger the enable or disable handlers, so repeated
        // identical calls do nothing.
        if (!isActiveAndEnabled)
            return;
        if (_rb == null)
            return;
        if (enabled == false && _buildModeEnabled)
        {
            OnDisableBuildMode();
            return;
        }

        if (enabled && _buildModeEnabled == false)
        {
            OnEnableBuildMode();
        }
    }

    protected virtual void OnEnableBuildMode()
    {
        // The item detaches first and then reattaches through the coroutine once physics has run,
        // so it ends up bound to whatever furniture is below it. The rigidbody is frozen for
        // editing.
        TryDisconnectFromFurniture();
        StartCoroutine(TryToInjectOurselfToFurniture());
        
        _buildModeEnabled = true;
        if (_rb != null)
            _rb.isKinematic = true;
    }

    protected virtual void OnDisableBuildMode()
    {
        TryDisconnectFromFurniture();
        _buildModeEnabled = false;
        // Leaving build mode returns the rigidbody to its configured kinematic state and drops the
        // furniture link.
        if (_rb != null)
            _rb.isKinematic = AlwaysKinematic;
    }

    public void StartDragWhilePlacedOnFurniture()
    {
    }

    public void EndDragWhilePlacedOnFurniture()
    {
    }

    private void LoadingCompleted()
    {
        StartCoroutine(LoadHangedObjectNextFrame());
    }

    public IEnumerator LoadHangedObjectNextFrame()
    {
        // Only items that rotate to surface normals and can be projected, meaning hung objects,
        // are reattached after loading.
        if (!RotateToNormal)
            yield break;

        if (!AbleToProject)
            yield break;

        yield return new WaitForEndOfFrame();
        
        // The probe box uses the collider size plus one unit as half extents, roughly twice the
        // collider size plus a unit of margin per side. The first collider under a Building that
        // accepts the item ends the search.
        var colliders = Physics.OverlapBox(
            PlaceCollider.transform.position + PlaceCollider.transform.rotation * PlaceCollider.center,
            PlaceCollider.size + Vector3.one,
            PlaceCollider.gameObject.transform.rotation);

        foreach (var coll in colliders)
        {
            if (TryToInjectToBuilding(coll.gameObject))
                yield break;
        }
    }

    public bool TryToInjectToBuilding(GameObject potentialBuilding)
    {
        // Re-enables the location checker so it tracks the item's location by itself when no
        // building claims it.
        void NotInLocation(LocationChecker checker)
        {
            checker.enabled = true;
        }

        var locChecker = GetItemInfo()?.LocationChecker;
        if (locChecker == null)
        {
            return false;
        } 

        var building = potentialBuilding.GetComponentInParent<Building>();
        if (building == null)
        {
            NotInLocation(locChecker);
            return false;
        }

        // The building's first location is taken as the interior the item is attached to.
        var insideLocation = building.Locations[0];
        if (insideLocation == null)
        {
            NotInLocation(locChecker);
            return false;
        }
        // The checker is disabled before being assigned as a child of that location, so it stops
        // updating its location by itself.
        locChecker.enabled = false;
        insideLocation.TryAssignObjectAsAChild(locChecker);
        return true;
    }

    public virtual void ToggleRenderer(bool enable)
    {
        if (MyRenderer)
        {
            MyRenderer.enabled = enable;
        }

        if (AdditionalRender)
        {
            AdditionalRender.enabled = enable;
        }
    }

    public void RefreshLocation()
    {
        if (!HasItemInfo())
        {
            return;
        }
        GetItemInfo().LocationChecker.Refresh();
    }

    public virtual void AfterDrop()
    {
    }

    string GetObjectInfoStringForLog(Interactable interactable)
    {
        if (interactable == null)
            return "NULL OBJECT";

        // Only the exact AnimalInteraction type is described by animal type and name. Other
        // objects, subclasses included, log their item ID.
        if (interactable.GetType().Equals(typeof(AnimalInteraction)))
        {
            var animalInteraction = interactable as AnimalInteraction;
            return $"{animalInteraction.AnimalInfo.Type} named \"{animalInteraction.AnimalInfo.Name}\"";
        }
        
        return $"{interactable.GetItemID()}";
    }
    
    string GetLocationStringForLog(Interactable interactable)
    {
        if (interactable == null)
            return "NULL OBJECT";
        
        var stringResult = string.Empty;
        
        // Prefers the named location object. For buildings it falls back to the enclosing
        // Building's name, or OUTSIDE when there is none, and otherwise to the location type.
        if (interactable.GetItemInfo() != null)
        {
            if (interactable.GetItemInfo().LocationChecker.ObjectOfLocation != null)
                stringResult = $"at {interactable.GetItemInfo().LocationChecker.CurrentLocation} " +
                               "(" + interactable.GetItemInfo().LocationChecker.ObjectOfLocation.name + ")";
            else if (interactable.GetItemInfo().LocationChecker.CurrentLocation == LocationType.Building)
            {
                if (interactable.transform.GetComponentInParent<Building>() != null)
                {
                    var buildingName = string.Empty;
                    buildingName = interactable.transform.GetComponentInParent<Building>().name ?? "";
                    stringResult = $"at {buildingName}";
                }    
                else
                    stringResult = $"at OUTSIDE";
            }
            else
                stringResult = $"at {interactable.GetItemInfo().LocationChecker.CurrentLocation}";
        }
        else
            stringResult = $"at UNKNOWN LOCATION (GetItemInfo() == null)";

        return stringResult;
    }

    public virtual int GetSortValue()
    {
        return 1;
    }

    public virtual void DraggingBuilding(bool started)
    {
        if (_rb == null)
            return;
        
        // The rigidbody sleeps while a building is dragged and is woken afterwards so it can react
        // to its new surroundings.
        if (started)
            _rb.Sleep();
        else
            _rb.WakeUp();
    }

    public void PositionAntyBugChecker()
    {
        if (!PositionOutOfBounds())
            return;
        
        // A runaway item is moved to the origin and a signal asks for it to go to the warehouse.
        transform.position = Vector3.zero;
        _signalBus.Fire(new PutItemInWarehouseEvent() {Interactable = this} );
    }

    public bool PositionOutOfBounds()
    {
        // Bounds are strict on each axis. A coordinate of exactly 99999 passes, while a y of
        // -100000 returns true.
        if (transform.position.x > _maxMinPosForObjects)
            return true;
        
        if (transform.position.y > _maxMinPosForObjects)
            return true;        
        
        if (transform.position.z > _maxMinPosForObjects)
            return true;
        
        if (transform.position.x < -_maxMinPosForObjects)
            return true;
        
        if (transform.position.y < -_maxMinPosForObjects)
            return true;
        
        if (transform.position.z < -_maxMinPosForObjects)
            return true;

        return false;
    }
}

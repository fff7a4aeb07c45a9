/*
 * Lets a held item be thrown into a bin or trash container and keeps dirt tracking in step with
 * it. ShowTooltip sets the hover feedback. TryToThrowOut either throws at once or pauses the game
 * behind a confirmation notice whose positive action runs ThrowOut. ThrowOut forces a drop and
 * tweens the item into the bin stored in _myBin. When the shrink tween ends, MeltWithRubbish
 * destroys the item, uses the bin and reports it clean. Rubbish items report themselves dirty one
 * physics step after enabling and clean on disable.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

[RequireComponent(typeof(Interactable))]
public class AbleToThrowOut : MonoBehaviour
{
    [Inject] private readonly PlayerHandle _player = default;
    [Inject] private readonly SignalBus _signalBus = default;

    /// <summary>
    /// When non-empty, it suppresses the generic yellow warning in SendWarning, which is its only
    /// use here.
    /// </summary>
    public string CustomWarning = "";

    [field: SerializeField, FormerlySerializedAs("_dirtType")] public DirtType DirtType { get; private set; } = DirtType.Rubbish;

    [SerializeField] private CursorType _throwOutCursor = CursorType.Throw;
    [SerializeField] private bool _toBin = true;
    /// <summary>
    /// Only items with this flag fire ChangedDirtState events.
    /// </summary>
    [SerializeField] private bool _isRubbish;
    [SerializeField] private bool _toContainer;
    /// <summary>
    /// Only drives the tooltip warning; whether a confirmation notice actually appears is set
    /// separately through ToggleMakeSureToThrowOut.
    /// </summary>
    [SerializeField] private bool _askToMakeSure;

    private Interactable _interactable;
    /// <summary>
    /// Bin passed to the last TryToThrowOut call; ThrowOut and MeltWithRubbish read it, so it must
    /// be set before ThrowOut runs.
    /// </summary>
    Bin _myBin;

    private bool _showAcceptWindow = false;

    private void Awake()
    {
        _interactable = GetComponent<Interactable>();
        // Without an Interactable the component turns itself off, and OnEnable and OnDisable bail
        // out on the same check.
        if (_interactable == null)
        {
            enabled = false;
            return;
        }
    }

    private void OnEnable()
    {
        if (_interactable == null)
            return;
        StartCoroutine(DirtAfterFixedUpdate());
    }

    private void OnDisable()
    {
        if (_interactable == null)
            return;
        StopCoroutine(DirtAfterFixedUpdate());
        RefreshDirtState(false);
    }

    /// <summary>
    /// Delays the dirty report until after the next FixedUpdate.
    /// </summary>
    private IEnumerator DirtAfterFixedUpdate()
    {
        yield return new WaitForFixedUpdate();
        RefreshDirtState(true);
    }

    private void RefreshDirtState(bool dirt)
    {
        if (_isRubbish == false)
        {
            return;
        }

        if (_interactable.HasItemInfo())
        {
            bool dirtedState = dirt;

            // A non-negative EQIndex overrides the requested state: dirt true with EQIndex 0 still
            // fires Dirted = false.
            if (_interactable.GetItemInfo().EQIndex >= 0)
                dirtedState = false;

            _signalBus.Fire(new ChangedDirtState() { Object = this, Dirted = dirtedState, ShelterName = _interactable.GetItemInfo().LocationChecker.ShelterName });
        }
    }

    public void ToggleMakeSureToThrowOut(bool enable)
    {
        _showAcceptWindow = enable;
    }

    public void TryToThrowOut(Bin bin)
    {
        // Stored before branching because the notice's positive action calls ThrowOut later, and
        // ThrowOut reads _myBin.
        _myBin = bin;
        
        if (_showAcceptWindow)
        {
            Interactable _interactable = GetComponent<Interactable>();
            
            if (_interactable == null)
                return;
            
            // The game stays paused until one of the two notice actions runs, and both of them
            // unpause it.
            _signalBus.Fire(new PauseEvent {PauseGame = true, caller = this});

            _signalBus.Fire(new CreateNotificationEvent()
            {
                TitleKey = TranslationKeys.AreYouSureToThrowOut,
                NotificationKey = TranslationKeys.GetItemNameKeyFromID(_interactable.GetItemID()),
                PositiveAction = () =>
                {
                    ThrowOut();
                    UnpauseTheGame();
                },
                NegativeAction = () => { UnpauseTheGame(); }
            });
        }
        else
        {
            ThrowOut();
        }
    }

    private void UnpauseTheGame()
    {
        _signalBus.Fire(new PauseEvent{PauseGame = false, caller = this});
    }

    public void ThrowOut()
    {
        _signalBus.Fire(new ForceToDropObjectEvent { CheckIfIsInsideCollider = false });
        _player.UnpressedToDrop();

        if (_interactable.Rb != null)
        {
            // Kinematic so physics does not fight the jump tween that moves the transform.
            _interactable.Rb.isKinematic = true;
        }

        _player.KillDropping();

        // The scale tween lasts 0.1 s longer than the jump. With an AnimationTime of 0.5, the item
        // lands at 0.5 s and vanishes at 0.6 s, where OnComplete starts the disposal.
        transform.DOJump(_myBin.ThrowPoint.position, _myBin.Height, 1, _myBin.AnimationTime).SetEase(Ease.InSine);
        transform.DOScale(0, _myBin.AnimationTime + 0.1f).SetEase(Ease.InQuart).OnComplete(() => MeltWithRubbish());

        Interactable interactable = GetComponent<Interactable>();
        if (interactable == null)
            return;

        _signalBus.Fire(new PassActionEvent { Action = PlayerAction.ThrowOutItem, Id = interactable.GetItemID() });

        // Keeps the item from being grabbed or focused again while it is in flight.
        interactable.PlaceCollider.enabled = false;
        interactable.enabled = false;
    }

    private void MeltWithRubbish()
    {
        transform.DOKill();
        // Destroy takes effect at the end of the frame, so the bin use and dirt event below still
        // run.
        Destroy(gameObject);
        if (_myBin)
        {
            _myBin.Use();
        }
        if (!_isRubbish)
            return;

        if (_interactable.HasItemInfo())
        {
            _signalBus.Fire(new ChangedDirtState()
            {
                Object = this, Dirted = false, ShelterName = _interactable.GetItemInfo().LocationChecker.ShelterName
            });
        }
    }

    public bool InteractableWithBin() => _toBin;
    public bool InteractableWithContainer() => _toContainer;

    /// <summary>
    /// Over a bin that refuses this item, shows a red use-container warning with the no-interaction
    /// cursor; a refusing container changes nothing here. Every path then clears the name tooltip
    /// and points the tooltip at the target's renderer.
    /// </summary>
    public void ShowTooltip(Interactable bin)
    {
        if (bin.InteractableType == InteractableTypes.Bin)
        {
            if (InteractableWithBin())
            {
                bin.OnEnterCrossInteraction();
                _signalBus.Fire(new SetTooltipEvent { Type = TooltipType.Left, Text = TranslationKeys.ThrowOut});    
                SendWarning();
                _signalBus.Fire(new ChangeCursorEvent { Cursor = _throwOutCursor });
            }
            else
            {
                bin.OnEnterNoInteraction();
                _signalBus.Fire(new SetTooltipEvent { Type = TooltipType.Warning, Text = TranslationKeys.UseContainer, Color = Color.red });
                _signalBus.Fire(new ChangeCursorEvent { Cursor = CursorType.NoInteraction });
            }
        }
        else if (bin.InteractableType == InteractableTypes.TrashContainer)
        {
            if (InteractableWithContainer())
            {
                bin.OnEnterCrossInteraction();
                _signalBus.Fire(new SetTooltipEvent {Type = TooltipType.Left, Text = TranslationKeys.ThrowOut});    
                SendWarning();
                _signalBus.Fire(new ChangeCursorEvent { Cursor = _throwOutCursor });
            }
        }
        _signalBus.Fire(new SetTooltipEvent { Type = TooltipType.Name, Text = "" });
        _signalBus.Fire(new PassTooltipTargetEvent { Target = bin.MyRenderer });
    }

    private void SendWarning()
    {
        if (_askToMakeSure && string.IsNullOrEmpty(CustomWarning))
            _signalBus.Fire(new SetTooltipEvent
            {
                Type = TooltipType.Warning, 
                Text = TranslationKeys.USure, 
                Color = Color.yellow
            });
    }
}

/*
 * A poop bag holding up to `_maxPoopsInBag` piles, which swaps between empty and full models and
 * shows a fill count. While the bag hovers over poop, ShowInteractInfoWithOtherObject stores the
 * focused Poop. Use then calls TakePoop, which plays a DOTween scoop sequence with the player
 * blocked and tooltips locked. The sequence's completion callback calls PoopAdded, which raises
 * the count and unlocks tooltips.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(AbleToThrowOut))]
public class PoopBag : PoopCleaner
{
    [SerializeField] GameObject _emptyModel;
    [SerializeField] GameObject _fullModel;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();

        // The inherited Initialize is called here at Awake, because the override below does not
        // call base.
        base.Initialize();
    }

    protected override void Initialize()
    {
        // Clip played by the scoop sequence when the poop is removed.
        _audioSrc.clip = _audioClips.GetClip(SoundID.Poop_Bag_TakePoop);

        InteractionOfType(InteractableTypes.Bin).ActionForbidden = false;
        InteractionOfType(InteractableTypes.TrashContainer).ActionForbidden = false;
        InteractionOfType(InteractableTypes.Poop).ActionForbidden = false;

        _throwOut = GetComponent<AbleToThrowOut>();

        // The maximum is written once; `_amount` is updated in UpdateAdditionalInfo.
        _maxAmount.Value = _maxPoopsInBag.ToString();
    }

    public void OpenBag()
    {
        _emptyModel.SetActive(true);
        _fullModel.SetActive(false);
    }

    /// <summary>
    /// Called from the scoop's Close callback, after the base fires the clean-up action.
    /// </summary>
    public override void PoopAdded()
    {
        base.PoopAdded();

        _signalBus.Fire(new LockToolTipsEvent() { Locked = false });

        _poopsInBag++;

        _emptyModel.SetActive(false);
        _fullModel.SetActive(true);

        UpdateAdditionalInfo();
    }

    public override void OnPickUp()
    {
        base.OnPickUp();

        UpdateAdditionalInfo();
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        // Throwing out a bag that is not yet full asks for confirmation; a full bag needs none.
        if (_throwOut != null)
            _throwOut.CustomWarning = _poopsInBag < _maxPoopsInBag ? TranslationKeys.USure : "";

        ShowDropTooltip();

        Interaction interaction = InteractionOfType(interactable.InteractableType);

        // Types without a configured interaction fall through to the base behaviour.
        if(interaction == null)
        {
            base.ShowInteractInfoWithOtherObject(interactable);
            return;
        }

        if(interactable.InteractableType == InteractableTypes.Poop)
        {
            _signalBus.Fire(new PassTooltipTargetEvent() { Target = _player.FocusedInteractable().MyRenderer });

            if (!IsFull())
            {
                interaction.ActionForbidden = false;
                interaction.LeftTooltip = TranslationKeys.TakePoop;
                // Kept for TakePoop; it is set only while the bag still has room.
                _focusedPoop = interactable as Poop;
            }
            else
            {
                // When the current slot is scrolled to another poop-bag state, the method returns
                // before the base call and leaves the interaction as it was.
                if (_equipment.GetCurrentSlot() != null && _equipment.GetCurrentSlot().ScrolledToOtherStatePoopBag())
                    return;

                interaction.ActionForbidden = true;
                interaction.LeftTooltip = "";
            }
        }

        if(interactable.InteractableType == InteractableTypes.LitterBox)
        {
            _signalBus.Fire(new PassTooltipTargetEvent() { Target = _player.FocusedInteractable().MyRenderer });

            var litterBox = _player.FocusedInteractable() as LitterBox;

            if (litterBox == null)
                return;

            interactable.TooltipsHandler.ShowDefaultName();

            if (!IsFull())
            {
                // A clean box gets no action prompt and shows the Clean warning; a dirty box
                // prompts to clean up.
                interaction.LeftTooltip = litterBox.IsClean() ? "" : TranslationKeys.CleanUp;
                interaction.Warning = litterBox.IsClean() ? TranslationKeys.Clean : "";
                interaction.WarningColor = Color.white;
                interactable.OnEnterCrossInteraction();
            }
            else
            {
                if (_equipment.GetCurrentSlot() != null && _equipment.GetCurrentSlot().ScrolledToOtherStatePoopBag())
                    return;

                interaction.ActionForbidden = true;
                interaction.LeftTooltip = "";
                interaction.Warning = TranslationKeys.NotEnoughSpace;
                interaction.WarningColor = Color.red;
                interactable.OnEnterNoInteraction();
            }

            // Runs in both branches, so a clean litter box or a full bag forbids the action and a
            // dirty one allows it otherwise.
            interaction.ActionForbidden = IsFull() || litterBox.IsClean();
        }

        base.ShowInteractInfoWithOtherObject(interactable);
    }


    TranslationParameter _amount = new TranslationParameter("AMOUNT", 0);
    TranslationParameter _maxAmount = new TranslationParameter("MAXAMOUNT", 0);
    /// <summary>
    /// Hover text such as "1/2" in white, or NotEnoughSpace in yellow once the count reaches the
    /// maximum.
    /// </summary>
    public override void ShowInfo()
    {
        if(_poopsInBag < _maxPoopsInBag)
            TooltipsHandler.SetWarningOnOver(_poopsInBag.ToString() + "/" + _maxPoopsInBag.ToString(), Color.white);
        else
            TooltipsHandler.SetWarningOnOver(TranslationKeys.NotEnoughSpace, Color.yellow);

        base.ShowInfo();
    }

    /// <summary>
    /// Needs a focused poop with a take position. The sequence rotates the bag 130° and jumps it
    /// 0.25 above the poop (0.5 s), swaps models and destroys the poop, rotates and drops toward
    /// the poop (0.4 s), then moves back (0.4 s), about 1.3 s in all.
    /// </summary>
    protected override void TakePoop()
    {
        if (_focusedPoop == null)
            return;

        if (_focusedPoop.TakingPoopBagPos == null)
            return;

        UpdatePosAndRot = false;

        HideInfo();
        _signalBus.Fire(new BlockPlayerEvent(true, this));
        _signalBus.Fire(new LockToolTipsEvent() { Locked = true });

        var seq = DOTween.Sequence();

        var player = _player.transform;
        void PassPoop(Transform poopPos, Transform bag)
        {
            // Set at once and not as part of the tween, so the bag looks empty while it tips over
            // the poop.
            _emptyModel.SetActive(true);
            _fullModel.SetActive(false);

            seq.Append(bag.DORotateQuaternion(bag.rotation * Quaternion.Euler(130, 0, 0), 0.5f));

            seq.Join(bag.DOJump(Vector3.up * 0.25f + poopPos.position, 0.3f, 1, 0.5f, false));

            seq.AppendCallback(() => { _emptyModel.SetActive(false); _fullModel.SetActive(true); });
            seq.AppendCallback(() => 
            {
                poopPos.gameObject.SetActive(false);

                Destroy(_focusedPoop.gameObject);
                _audioSrc.Play();
            });

            seq.Append(bag.DORotate(player.forward, 0.4f));
            seq.Join(bag.DOMove(Vector3.up * 0.2f + poopPos.position, 0.4f).SetEase(Ease.InQuart));
        }

        PassPoop(_focusedPoop.TakingPoopBagPos, transform);

        void Finish()
        {
            _equipment.TryToShow();

            // The position and rotation are read when Finish runs, before the sequence plays, so
            // the bag returns to where it was at the start.
            seq.Append(transform.DOMove(transform.position, 0.4f));
            seq.Join(transform.DORotateQuaternion(transform.rotation, 0.4f));
        }
        Finish();

        // Completion callback: it restores hand following, adds the poop, points the outline
        // renderer at the full model, and unblocks the player and tooltips.
        void Close()
        {
            UpdatePosAndRot = true;

            seq.Kill();
            PoopAdded();
            MyRenderer = _fullModel.GetComponent<MeshRenderer>();
            _signalBus.Fire(new LockToolTipsEvent() { Locked = false });
            _signalBus.Fire(new BlockPlayerEvent(false, this));
        }
        seq.OnComplete(Close);

        // Runs before the count rises; PoopAdded refreshes the count again at the end of the
        // sequence.
        UpdateAdditionalInfo();
    }

    void UpdateAdditionalInfo()
    {
        // Bags that hold a single pile show no count tooltip.
        if (_maxPoopsInBag <= 1)
            return;

        _amount.Value = _poopsInBag.ToString();

        _signalBus.Fire(new SetTooltipEvent(TooltipType.AdditionalInfo, TranslationKeys.PoopBagSpace, _amount, _maxAmount));
    }

    /// <summary>
    /// Full when the count reaches or passes the maximum; with the default of 2, the bag is full
    /// after two piles.
    /// </summary>
    public bool IsFull()
    {
        return _maxPoopsInBag <= _poopsInBag;
    }
}

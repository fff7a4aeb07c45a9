/*
 * Runs a shovel that carries at most one horse poop at a time. Use looks at what the player is
 * focused on and either scoops up a HorsePoop or tips the load into a HorsePoopBag. Each action
 * blocks the player and tooltips, then runs a DOTween sequence that moves the shovel out and back
 * to the hold pose, and unblocks them only in the sequence's final callback. _poopAmount is the
 * shared state: the dirt object's visibility follows it, and it is saved and restored through
 * Int_1. ShowInteractInfoWithOtherObject sets the tooltips and forbidden flags, and it also
 * captures the poop that TakePoop will act on.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class HorsePoopShovel : PoopCleaner, ISaveLoad
{
    /// <summary>
    /// Visual of the load on the blade. It is active whenever _poopAmount is nonzero, and
    /// AbleToDrop reads its active state.
    /// </summary>
    [SerializeField] private GameObject _dirtObject = null;

    /// <summary>
    /// Set only to 0 or 1 in this class, plus whatever value the save data restores.
    /// </summary>
    private int _poopAmount = 0;
    private SaveLoadInfo _saveLoadInfo = new SaveLoadInfo();

    protected override void InitializeAtAwake()
    {
        // Matches the dirt visual to the current load before base initialization runs.
        _dirtObject.SetActive(!IsShovelEmpty);
        base.InitializeAtAwake();
    }

    protected override void TakePoop()
    {
        // _focusedPoop is assigned in the tooltip pass, and only while the shovel is empty.
        if (_focusedPoop == null)
        {
            return;
        }

        // These four steps stop the shovel following the hold pose and block the player and
        // tooltips; FinalizePickup undoes each of them.
        UpdatePosAndRot = false;
        HideInfo();
        _signalBus.Fire(new BlockPlayerEvent(true, this));
        _signalBus.Fire(new LockToolTipsEvent() {Locked = true});
        var seq = DOTween.Sequence();
        var shovelTransform = _player.transform;
        void BeginPickup(Transform poopTransform, Transform shovel)
        {
            ResetLayerToDefault();
            void TakePoop()
            {
                // The ground cleaning casts from the poop's position, so it runs before the poop
                // object is destroyed.
                TakenPoopFromHorseLitterBox(_focusedPoop);
                _dirtObject.SetActive(true);
                _poopAmount = 1;
                Destroy(_focusedPoop.gameObject);
                PlayInteractionSound(InteractableTypes.HorsePoop, _focusedPoop);
            }

            void FinalizePickup()
            {
                SetHeldLayer();

                UpdatePosAndRot = true;
                seq.Kill(false);
                PoopAdded();
                _signalBus.Fire(new LockToolTipsEvent() {Locked = false});
                _signalBus.Fire(new BlockPlayerEvent(false, this));
            }

            // Timeline: the move to 0.1 below the poop takes 1.5 s, with a 0.5 s tilt to -30
            // running alongside it. Then comes a 0.5 s tilt to -60, a 0.1 s pause and the poop
            // pickup at 2.1 s. Rotation and position then return together in 0.6 s, so
            // FinalizePickup fires at about 2.7 s.
            seq.Append(shovel.DOMove(poopTransform.position - Vector3.up * 0.1f, 1.5f)).SetEase(Ease.OutBack);
            seq.Join(shovel.DORotateQuaternion(_player.transform.rotation * Quaternion.Euler(-30, 0, 0), .5f));
            seq.Append(shovel.DORotateQuaternion(_player.transform.rotation * Quaternion.Euler(-60, 0, 0), .5f))
                .SetEase(Ease.OutBack);
            seq.AppendInterval(0.1f);
            seq.AppendCallback(() => TakePoop());
            seq.Append(shovel.DORotateQuaternion(_player.GetFinalRotation(this), 0.6f));
            seq.Join(shovel.DOMove(_player.GetHoldPosition(), 0.6f));
            seq.AppendCallback(() => FinalizePickup());
        }

        // Animates this shovel's own transform toward the poop's main object rather than its root.
        BeginPickup(((HorsePoop) _focusedPoop).MainPoopObject.transform, transform);
    }

    /// <summary>
    /// Cleans the ground under a poop. It casts straight down from 1 unit above the poop for up to
    /// 2 units, against only the ignore-all and dirt layers and skipping triggers. It then passes
    /// the texture coordinate of the first hit that has an InteractableGround to CleanOnPoint, with
    /// 10 and 0.2.
    /// </summary>
    private void TakenPoopFromHorseLitterBox(Poop focusedPoop)
    {
        // The buffer holds ten hits; any further hits are dropped.
        var hits = new RaycastHit[10];
        var mask = 1 << LayerMask.NameToLayer(Constants.IgnoreAllLayer);
        mask |= 1 << LayerMask.NameToLayer(Constants.DirtLayer);
        var hitNums = Physics.RaycastNonAlloc(new Ray(focusedPoop.transform.position + Vector3.up, -Vector3.up), hits,
            2, mask, QueryTriggerInteraction.Ignore);

        if (hitNums == 0)
        {
            return;
        }

        // Unused buffer slots hold default RaycastHit values with a null collider, so this filter
        // removes them too. hits[0] is the first match in buffer order, which is not sorted by
        // distance.
        hits = hits.ToList()
            .Where(h => h.collider != null && h.collider.gameObject != null &&
                        h.collider.gameObject.GetComponent<InteractableGround>() != null).ToArray();
        if (hits.Length == 0)
        {
            return;
        }

        var interactableGround = hits[0].collider.gameObject.GetComponent<InteractableGround>();
        if (interactableGround == null)
        {
            return;
        }

        interactableGround.CleanOnPoint(hits[0].textureCoord, 10, 0.2f);
    }

    /// <summary>
    /// A loaded shovel cannot be dropped, and the player is told why.
    /// </summary>
    public override bool AbleToDrop()
    {
        if (_dirtObject.activeInHierarchy)
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.CantThrowShovelAway));
        }

        return !_dirtObject.activeInHierarchy;
    }

    private bool IsShovelEmpty => _poopAmount == 0;

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (_throwOut != null)
        {
            // Shows the confirmation warning on the throw-out interaction while the bag count is
            // below its maximum, and clears it otherwise.
            _throwOut.CustomWarning = _poopsInBag < _maxPoopsInBag ? TranslationKeys.USure : "";
        }

        ShowDropTooltip();
        var interaction = InteractionOfType(interactable.InteractableType);
        if (interaction == null)
        {
            base.ShowInteractInfoWithOtherObject(interactable);
            return;
        }

        // For horse poop the action is allowed only with an empty shovel.
        if (interactable.InteractableType == InteractableTypes.HorsePoop)
        {
            _signalBus.Fire(new PassTooltipTargetEvent()
                {Target = _player.FocusedInteractable().MyRenderer});

            if (IsShovelEmpty)
            {
                interaction.ActionForbidden = false;
                interaction.LeftTooltip = TranslationKeys.TakePoop;
                _focusedPoop = interactable as HorsePoop;
            }
            else
            {
                interaction.ActionForbidden = true;
                interaction.LeftTooltip = "";
            }
        }

        if (interactable.InteractableType == InteractableTypes.HorsePoopBag)
        {
            var poopBag = interactable as HorsePoopBag;
            if (poopBag == null)
            {
                base.ShowInteractInfoWithOtherObject(interactable);
                return;
            }

            // A full bag outranks an empty shovel. For example, an empty shovel over a full bag
            // shows NotEnoughSpace in red. Only a loaded shovel over a bag with room gets the
            // ThrowOut tooltip.
            if (!poopBag.CanThrowPoopOut())
            {
                interaction.ActionForbidden = true;
                interaction.LeftTooltip = "";
                interaction.Warning = TranslationKeys.NotEnoughSpace;
                interaction.WarningColor = Color.red;
            }
            else if (IsShovelEmpty)
            {
                interaction.ActionForbidden = true;
                interaction.LeftTooltip = "";
                interaction.Warning = "";
            }
            else
            {
                interaction.ActionForbidden = false;
                interaction.LeftTooltip = TranslationKeys.ThrowOut;
                interaction.Warning = "";
            }
        }

        // The base class receives the interaction after these changes.
        base.ShowInteractInfoWithOtherObject(interactable);
    }

    /// <summary>
    /// Dispatches on the focused object's runtime type; anything other than a poop or a bag does
    /// nothing.
    /// </summary>
    public override void Use()
    {
        var focusedInteractable = _player.FocusedInteractable();
        if (focusedInteractable as HorsePoop != null)
        {
            TakePoop();
            return;
        }

        var bag = focusedInteractable as HorsePoopBag;
        if (bag != null)
        {
            ThrowOut(bag);
        }
    }

    /// <summary>
    /// Does nothing when the shovel is empty or the bag reports no room.
    /// </summary>
    private void ThrowOut(HorsePoopBag poopBag)
    {
        if (IsShovelEmpty)
        {
            return;
        }

        if (!poopBag.CanThrowPoopOut())
        {
            return;
        }


        UpdatePosAndRot = false;
        HideInfo();
        _signalBus.Fire(new BlockPlayerEvent(true, this));
        _signalBus.Fire(new LockToolTipsEvent() {Locked = true});
        var seq = DOTween.Sequence();
        var shovelTransform = _player.transform;

        void PoopFlyToBag(Transform bagTransform, Transform shovel)
        {
            void SpawnPoop()
            {
                // The load passes to the bag after the 0.5 s jump and before the 0.6 s return.
                _dirtObject.SetActive(false);
                _poopAmount = 0;
                poopBag.AddPoop();
                PlayInteractionSound(InteractableTypes.HorsePoopBag, poopBag);
            }

            void FinalizePoopDrop()
            {
                poopBag.CloseBag();
                UpdatePosAndRot = true;
                seq.Kill(false);
                _signalBus.Fire(new LockToolTipsEvent() {Locked = false});
                _signalBus.Fire(new BlockPlayerEvent(false, this));
                SetHeldLayer();
                PlaceCollider.enabled = true;
            }

            seq.Append(shovel.DORotateQuaternion(_player.transform.rotation * Quaternion.Euler(-20, 0, 0), .5f));
            seq.Join(shovel.DOJump(bagTransform.position, 0.4f, 1, 0.5f));
            seq.AppendCallback(() => SpawnPoop());
            seq.Append(shovel.DORotateQuaternion(_player.GetFinalRotation(this), 0.6f));
            seq.Join(shovel.DOJump(_player.GetHoldPosition(), 0.3f, 1, 0.6f).SetEase(Ease.InQuart));
            // OnComplete runs the cleanup only after the whole sequence has finished.
            seq.OnComplete(() => FinalizePoopDrop());
        }

        // The collider is disabled and the bag opened before the animation starts;
        // FinalizePoopDrop closes the bag and re-enables the collider.
        ResetLayerToDefault();
        PlaceCollider.enabled = false;
        poopBag.OpenBag();
        PoopFlyToBag(poopBag.ReferenceShovelPosition, transform);
    }

    public override void ShowUsageTooltip()
    {
        ShowUsageTooltip(TranslationKeys.HorsePoopShovelUsage);
    }

    public SaveLoadInfo PassSaveInfo()
    {
        //int_1 = Poop amount
        _saveLoadInfo.Int_1 = _poopAmount;
        return _saveLoadInfo;
    }

    /// <summary>
    /// Restores the load and its visual together, so the two stay in step.
    /// </summary>
    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _poopAmount = saveLoadInfo.Int_1;
        _dirtObject.SetActive(!IsShovelEmpty);
    }
}

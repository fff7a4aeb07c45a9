/*
 * A held item that switches between its normal hold pose and a close-up pose each time it is used.
 * Use swaps the hold position and rotation, updates the zoom tooltip and fires
 * RefreshHoldPositionEvent so the holder re-applies the pose. Dropping the item, or interacting
 * with another object, first leaves the close-up pose.
 */
using DG.Tweening;
using UnityEngine;

public class CloseUpInteractable : Interactable
{
    [SerializeField] private Vector3 _closeUpLocalPos = Vector3.zero;
    [SerializeField] private Vector3 _closeUpRotation = Vector3.zero;

    [SerializeField] private GameObject _indicatorOutlite;

    private Vector3 _basicLocalPosition = Vector3.zero;
    private Vector3 _basicLocalRotation = Vector3.zero;

    private bool _closeUp = false;


    private void Update()
    {
    }

    protected override void Initialize()
    {
        // Stores the normal hold pose so Use can switch back to it.
        _basicLocalPosition = StaticLocalPosition;
        _basicLocalRotation = RotationOffset;
        base.Initialize();
    }

    #region Events


    public override void OnPickUp()
    {
        // Detaches the item from its parent before the base pickup runs.
        base.transform.parent = null;
        base.OnPickUp();

        TooltipsHandler.ShowAdditionalInfo();
        TooltipsHandler.ShowInfo(TooltipType.MiddleAdditional, TranslationKeys.ZoomIn);
    }

    public override bool AbleToDrop()
    {
        // Leaves close-up before the drop check, so the item goes down in its normal pose and the
        // next pickup starts zoomed out.
        if (_closeUp)
            Use();

        return base.AbleToDrop();
    }

    public override void OnDrop()
    {
        TooltipsHandler.ShowInfo(TooltipType.MiddleAdditional, "");
        base.OnDrop();
    }

    public override void Use()
    {

        _closeUp = !_closeUp;

        StaticLocalPosition = _closeUp ? _closeUpLocalPos : _basicLocalPosition;
        RotationOffset = _closeUp ? _closeUpRotation : _basicLocalRotation;
        TooltipsHandler.ShowInfo(TooltipType.MiddleAdditional, _closeUp ? TranslationKeys.ZoomOut : TranslationKeys.ZoomIn);
        // Smooth movement is used only while in close-up.
        MoveSmooth = _closeUp;
        _signalBus.Fire(new RefreshHoldPositionEvent());
        TooltipsHandler.ShowAdditionalInfo();
        base.Use();

    }

    public override void ShowInfo()
    {
        base.ShowInfo();
        _indicatorOutlite.SetActive(false);
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (_closeUp)
            return;
        base.ShowInteractInfoWithOtherObject(interactable);
        _indicatorOutlite.SetActive(false);
    }

    public override void TryToInteractWith(Interactable otherInteractable)
    {
        // In close-up, an attempt to interact only zooms back out and shows the interaction hint;
        // the interaction itself needs another attempt.
        if (_closeUp)
        {
            Use();
            ShowInteractInfoWithOtherObject(otherInteractable);
            return;
        }
        base.TryToInteractWith(otherInteractable);
    }

    #endregion
}

/*
 * Handles the cage floor dirt as a ground interactable. The area dirt counter reports a percent
 * through ReturnPercent to RefreshDirtPercent. That method fires the cleanliness signal, updates
 * the progress bar state and switches the object's layer. DirtAtRandomPoint paints dirt near the
 * center and updates the material alpha. ShowInfo builds tooltips from whether the held tool
 * matches this dirt type.
 */
using Animancer;
using Managers;
using System;
using System.Collections;
using UnityEngine;
using Zenject;

public class DirtInCage : InteractableGround, ISaveLoad
{

    #region Variables

    [SerializeField] private float _minDirtPercentToShow = 0.15f;
    [SerializeField] private float _dirtPercentToMaxAlpha = 0.25f;
    public CageDirtiness CageDirtiness { get; set; }

    #endregion

    #region Serialized functions

    protected override void InitializeAtAwake()
    {
        // Set before the base initialization runs; the starting value is 1 or 0 depending on
        // CountReversedColor.
        _dirtPercentToLoad = _myAreaDirtCounter.CountReversedColor ? 1 : 0;
        base.InitializeAtAwake();
        InitializeSelf();
    }

    public void AssignCageDirtiness(CageDirtiness cageDirtiness)
    {
        CageDirtiness = cageDirtiness;
    }
    protected override void Subscribe()
    {
        _myAreaDirtCounter.ReturnPercent += RefreshDirtPercent;
        _signalBus.Subscribe<PassActionEvent>(OnPickupBroom);
        _signalBus.Subscribe<ObjectHiddenInEQ>(TryToChangeLayer);
    }

    protected override void Unsubscribe()
    {
        _myAreaDirtCounter.ReturnPercent -= RefreshDirtPercent;
        _signalBus.Unsubscribe<PassActionEvent>(OnPickupBroom);
        _signalBus.Unsubscribe<ObjectHiddenInEQ>(TryToChangeLayer);
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Started by name, so renaming LateStart stops it from being found.
        StartCoroutine("LateStart");
    }


    /// <summary>
    /// Have to wait a frame to Initialize MyDirtyPercentCounter
    /// </summary>
    IEnumerator LateStart()
    {
        // Waits until the end of the frame before reading the fill percent.
        yield return new WaitForEndOfFrame();
        RefreshDirtPercent(_myAreaDirtCounter.GetFillPercentNonAsync());
    }

    public void DirtAtRandomPoint()
    {
        // No dirt is added while the player is in usable mode.
        if (_player.UsableMode)
        {
            return;
        }

        // Stop filling in dirt when cage is dirty
        if (CurrDirtPercent > 90) return;

        // The offset keeps the point between 0.2 and 0.8 on each axis around the center.
        Vector2 offset = new Vector2(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.3f, 0.3f));

        DirtOnPoint(Vector2.one * 0.5f + offset, 3f, 0.2f);
        AskForPercent();

        if (_progressBarState < _minDirtPercentToShow)
        {
            _mainMaterial.SetFloat("_Alpha", 0f);
            return;
        }

        // Example with the defaults: a progress state of 0.5 gives (0.5 - 0.15) / 0.75 ≈ 0.47
        // alpha, clamped to 0..1.
        _mainMaterial.SetFloat("_Alpha", Mathf.Clamp((_progressBarState - _minDirtPercentToShow) / (1 - _dirtPercentToMaxAlpha), 0, 1));
    }
    #endregion

    #region Exited / Entered interactions

    public override void Exited()
    {
        // -1 is passed to the progress bar on exit.
        TooltipsHandler.SetProgressBar(-1, false, true);
        AskForPercent();
        base.OnExitUsableMode();
    }

    #endregion

    #region Private functions
    private void RefreshDirtPercent(float percent)
    {
        _currDirtPercent = percent;
        // The counter's percent is inverted: 40 becomes 60 cleanliness and a progress state of 60
        // / 90 ≈ 0.67.
        percent = 100 - percent;
        _signalBus.TryFire(new PassCageCleanlinessEvent() { Cleanliness = percent });
        _progressBarState = percent / 90f;
        TryToChangeLayer();
    }

    /// <summary>
    /// Change Layer if holding broom
    /// </summary>
    private void TryToChangeLayer()
    {
        // The layer is left unchanged while in usable mode.
        if (InUsableMode)
        {
            return;
        }

        // With the default threshold, more than 15 percent dirt, or a matching tool in hand, puts
        // the object on the Dirt layer; otherwise it goes to Ignore All.
        if (CurrDirtPercent > _minDirtPercentToShow * 100 || HoldCorrectBroom())
        {
            if (gameObject.layer == LayerMask.NameToLayer("Dirt")) return;
            gameObject.layer = LayerMask.NameToLayer("Dirt");
            return;
        }

        if (gameObject.layer == LayerMask.NameToLayer("Ignore All")) return;
        gameObject.layer = LayerMask.NameToLayer("Ignore All");
    }

    public override void ShowInfo()
    {
        // Matches any broom, while HoldCorrectBroom also requires the broom to suit this dirt
        // type.
        Broom broomToHold = _player.HeldInteractable() as Broom;
        TooltipsHandler.ShowDefaultName();
        AskForPercent();
        TooltipsHandler.SetProgressBar(_progressBarState, _player.UsableMode, true);

        if (HoldCorrectBroom())
        {
            TooltipsHandler.UseMyTarget();
            TooltipsHandler.ShowCursor(_cleaningCursor);
            TooltipsHandler.ShowInfo(TooltipType.Left, TranslationKeys.Hold);
            TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.Clean, Color.green);
            OnEnterCrossInteraction();
        }
        else
        {
            TooltipsHandler.UseMyTarget();
            if (broomToHold) OnEnterCrossInteraction();
            TooltipsHandler.ShowCursor(broomToHold ? _cleaningCursor : CursorType.Default);
            switch (InteractableType)
            {
                case InteractableTypes.Dirt:
                    TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.yellow, new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.CleaningTools_Broom)));
                    break;
                case InteractableTypes.Urine:
                    TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.yellow, new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.CleaningTools_Mop)));
                    break;
                case InteractableTypes.Water:
                    TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.yellow, new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.CleaningTools_Broom)));
                    break;
                case InteractableTypes.HorseLitterBox:
                    TooltipsHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.yellow, new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.CleaningTools_Broom)));
                    break;
                default:
                    TooltipsHandler.ShowInfo();
                    break;
            }
        }
    }

    private void OnPickupBroom(PassActionEvent action)
    {
        // Only picking up, equipping or dropping an item triggers a recount.
        if (action.Action != PlayerAction.PickUp && action.Action != PlayerAction.EquipItem && action.Action != PlayerAction.Drop) return;
        AskForPercent();
    }

    private bool HoldCorrectBroom()
    {
        if (_player.HeldInteractable() == null) return false;
        // A horse litter box needs a HorseLitter in hand instead of a broom.
        if (InteractableType == InteractableTypes.HorseLitterBox)
        {
            return _player.HeldInteractable() as HorseLitter;
        }
        Broom broom = _player.HeldInteractable() as Broom;
        if (broom == null) return false;

        return IsCorrectBroom(broom);
    }

    /// <summary>
    /// A broom matches if either of its two dirt types equals this interactable's type.
    /// </summary>
    private bool IsCorrectBroom(Broom broom)
    {
        if (broom == null) return false;
        if (broom.ToDirtType == InteractableType) return true;
        if (broom.SecondDirtType == InteractableType) return true;
        return false;
    }
    #endregion
}

/*
 * A limited-use item given to an animal through a spoon animation. Use takes the focused animal,
 * checks for space and busy state, stops its interaction and free will, then CheckIsFree
 * reschedules itself with zero-delay Invoke until the animal is Free. OnStartAnimation shows the
 * spoon, locks the player and fires the animation event. OnEndAnimation spends one use, restores
 * the player and the animal's free will, and calls IApplicable.AfterApplication. _animal carries
 * the target across these steps and is cleared at the end; uses left are saved in Int_1.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Zenject;
using static Toolbox;

public class MultiApplicableBySpoon : Interactable, IAnimatable, ISaveLoad, ILimitedUsageItem
{
    [SerializeField] private int _maxUses = 10;

    public AnimationType AnimationType { get; set; }

    /// <summary>
    /// Replaced by _maxUses in InitializeAtAwake and by the saved value in LoadInfo.
    /// </summary>
    private int _usesLeft = 10;
    [SerializeField] private IUsableByAnimal _animalActionObj;
    [SerializeField] private GameObject _spoon;
    private AnimalInfo _animal;

    private SpaceChecker _spaceChecker = new SpaceChecker();
    private IApplicable _applicable;

    protected override void InitializeAtAwake()
    {
        _usesLeft = _maxUses;

        base.InitializeAtAwake();
    }

    protected override void Initialize()
    {
        // Taken from this same GameObject; OnEndAnimation hands the animal to it.
        _applicable = GetComponent<IApplicable>();

        base.Initialize();
    }

    public float GetMaxUsages()
    {
        return _maxUses;
    }

    public float GetCurrentUsagesLeft()
    {
        return _usesLeft;
    }

    public void OnEndAnimation()
    {
        // One use per finished animation, e.g. 10 becomes 9 and the tooltip then reads 9/10.
        _usesLeft--;

        _spoon.SetActive(false);
        _player.UnlockInteractions();
        _signalBus.Fire(new ToggleFocusEvent { Enable = true });
        _signalBus.Fire(new ToggleFreeWillEvent()
        {
            AnimalInfo = _animal,
            Toggle = true
        });

        _applicable.AfterApplication(_animal);
        // Clearing the animal ends the sequence; CheckIsFree and OnStartAnimation return early on
        // null.
        _animal = null;
    }

    public void OnStartAnimation()
    {
        // Returns if the animal was cleared before this scheduled call ran.
        if (_animal == null) return;

        _spoon.SetActive(true);

        _itemInfo.LocationChecker.CanBeAssignedAsChild = false;
        _player.LockInteractions();

        TooltipsHandler.HideInfo();

        _signalBus.Fire(new ToggleFocusEvent { Enable = false });
        _signalBus.Fire(new PassActionEvent() { Action = PlayerAction.SnackGiven });
        _signalBus.Fire(new StartAnimationEvent()
        {
            ObjectToGive = _spoon,
            Animal = _animal,
            Caller = this
        });

        // The optional serialized action is queued on the animal only when set.
        if (_animalActionObj != null)
        {
            _signalBus.Fire(new AddAnimalActionEvent()
            {
                Action = _animalActionObj,
                AnimalInfo = _animal
            });
        }
    }

    public override void Use()
    {
        if (!_player.FocusedObject()) return;

        // The animal is stored before the checks below, so a refusal leaves it assigned.
        _animal = _player.FocusedInteractable().gameObject.GetComponent<AnimalInfo>();
        if (_animal == null) return;

        // No room in front of the animal, or the animal being on a station, gives a notification;
        // a VeryBusy animal is refused without one.
        if (!_spaceChecker.EnoughSpaceInFrontOfAnimal(_animal.gameObject.transform) || _animal.Interaction.IsOnSomeStation)
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.NoSpaceToGiveSnack));
            return;
        }

        if (_animal.Interaction.AnimalState == AnimalState.VeryBusy) return;

        // Stops the animal's current interaction and free will, after which CheckIsFree waits for
        // it to reach the Free state.
        _signalBus.Fire(new StopAnimalInteractionEvent()
        {
            AnimalInfo = _animal
        });
        _signalBus.Fire(new ToggleFreeWillEvent()
        {
            AnimalInfo = _animal,
            Toggle = false
        });

        Invoke(nameof(CheckIsFree), 0);
    }

    public override void OnPickUp()
    {
        base.OnPickUp();

        TooltipsHandler.SetAdditionalInfoText($"{_usesLeft}/{_maxUses}");
    }

    public override void ShowInfo()
    {
        TooltipsHandler.SetWarningOnOver($"{_usesLeft}/{_maxUses}", Color.green);

        base.ShowInfo();
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        if (TryGetInteractionType(interactable.InteractableType, out Interaction interaction))
        {
            if (_usesLeft > 0)
            {
                interaction.ActionForbidden = false;

                interaction.SetInfo(TranslationKeys.Click, "", new Color());
                interaction.CursorType = CursorType.Press;
            }
            else
            {
                interaction.ActionForbidden = true;

                interaction.SetInfo("", TranslationKeys.Empty, Color.red);
            }
            
        }

        base.ShowInteractInfoWithOtherObject(interactable);
    }

    private void CheckIsFree()
    {
        if (_animal == null) return;
        if (_animal.gameObject == null) return;

        // A Free animal that is still moving gets its start deferred by one more zero-delay Invoke
        // instead of starting at once.
        if (_animal.Interaction.AnimalState == AnimalState.Free)
        {
            if (_animal.gameObject.GetComponent<NavMeshAgent>().velocity.magnitude > 0)
            {
                Invoke(nameof(OnStartAnimation), 0);
            }
            else
            {
                OnStartAnimation();
            }
        }
        else
        {
            // Not free yet, so it polls again.
            Invoke(nameof(CheckIsFree), 0);
        }
    }

    public SaveLoadInfo PassSaveInfo()
    {
        // Only the uses left are stored.
        SaveLoadInfo saveLoadInfo = new SaveLoadInfo()
        {
            Int_1 = _usesLeft
        };
        return saveLoadInfo;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        _usesLeft = saveLoadInfo.Int_1;
    }
}

/*
 * Fits a bridle item onto a horse. When used while an animal is focused, it blocks the player and
 * focus and waits up to _maxWaitTime for the horse to be free. It then parents itself to the
 * horse's mouth bone, tweens into place and registers as the animal's equipment. _animal and
 * _isOnHorse track the attachment: picking the item up reverses it, and ShowInfo reads both to
 * decide whether the bridle can be clicked or picked up. Save data carries the horse's key, and
 * loading snaps the bridle straight onto that horse with no animation, while subclasses decide
 * what using a fitted bridle does through HandleBridleUsed.
 */
using System.Collections;
using DG.Tweening;
using Zenject;
using UnityEngine;

public class BaseBridle : Interactable, ISaveLoad
{
    [SerializeField]
    protected Vector3 _localEulerAngle = new Vector3(193f, 0, 0);

    [SerializeField]
    protected Vector3 _localOffset = new Vector3(0, -0.00203f, 0.0084f);
    [SerializeField]
    protected Vector3 _puttingOnAnimationOffset;
    [SerializeField]
    protected BridleType _type;

    [SerializeField]
    private Collider _baseCollider;
    [SerializeField]
    private Collider _onHorseCollider;

    [SerializeField]
    protected float _maxWaitTime = 2f;

    /// <summary>
    /// Horse currently wearing the bridle, or null while loose; set by fitting and by loading,
    /// cleared on pick-up.
    /// </summary>
    protected AnimalInfo _animal;

    protected bool _isOnHorse = false;

    protected Renderer _meshRenderer;
    protected MeshFilter _meshFilter;

    [Inject]
    protected readonly DiContainer _container;
    [Inject]
    protected readonly PlayerInfo _playerInfo;
    [Inject]
    private readonly MyAnimalsDataBase _animalsDataBase;

    protected override void InitializeAtAwake()
    {
        base.InitializeAtAwake();
        // These child components are the ones SetCorrectMesh swaps to match the horse.
        _meshRenderer = GetComponentInChildren<Renderer>();
        _meshFilter = GetComponentInChildren<MeshFilter>();

        _onHorseCollider.enabled = false;
        _baseCollider.enabled = true;
    }

    public override void OnPickUp()
    {
        // Only a fitted bridle is detached here: location tracking and physics come back, it
        // leaves the horse's equipment and the colliders swap back, all before the base pick-up
        // runs.
        if (_animal != null)
        {
            _itemInfo.LocationChecker.enabled = true;
            transform.SetParent(null);
            AlwaysKinematic = false;
            _rb.isKinematic = false;
            transform.SetParent(null);
            MyRenderer.enabled = true;
            _animal.AnimalEquipment.TryRemoveEquipmentPart(this);
            _animal = null;
            Clickable = false;

            _isOnHorse = false;
            // No longer a child of the horse, so the item may be assigned to buildings again and
            // its location is recomputed.
            GetItemInfo().AbleToAssignToBuilding = true;
            GetItemInfo().LocationChecker.CanBeAssignedAsChild = true;
            GetItemInfo().LocationChecker.Refresh();

            _onHorseCollider.enabled = false;
            _baseCollider.enabled = true;
        }

        base.OnPickUp();
    }

    /// <summary>
    /// Instant fitting with no tween, no busy check and no drop from the player's hands; LoadInfo
    /// uses it to restore a saved bridle.
    /// </summary>
    public void ForcePutOnHorse(AnimalInfo animal)
    {
        _animal = animal;
        GetItemInfo().AbleToAssignToBuilding = false;
        GetItemInfo().LocationChecker.CanBeAssignedAsChild = false;
        transform.SetParent(animal.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Mouth));
        transform.localRotation = Quaternion.Euler(_localEulerAngle);
        transform.localPosition = _localOffset;

        animal.AnimalEquipment.TryAddEquipmentPart(this);

        // Location tracking stays off while the bridle rides on the horse.
        _itemInfo.LocationChecker.enabled = false;

        SetCorrectMesh(animal);

        FinishedPuttingOnBridle(animal);

        Clickable = true;
    }

    public override void Use()
    {
        // A focused animal means fitting; anything else is handed to the subclass through
        // HandleBridleUsed.
        var interaction = _player.FocusedInteractable() as AnimalInteraction;
        if (interaction != null)
        {
            HandleAnimalInteraction(interaction);
            return;
        }

        HandleBridleUsed();
    }

    protected virtual void HandleBridleUsed() { }

    private void HandleAnimalInteraction(AnimalInteraction animalInteraction)
    {
        if (animalInteraction == null)
        {
            base.Use();
            return;
        }

        var animal = animalInteraction.AnimalInfo;
        // Fitting runs as a coroutine so it can wait several frames for the horse's current action
        // to end.
        StartCoroutine(CheckIfHorseIsBusy(animal));
    }

    private void PutBridleOnHorse(AnimalInfo animal)
    {
        GetItemInfo().AbleToAssignToBuilding = false;
        GetItemInfo().LocationChecker.CanBeAssignedAsChild = false;
        // The bridle leaves the player's hands before it is reparented to the bone.
        _player.TryToDropObject(null);

        transform.SetParent(animal.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.Mouth));
        transform.localRotation = Quaternion.Euler(_localEulerAngle);

        SetCorrectMesh(animal);

        // Two one-second legs, first to _puttingOnAnimationOffset and then to _localOffset, so
        // fitting takes two seconds.
        var sequence = DOTween.Sequence();

        sequence.Append(transform.DOLocalMove(_puttingOnAnimationOffset, 1f));

        sequence.Append(transform.DOLocalMove(_localOffset, 1f));

        // Equipment registration, the sound and unblocking the player wait for the tween to end;
        // the player was blocked in CheckIfHorseIsBusy.
        sequence.OnComplete(() =>
        {
            _itemInfo.LocationChecker.enabled = false;
            animal.AnimalEquipment.TryAddEquipmentPart(this);
            FinishedPuttingOnBridle(animal);
            PlayInteractionSound(InteractableTypes.Animal);
            _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(false, this));
        });

        sequence.Play();

        Clickable = true;

        // Also called straight away, so colliders, kinematic state and _isOnHorse switch while the
        // tween is still playing; the completion callback calls it again.
        FinishedPuttingOnBridle(animal);
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        var animalInteraction = interactable as AnimalInteraction;
        if (animalInteraction == null)
        {
            base.ShowInteractInfoWithOtherObject(interactable);
            return;
        }

        if (TryGetInteractionType(InteractableTypes.Animal, out var interaction))
        {
            // Fitting is refused when the horse already carries an equipment part of type
            // HorseBridle.
            if (animalInteraction.AnimalInfo.AnimalEquipment.HasEquipmentPart(InteractableTypes.HorseBridle))
            {
                interaction.ActionForbidden = true;
                interaction.Warning = TranslationKeys.HasHarnessAlready;
            }
            else
            {
                interaction.ActionForbidden = false;
                interaction.LeftTooltip = TranslationKeys.PutOnHarness;
            }
        }

        base.ShowInteractInfoWithOtherObject(interactable);
    }

    private void SetCorrectMesh(AnimalInfo animal)
    {
        // Any missing link (animal, appearance or database entry) keeps the current mesh.
        // Renderer.materials returns a copy of the array, so only slot 0 is replaced and the array
        // is assigned back.
        if (animal == null) return;
        var horse = animal.HorseAppearance;
        if (horse == null) return;
        var pair = horse.BridleAndReinsDatabase.GetBridleAndReinsByBodyType(horse.GetCurrentIDs().BodyType, _type);
        if (pair == null) return;
        _meshFilter.sharedMesh = pair.BridleMesh;
        var materials = _meshRenderer.materials;
        materials[0] = pair.BridleMaterial;
        _meshRenderer.materials = materials;
    }

    private void FinishedPuttingOnBridle(AnimalInfo animal)
    {
        _onHorseCollider.enabled = true;
        _baseCollider.enabled = false;

        _animal = animal;
        // Kinematic so physics cannot pull the bridle off the bone; AlwaysKinematic keeps it that
        // way until OnPickUp clears it.
        AlwaysKinematic = true;
        _rb.isKinematic = true;
        // Turns the horse's AI back on, which CheckIfHorseIsBusy may have switched off while
        // interrupting an action.
        animal.AnimalAI.EnableAI(true);

        _isOnHorse = true;

        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent(){Enable = true});
    }

    private IEnumerator CheckIfHorseIsBusy(AnimalInfo animal)
    {
        // The player and focus stay blocked for the whole wait; the tween completion in
        // PutBridleOnHorse unblocks the player, and on timeout the end of this method does.
        _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(true, this));
        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent(){Enable = false});
        
        // Each pass adds one frame's deltaTime, so with _maxWaitTime 2 at 60 fps the loop runs
        // about 120 passes; a pass that interrupts an action spends an extra frame that the timer
        // does not count.
        float timer = 0f;
        while ((timer <= _maxWaitTime))
        {
            // A horse with no current action is fitted at once and the coroutine ends;
            // PutBridleOnHorse then owns unblocking the player.
            if (animal.AnimalAI.IsCurrentActionNull())
            {
                PutBridleOnHorse(animal);
                yield break;
            }

            // Interruptible actions are stopped and the AI switched off; a NotInterruptible action
            // is waited out until the timer runs out.
            if (!animal.AnimalAI.CurrentAction.NotInterruptible)
            {
                animal.AnimalAI.StopCurrentAction();
                animal.AnimalAI.EnableAI(false);
                yield return null;
            }

            // The player keeps turning toward the horse's left eye bone during the wait.
            _playerInfo.PlayerMovement.RotateTowards(animal.Bones.GetCharacteristicBoneTransform(CharacteristicBoneName.EyeL).transform.position, 5f);

            timer += Time.deltaTime;
            yield return null;
        }
        
        // Timeout path: the horse did not become free, so the AI, the player and focus are
        // restored without fitting.
        animal.AnimalAI.EnableAI(true);
        
        _signalBus.Fire<BlockPlayerEvent>(new BlockPlayerEvent(false, this));
        
        _signalBus.Fire<ToggleFocusEvent>(new ToggleFocusEvent(){Enable = true});
    }

    public override void ShowInfo()
    {
        // Pickable is reset to true on every call and is cleared only while the horse heads to a
        // vehicle.
        Pickable = true;
        if (_animal == null)
        {
            Clickable = false;
            base.ShowInfo();
            return;
        }

        // Exact type comparison, so subclasses of these actions do not match; while the horse
        // walks to a vehicle the bridle can be neither clicked nor picked up.
        if (_animal.AnimalAI.IsCurrentActionNotNull() && _animal.AnimalAI.CurrentAction.GetType() == typeof(HorseGoToVehicle))
        {
            Clickable = false;
            Pickable = false;
            base.ShowInfo();
            return;
        }

        if (_animal.AnimalAI.IsCurrentActionNotNull() && _animal.AnimalAI.CurrentAction.GetType() == typeof(AnimalGoToVehicle))
        {
            Clickable = false;
            Pickable = false;
            base.ShowInfo();
            return;
        }

        Clickable = _isOnHorse;

        base.ShowInfo();
    }

    public SaveLoadInfo PassSaveInfo()
    {
        var ret = new SaveLoadInfo();

        // A loose bridle saves a default SaveLoadInfo with no animal key.
        if (_animal == null)
        {
            return ret;
        }

        ret.String_1 = _animal.Key;
        ret.Disabled = 0;

        return ret;
    }

    public void LoadInfo(SaveLoadInfo saveLoadInfo)
    {
        var key = saveLoadInfo.String_1;
        // An empty key leaves the bridle as it was loaded, with no horse.
        if (key == string.Empty)
        {
            return;
        }

        var animal = _animalsDataBase.GetAnimalByKey(key);
        // _animal is assigned before the null check, so an unknown key leaves it null.
        _animal = animal;

        if (animal == null)
        {
            return;
        }

        saveLoadInfo.Disabled = 0;
        // The object is activated before ForcePutOnHorse parents it to the bone and swaps its
        // colliders.
        gameObject.SetActive(true);
        ForcePutOnHorse(animal);
    }
}

/*
 * Takes an animal through a staged play routine with the nearest toy item, tracked by the animal's
 * ActionIndex: 0 walks up, 1 turns to the toy, 2 takes it in the mouth and 3 plays until bored.
 * CanDoAction finds and caches the toy, OnStartAction claims it by setting its CurrentlyUsed, and
 * DoActions is then called each frame. BreakAction and FinishWithAction return the toy to the spot
 * recorded when it was chosen.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;
using DG.Tweening;

public class PlayWithToy : MonoBehaviour, IUsableByAnimal
{
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Always;
    public bool UnableToUse { get; set; }
    public AnimalAI Animal { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    [Inject] private readonly PlayerHandle _player;
    [Inject] private readonly ItemsOnSceneDataBase _itemsOnScene;

    [SerializeField] private float _joyAmount = 0.5f;

    private GameObject _toyToPlay;
    private Vector3 _toyDefaultPos;
    private IUsableByAnimal _actionOfToy;
    /// <summary>
    /// Seconds of play left in stage 3. It is set to a whole number from 20 to 39, because the int
    /// overload of Random.Range excludes its maximum.
    /// </summary>
    private float _boringTimeCounter;
    private float mouthBodyDistance;
    private Vector3 directionToAnimal;
    private float _joyDelay;

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // In stages 2 and 3 the toy may be in the mouth, so it is put back and play is stopped.
        // Either way, the break completes only once the base layer is in the Moving state.
        if (animalAi.ActionIndex == 2 || animalAi.ActionIndex == 3)
        {
            ReleaseToy();
            animalBehaviour.PlayToy(false);
            if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Moving")) 
                return true;
        }
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Moving")) 
            return true;
        return false;
    }
    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (_player.HeldInteractable() != null && _player.HeldInteractable().gameObject == _toyToPlay)
            return true;
        switch (Animal.ActionIndex)
        {
            case 0:
                if (_actionOfToy.UnableToUse) return true;
                LookAtTarget = LookingAtTarget.Always;
                TargetToLookAt = _toyToPlay.transform;
                // On arrival within 0.8, the flat body-to-mouth gap is cut to 80%, e.g. 0.5
                // becomes 0.4. That value is the standoff for stages 2 and 3.
                if (animalBehaviour.GoToPoint(0.8f, false, _toyToPlay.transform.position))
                {
                    Animal.ActionIndex++;
                    Vector3 mouthPos = animalAi.AnimalInfo.Mouth.position;
                    mouthPos.y = animalAi.transform.position.y;
                    mouthBodyDistance = Vector3.Distance(mouthPos, animalAi.transform.position);
                    mouthBodyDistance -= mouthBodyDistance * 0.2f;
                }
                break;
            case 1:
                if (_actionOfToy.UnableToUse)
                {
                    return true;
                }
                if (animalBehaviour.RotateToTarget(_toyToPlay.transform))
                {
                    Vector3 toyPos = _toyDefaultPos;
                    toyPos.y = animalBehaviour.transform.position.y;
                    // The direction is taken at the animal's height so the standoff offset stays
                    // horizontal.
                    directionToAnimal = (animalBehaviour.transform.position - toyPos).normalized;
                    animalAi.ActionIndex++;
                }
                break;
            case 2:
                // Pins the animal so its mouth sits over the toy's recorded spot.
                animalBehaviour.ForceMoveToPoint(_toyDefaultPos + (directionToAnimal * mouthBodyDistance), 3f);
                _actionOfToy.CurrentlyUsed = true;
                LookAtTarget = LookingAtTarget.Off;
                _toyToPlay.GetComponent<Interactable>().Pickable = false;

                // IsInvoking keeps later frames from queuing more pickups, and the parent check
                // skips the pickup once the toy is already in the mouth.
                if (!IsInvoking(nameof(GetToyToMouth)) && _toyToPlay.transform.parent != Animal.AnimalInfo.Mouth)
                    Invoke(nameof(GetToyToMouth), 2f);

                if (animalBehaviour.PlayToy(true))
                {
                    _boringTimeCounter = UnityEngine.Random.Range(20, 40);
                    Animal.ActionIndex++;
                }
                break;
            case 3:
                if (_boringTimeCounter > 0) _boringTimeCounter -= Time.deltaTime;
                _joyDelay -= Time.deltaTime;
                if (_joyDelay <= 0f)
                {
                    // _joyDelay acts as a one-second timer, so _joyAmount is applied about once
                    // per second of play.
                    Animal.AnimalInfo.InternalState.ModifyStatus(_joyAmount, 0f, AnimalNeedType.Fun, false);
                    _joyDelay = 1f;
                }
                animalBehaviour.ForceMoveToPoint(_toyDefaultPos + (directionToAnimal * mouthBodyDistance), 3f);
                // The action reports done only after PlayToy(false) returns true, so ReleaseToy
                // may run on several frames.
                if (_boringTimeCounter <= 0 || _actionOfToy.UnableToUse)
                {
                    ReleaseToy();
                    if (animalBehaviour.PlayToy(false))
                    {
                        return true;
                    }
                }
                break;
        }
        return false;
    }
    private void GetToyToMouth()
    {
        _toyToPlay.transform.parent = Animal.AnimalInfo.Mouth;
        _toyToPlay.transform.DOLocalMove(Vector3.zero, .5f);
        _toyToPlay.transform.DOLocalRotate(Vector3.zero, .5f);
    }
    private void ReleaseToy()
    {
        _toyToPlay.transform.parent = null;
        _toyToPlay.transform.DOMove(_toyDefaultPos, .5f);
        _toyToPlay.transform.DORotate(Vector3.zero, .5f);
    }
    public void FinishWithAction()
    {
        // Cancelling stops a pending pickup from reattaching the toy after the action ends.
        CancelInvoke(nameof(GetToyToMouth));
        if (_toyToPlay.transform.parent != null)
        {
            ReleaseToy();
        }
        _actionOfToy.CurrentlyUsed = false;
        _toyToPlay.GetComponent<Interactable>().Pickable = true;
        _boringTimeCounter = 0;
    }
    public bool CanDoAction(AnimalAI animalAi)
    {
        // The search starts at this component's position. Because a match is cached here,
        // CanDoAction must run before OnStartAction and DoActions, which use _toyToPlay and
        // _actionOfToy.
        var toy = _itemsOnScene.GetClosestObjOfType(transform.position, ItemType.Toy, animalAi.Behaviour.GetAgent(), animalAi.AnimalInfo.LocationChecker);
        if (toy == null || animalAi.IsSick())
        {
            return false;
        }
        var toyScript = toy.GetComponent<IUsableByAnimal>();
        if (toyScript == null || toyScript.CurrentlyUsed || toyScript.UnableToUse)
        {
            return false;
        }
        SetToy(toy);
        return true;
    }
    /// <summary>
    /// Marks the chosen toy as used, so other animals skip it before this one arrives.
    /// </summary>
    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        _actionOfToy.CurrentlyUsed = true;
        _boringTimeCounter = 0;
    }
    private void SetToy(GameObject toy)
    {
        _toyToPlay = toy;
        _actionOfToy = toy.GetComponent<IUsableByAnimal>();
        // This position is the toy's home spot for ReleaseToy and for the standoff point.
        _toyDefaultPos = toy.transform.position;
        _boringTimeCounter = 0;
    }
}

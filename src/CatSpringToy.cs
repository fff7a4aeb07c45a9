/*
 * A cat toy that runs an animal action frame by frame: the animal walks up to it, turns to face
 * the spring, then plays with it for a random time while gaining fun. The player can also flick
 * the spring directly through Use. DoActions moves animalAi.ActionIndex through three stages and
 * returns true once the action should end. OnStartAction and FinishWithAction set up and clear the
 * shared state around it. Picking the toy up sets UnableToUse, which ends any stage in progress.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

public class CatSpringToy : Interactable, IUsableByAnimal
{
    #region Injections

    [Inject] private AudioClipDataBase _clipsDataBase;

    #endregion


    #region Variables

    [SerializeField] private Transform _spring;
    [SerializeField] private Transform _toy;
    /// <summary>
    /// Fun added to the animal once per second of play.
    /// </summary>
    [SerializeField] private float _joyAmount = .5f;

    private float _boringTimeCounter;
    /// <summary>
    /// Horizontal mouth-to-body distance measured when the animal arrives; the play stage uses it
    /// to hold the mouth at the toy.
    /// </summary>
    private float mouthBodyDistance;
    private Vector3 directionToAnimal;
    /// <summary>
    /// Counts down to the next fun bonus; whenever it reaches 0 the bonus is given and it is set
    /// back to 1.
    /// </summary>
    private float _joyDelay;
    private AudioSource _audioSource;
    private AudioClip _clip;
    #endregion

    #region Interface properties

    public ImpatienceThreshold ImpatienceThreshold { get; set; }

    public bool UnableToUse { get; set; }

    public AnimalAI Animal { get; set; }

    public bool NotInterruptible { get; set; }

    public bool CurrentlyUsed { get; set; }

    public Transform TargetToLookAt { get; set; }

    public bool IsImportant { get; set; }

    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;

    #endregion


    #region Initialize

    protected override void Initialize()
    {
        _audioSource = GetComponent<AudioSource>();
        // Fetched once here and replayed by every Spring call.
        _clip = _clipsDataBase.GetClip(SoundID.SpringToy);
        base.Initialize();
    }

    #endregion

    #region Do Actions

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Stops the play animation, and returning true lets the interruption complete at once.
        animalBehaviour.Animation.Animator.SetBool("Play with spring toy", false);
        return true;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Any missing reference ends the action at once by returning true; a missing toy ends it
        // silently, and the other checks also log an exception.
        if (_toy == null)
        {
            return true;
        }

        if (animalAi == null)
        {
            Debug.LogException(new System.Exception("Missing animal in cat toy"));
            return true;
        }

        if (animalAi.AnimalInfo.Mouth == null)
        {
            Debug.LogException(new System.Exception("Missing cat mouth point"));
            return true;
        }

        if (_spring == null)
        {
            Debug.LogException(new System.Exception("Missing spring in cat toy"));
            return true;
        }

        switch (animalAi.ActionIndex)
        {
            //Go closer to toy
            case 0:
                if (UnableToUse)
                {
                    return true;
                }

                // The walk finishes within 0.6 of the toy; the mouth offset is measured only then,
                // from the animal's position at arrival.
                if (animalBehaviour.GoToPoint(.6f, false, transform.position, true))
                {
                    animalAi.ActionIndex++;

                    Vector3 mouthPosition = animalAi.AnimalInfo.Mouth.position;
                    mouthPosition.y = animalAi.transform.position.y;
                    mouthBodyDistance = Vector3.Distance(mouthPosition, animalAi.transform.position);
                    // Shortens the measured distance by 10%, so 0.5 becomes 0.45.
                    mouthBodyDistance -= mouthBodyDistance * .1f;
                    TargetToLookAt = _toy.transform;
                    LookAtTarget = LookingAtTarget.Always;
                }
                break;
            //Rotate to look at toy
            case 1:
                if (UnableToUse)
                {
                    return true;
                }

                if (animalBehaviour.RotateToTarget(_spring, 0, 0))
                {
                    Vector3 toyPosition = transform.position;
                    toyPosition.y = animalBehaviour.transform.position.y;
                    // Horizontal direction from the toy to the animal, fixed for the play stage so
                    // the animal is held on the side it arrived from.
                    directionToAnimal = (animalBehaviour.transform.position - toyPosition).normalized;
                    animalAi.ActionIndex++;

                    animalBehaviour.Animation.Animator.SetBool("Play with spring toy", true);
                    // The int overload of Random.Range excludes its maximum, so play lasts 20 to
                    // 39 seconds.
                    _boringTimeCounter = Random.Range(20, 40);
                    CurrentlyUsed = true;
                    // The player cannot pick the toy up during play; FinishWithAction makes it
                    // pickable again.
                    Pickable = false;
                }
                break;
            //Play until bored
            case 2:
                if (_boringTimeCounter > 0)
                {
                    _boringTimeCounter -= Time.deltaTime;
                }

                _joyDelay -= Time.deltaTime;
                if(_joyDelay <= 0)
                {
                    animalAi.AnimalInfo.InternalState.ModifyStatus(_joyAmount, 0, AnimalNeedType.Fun);
                    _joyDelay = 1;
                }

                // Each frame pushes the animal to the point mouthBodyDistance from the toy along
                // directionToAnimal, keeping its mouth at the toy.
                animalBehaviour.ForceMoveToPoint(transform.position + directionToAnimal * mouthBodyDistance, 3f);

                if (_boringTimeCounter <= 0 || UnableToUse)
                {
                    animalBehaviour.Animation.Animator.SetBool("Play with spring toy", false);
                    return true;
                }

                if (animalBehaviour.SpringToyHit)
                {
                    // Clearing the flag first makes each hit cause exactly one Spring.
                    animalBehaviour.SpringToyHit = false;
                    Spring();
                }
                break;
        }

        // False keeps the action running on the next frame.
        return false;
    }

    public void FinishWithAction()
    {
        _boringTimeCounter = 0;
        Pickable = true;
        CurrentlyUsed = false;
        Animal = null;
    }

    public bool CanDoAction(AnimalAI animalAi)
    {
        return true;
    }

    public void OnStartAction(AnimalAI animalAi)
    {
        Animal = animalAi;
        // Looking at the toy is off while walking; stage 0 switches it to Always on arrival.
        LookAtTarget = LookingAtTarget.Off;
        // Clears a hit left from earlier so the spring does not jump when the action starts.
        Animal.Behaviour.SpringToyHit = false;
    }

    #endregion

    #region Logic

    private void Spring()
    {
        // Punches the spring's rotation by (forward + (1,1,1)) × 10 degrees over 1 second with 5
        // vibrations and elasticity 1, and varies the pitch between 0.8 and 1.2 on each play.
        _spring.DOPunchRotation((_spring.transform.forward + Vector3.one) * 10, 1f, 5, 1f);
        _audioSource.pitch = Random.Range(0.8f,1.2f);
        _audioSource.PlayOneShot(_clip);
    }

    #endregion

    #region Events Methods

    public override void OnPickUp()
    {
        base.OnPickUp();
        // While held, UnableToUse makes DoActions end whatever stage is running.
        UnableToUse = true;
    }

    public override void OnDrop()
    {
        base.OnDrop();
        UnableToUse = false;
    }

    public override void Use()
    {
        base.Use();
        Spring();
    }

    #endregion
}

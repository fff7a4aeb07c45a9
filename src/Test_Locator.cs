/*
 * Animal behaviours that share one interface, IUsableByAnimal. Each class answers CanDoAction,
 * sets up its per-use state in OnStartAction, is then called repeatedly through DoActions or
 * BreakAction, and clears itself in FinishWithAction. Several classes use the AnimalAI's
 * ActionIndex as a step counter: one step can run per call, and a true return marks where the
 * sequence ends or its target is gone. Two fighting or playing behaviours also put a partner
 * action on another animal and watch that animal's action list to see whether the partner is still
 * engaged.
 */
using UnityEngine;
using UnityEngine.AI;
using Zenject;

#nullable disable
/// <summary>
/// Plays a "Puke" clip for an animal whose hygiene is 40 or less. The action ends when layer 0
/// leaves the Puke state, or once 15 seconds of DoActions calls have passed.
/// </summary>
public class CatPuke : MonoBehaviour, IUsableByAnimal
{
  /// <summary>
  /// Upper bound in seconds. Time counts only during DoActions calls, not in real time.
  /// </summary>
  private float _maxTime = 15f;
  private float _timer;

  public ImpatienceThreshold ImpatienceThreshold { get; set; }

  public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

  public bool UnableToUse { get; set; }

  public AnimalAI Animal { get; set; }

  public bool NotInterruptible { get; set; }

  public bool CurrentlyUsed { get; set; }

  public LookingAtTarget LookAtTarget { get; set; }

  public Transform TargetToLookAt { get; set; }

  public bool IsImportant { get; set; }

  public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    // A break is allowed only after the animator has left Puke. While the clip plays, false keeps
    // the action running.
    return !animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Puke");
  }

  public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    // The check comes before the increment, so the call after the limit is passed resets the timer
    // and finishes even if Puke is still playing. At 60 fps that is roughly the 901st call.
    if (this._timer >= this._maxTime)
    {
      this._timer = 0.0f;
      return true;
    }
    this._timer += Time.deltaTime;
    return !animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Puke");
  }

  public void FinishWithAction() => this._timer = 0.0f;

  /// <summary>
  /// A hygiene of exactly 40 qualifies; 40.5 does not.
  /// </summary>
  public bool CanDoAction(AnimalAI animalAi) => (double) animalAi.AnimalInfo.InternalState.Hygiene <= 40.0;

  public void OnStartAction(AnimalAI animalAi)
  {
    this.Animal = animalAi;
    this._timer = 0.0f;
    // Restarts the clip on layer 0 from normalized time 0, even if it was already playing.
    this.Animal.Behaviour.Animation.Animator.Play("Puke", 0, 0f);
  }
}

/// <summary>
/// Sends the animal to the nearest reachable cat tree and turns it to face the tree. The animal is
/// then held 0.4 units from the tree while it scratches for a random time, and the end clip plays.
/// The tree cannot be picked up while the action holds it.
/// </summary>
public class CatTreeAction : MonoBehaviour, IUsableByAnimal
{
  [Inject]
  protected readonly ItemsOnSceneDataBase _itemsOnScene;
  [SerializeField]
  private Vector2 _scrachingTime = new Vector2(3f, 6f);
  private float _randomMaxTime = 2f;
  /// <summary>
  /// Unit vector from the tree to the animal, captured once the animal faces the tree. Every later
  /// step pins the animal at tree + 0.4 × this vector, on the side it came from.
  /// </summary>
  private Vector3 _directionToAnimal;
  /// <summary>
  /// While set, this tree's Interactable is marked not pickable. FinishWithAction restores the flag
  /// and clears this field.
  /// </summary>
  private Transform _catTreeObj;
  private float _timer;

  public ImpatienceThreshold ImpatienceThreshold { get; set; }

  public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

  public bool UnableToUse { get; set; }

  public AnimalAI Animal { get; set; }

  public bool NotInterruptible { get; set; }

  public bool CurrentlyUsed { get; set; }

  public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;

  public Transform TargetToLookAt { get; set; }

  public bool IsImportant { get; set; }

  public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    // If the tree has been destroyed or released, Unity's null comparison lets the break through
    // at once.
    if (this._catTreeObj == null)
      return true;
    // During approach (0) and rotation (1) a break ends the action at once. From step 2 onward it
    // instead drives the sequence to Scratch End and returns false until the animator reports
    // Moving.
    switch (animalAi.ActionIndex)
    {
      case 0:
        return true;
      case 1:
        return true;
      case 2:
        // Breaking in step 2 still starts the scratch clip. Step 3 then skips the timer and moves
        // straight on to the end clip.
        animalBehaviour.ForceMoveToPoint(this._catTreeObj.position + this._directionToAnimal * 0.4f, 3f);
        animalAi.Behaviour.Animation.Animator.Play("Scratch Start", 0, 0f);
        ++animalAi.ActionIndex;
        break;
      case 3:
        animalBehaviour.ForceMoveToPoint(this._catTreeObj.position + this._directionToAnimal * 0.4f, 3f);
        ++animalAi.ActionIndex;
        break;
      case 4:
        animalBehaviour.ForceMoveToPoint(this._catTreeObj.position + this._directionToAnimal * 0.4f, 3f);
        // The break only completes once layer 0 reaches Moving. Until then Scratch End is left to
        // play.
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Moving"))
          return true;
        // Scratch End is restarted only when it is not already current, so it is not reset to
        // frame 0 on every call.
        if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Scratch End"))
        {
          animalAi.Behaviour.Animation.Animator.Play("Scratch End", 0, 0f);
          break;
        }
        break;
    }
    return false;
  }

  public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    if (this._catTreeObj == null)
      return true;
    switch (animalAi.ActionIndex)
    {
      case 0:
        // Advances only on the call where GoToTarget returns true.
        if (animalBehaviour.GoToTarget(0.6f, false, this._catTreeObj, true, true, -1f))
        {
          ++animalAi.ActionIndex;
          break;
        }
        break;
      case 1:
        if (animalBehaviour.RotateToTarget(this._catTreeObj, 0f, 0f))
        {
          // Taken after the rotation, so the pin point lies between the tree and where the animal
          // actually stands.
          this._directionToAnimal = (animalBehaviour.transform.position - this._catTreeObj.position).normalized;
          ++animalAi.ActionIndex;
          break;
        }
        break;
      case 2:
        animalBehaviour.ForceMoveToPoint(this._catTreeObj.position + this._directionToAnimal * 0.4f, 3f);
        animalAi.Behaviour.Animation.Animator.Play("Scratch Start", 0, 0f);
        ++animalAi.ActionIndex;
        break;
      case 3:
        animalBehaviour.ForceMoveToPoint(this._catTreeObj.position + this._directionToAnimal * 0.4f, 3f);
        // Counts up to the value drawn in OnStartAction. For example, with the default 3–6 range a
        // draw of 4.2 means about 4.2 seconds of scratching.
        this._timer += Time.deltaTime;
        if (this._timer >= this._randomMaxTime)
        {
          ++animalAi.ActionIndex;
          break;
        }
        break;
      case 4:
        animalBehaviour.ForceMoveToPoint(this._catTreeObj.position + this._directionToAnimal * 0.4f, 3f);
        // Ends the action the same way a break does, once the animator has moved on to Moving.
        if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Moving"))
          return true;
        if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Scratch End"))
        {
          animalAi.Behaviour.Animation.Animator.Play("Scratch End", 0, 0f);
          break;
        }
        break;
    }
    return false;
  }

  public void FinishWithAction()
  {
    // The timer is reset even when no tree is held, so the next start begins from zero.
    this._timer = 0.0f;
    if (this._catTreeObj == null)
      return;
    this._catTreeObj.gameObject.GetComponent<Interactable>().Pickable = true;
    this._catTreeObj = null;
  }

  public bool CanDoAction(AnimalAI animalAi)
  {
    // Searches from this component's position, not the animal's, using the animal's navigation
    // agent and location checker to judge reachability.
    Transform objTransform = this._itemsOnScene.GetClosestObjTransform(this.transform.position, ItemType.Accessorie, ItemID.Accesories_CatTree, animalAi.Behaviour.GetAgent(), animalAi.AnimalInfo.LocationChecker, false);
    if (objTransform == null)
      return false;
    // CanDoAction already locks the tree before OnStartAction runs. The lock is released only in
    // FinishWithAction.
    this.SetCatTreeTransform(objTransform);
    return true;
  }

  public void OnStartAction(AnimalAI animalAi)
  {
    this.Animal = animalAi;
    // Float Random.Range, so with the defaults any value from 3 to 6.
    this._randomMaxTime = Random.Range(this._scrachingTime.x, this._scrachingTime.y);
    this._timer = 0.0f;
  }

  public void SetCatTreeTransform(Transform catTree)
  {
    this._catTreeObj = catTree;
    this._catTreeObj.gameObject.GetComponent<Interactable>().Pickable = false;
  }
}

/// <summary>
/// A passive action placed on the partner dog. It keeps running for as long as the other dog's
/// front action is still the registered PlayWithOtherDogAction.
/// </summary>
public class DogPlayingWithMeAction : MonoBehaviour, IUsableByAnimal
{
  private AnimalAI _animalPlayingWithMe;
  private PlayWithOtherDogAction _playWithOtherDogAction;

  public ImpatienceThreshold ImpatienceThreshold { get; set; }

  public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

  public bool UnableToUse { get; set; }

  public AnimalAI Animal { get; set; }

  public bool NotInterruptible { get; set; }

  public bool CurrentlyUsed { get; set; }

  public LookingAtTarget LookAtTarget { get; set; }

  public Transform TargetToLookAt { get; set; }

  public bool IsImportant { get; set; }

  public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    // StopPlay is only triggered while PlayWithDog is playing. The break itself always succeeds.
    if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("PlayWithDog"))
      animalBehaviour.Animation.Animator.SetTrigger("StopPlay");
    return true;
  }

  public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    // Done when there is no partner, the partner has no actions, or its first action is no longer
    // the play action. The comparison goes through UnityEngine.Object.
    return this._animalPlayingWithMe == null || this._animalPlayingWithMe.GetActions().Count == 0 || (this._animalPlayingWithMe.GetActions()[0] as Object) != this._playWithOtherDogAction;
  }

  public void FinishWithAction()
  {
  }

  public bool CanDoAction(AnimalAI animalAi) => true;

  public void OnStartAction(AnimalAI animalAi)
  {
  }

  /// <summary>
  /// Must be called before DoActions; otherwise _animalPlayingWithMe is null and the action ends on
  /// its first call.
  /// </summary>
  public void SetAction(AnimalAI animalAi, PlayWithOtherDogAction playWithOtherDogAction)
  {
    this._animalPlayingWithMe = animalAi;
    this._playWithOtherDogAction = playWithOtherDogAction;
  }
}

/// <summary>
/// Initiator side of a fight between two animals of the same type in the same location. It picks
/// the nearest eligible opponent, queues a partner action on it, and walks both animals through
/// approach, growl and jump. Both then lose Fun and general status and gain a perk.
/// </summary>
public class FightWithOtherAnimal : MonoBehaviour, IUsableByAnimal
{
  [Inject]
  private SignalBus _signalBus;
  [Inject]
  private AnimalSetting _animalSettings;
  [Inject]
  private AnimalsFiles _animalFiles;
  [Inject]
  private MyAnimalsDataBase _animalsDatabase;
  [Inject]
  private PlayerHandle _playerHandle;
  [SerializeField]
  private GameObject _dogFightingWithAnimalActionObject;
  /// <summary>
  /// Resolved from the object above on the first OnStartAction and reused after that.
  /// </summary>
  private IUsableByAnimal _dogFightingWithAnimalAction;
  private AnimalAI _foundAnimal;
  /// <summary>
  /// Smoke effect for the jump. It is spawned once per fight; OnStartAction destroys any earlier
  /// instance.
  /// </summary>
  private ParticleSystem _spawnedSmoke;
  /// <summary>
  /// Seconds spent in step 1, which gives up after 5.
  /// </summary>
  private float _timing;

  public ImpatienceThreshold ImpatienceThreshold { get; set; }

  public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

  public bool UnableToUse { get; set; }

  public AnimalAI Animal { get; set; }

  public bool NotInterruptible { get; set; }

  public bool CurrentlyUsed { get; set; }

  public LookingAtTarget LookAtTarget { get; set; }

  public Transform TargetToLookAt { get; set; }

  public bool IsImportant { get; set; }

  public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    Debug.Log("BrakeFight");
    // Stops the fight clips on both animals if either is in Growling or JumpOnAnimal, then drops
    // the opponent. Breaking is always allowed.
    if (this.Animal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Growling") || this.Animal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpOnAnimal"))
      this.Animal.Behaviour.Animation.Animator.SetTrigger("StopFight");
    if (this._foundAnimal == null)
      return true;
    if (this._foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Growling") || this._foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpOnAnimal"))
      this._foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopFight");
    this._foundAnimal = null;
    return true;
  }

  [System.Obsolete]
  public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    // Ends when the opponent is gone or no longer holds the partner action anywhere in its list.
    if (this._foundAnimal == null || this._foundAnimal.GetActions().Count == 0 || !this._foundAnimal.GetActions().Contains(this._dogFightingWithAnimalAction))
      return true;
    // The partner action is queued but not yet at the front: the initiator walks toward the
    // opponent and waits.
    if (this._foundAnimal.GetActions()[0] != this._dogFightingWithAnimalAction)
    {
      animalBehaviour.GoToTarget(1f, false, this._foundAnimal.transform, true, true, -1f);
      return false;
    }
    switch (this.Animal.ActionIndex)
    {
      case 0:
        animalBehaviour.MakeMouthSoundRandomly(5f, 14f);
        this._foundAnimal.Behaviour.MakeMouthSoundRandomly(5f, 14f);
        // The && chain short-circuits. The opponent only walks to a point one unit in front of the
        // initiator's mouth once the initiator has finished rotating, and only turns back after
        // arriving.
        if (animalBehaviour.RotateToTarget(this._foundAnimal.transform, 0f, 0f) && this._foundAnimal.Behaviour.GoToPoint(0.5f, false, this.Animal.AnimalInfo.Mouth.position + this.Animal.transform.forward, true, 0f) && this._foundAnimal.Behaviour.RotateToTarget(this.transform, 0f, 0f))
        {
          ++this.Animal.ActionIndex;
          break;
        }
        break;
      case 1:
        // If the opponent cannot reach the point 1.5 units ahead within 5 seconds in total, the
        // fight is abandoned.
        this._timing += Time.deltaTime;
        if (this._timing >= 5.0)
          return true;
        if (this._foundAnimal.Behaviour.ForceMoveToPointWithCkeck(this.Animal.transform.position + this.Animal.transform.forward * 1.5f, 5f))
        {
          animalBehaviour.Animation.Animator.Play("Growling", 0, 0f);
          this._foundAnimal.Behaviour.Animation.Animator.Play("Growling", 0, 0f);
          ++this.Animal.ActionIndex;
          break;
        }
        break;
      case 2:
        animalBehaviour.RotateToTarget(this._foundAnimal.transform, 0f, 0f);
        this._foundAnimal.Behaviour.RotateToTarget(this.transform, 0f, 0f);
        // Waits until neither animal is still in Growling before jumping.
        if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Growling") && !this._foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Growling"))
        {
          // The fight stays marked not interruptible until FinishWithAction or the next
          // OnStartAction clears the flag.
          this.NotInterruptible = true;
          animalBehaviour.Animation.Animator.Play("JumpOnAnimal", 0, 0f);
          // The opponent's jump clip starts 0.2 seconds later, in ForceJumpOnAnimal.
          this.Invoke("ForceJumpOnAnimal", 0.2f);
          ++this.Animal.ActionIndex;
          // Midpoint of the two animals. For example, (0,0,0) and (2,0,4) give (1,0,2).
          Vector3 vector3 = (this.transform.position + this._foundAnimal.transform.position) / 2f;
          if (this._spawnedSmoke == null)
          {
            this._spawnedSmoke = Object.Instantiate<ParticleSystem>(this._animalSettings.FightSmoke, vector3, new Quaternion());
            break;
          }
          break;
        }
        break;
      case 3:
        animalBehaviour.RotateToTarget(this._foundAnimal.transform, 0f, 0f);
        this._foundAnimal.Behaviour.RotateToTarget(this.transform, 0f, 0f);
        // Once both jump clips are over, the smoke is stopped and the results are applied to both
        // animals.
        if (!animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpOnAnimal") && !this._foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpOnAnimal"))
        {
          if (this._spawnedSmoke != null)
            this._spawnedSmoke.Stop(true, ParticleSystemStopBehavior.StopEmitting);
          this._foundAnimal.AnimalInfo.InternalState.SetState(0.0f, AnimalNeedType.Fun);
          this.Animal.AnimalInfo.InternalState.SetState(0.0f, AnimalNeedType.Fun);
          // General status drops by a flat setting. For example, 70 points with
          // TakeGeneralStatusAfterFight at 15 are set to 55.
          this._foundAnimal.AnimalInfo.InternalState.SetState(this._foundAnimal.AnimalInfo.InternalState.GeneralStatusPoints - this._animalSettings.TakeGeneralStatusAfterFight, AnimalNeedType.GeneralStatus);
          this.Animal.AnimalInfo.InternalState.SetState(this.Animal.AnimalInfo.InternalState.GeneralStatusPoints - this._animalSettings.TakeGeneralStatusAfterFight, AnimalNeedType.GeneralStatus);
          this._foundAnimal.AnimalInfo.Parameters.AddPerk(this._animalFiles.AfterFightPerk, 20f);
          this.Animal.AnimalInfo.Parameters.AddPerk(this._animalFiles.AfterFightPerk, 20f);
          return true;
        }
        break;
    }
    return false;
  }

  /// <summary>
  /// Called by name through Invoke. Both OnStartAction and FinishWithAction cancel it, so a late
  /// call cannot fire into another fight.
  /// </summary>
  private void ForceJumpOnAnimal()
  {
    if (this._foundAnimal == null)
      return;
    this._foundAnimal.Behaviour.Animation.Animator.Play("JumpOnAnimal", 0, 0f);
  }

  [System.Obsolete]
  public void FinishWithAction()
  {
    if (this._spawnedSmoke != null)
      this._spawnedSmoke.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    // Clears the flag set when the jump started.
    this.NotInterruptible = false;
    if (this.Animal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Growling") || this.Animal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpOnAnimal"))
      this.Animal.Behaviour.Animation.Animator.SetTrigger("StopFight");
    // The opponent may already be cleared by BreakAction, hence the null check before touching its
    // animator.
    if (this._foundAnimal != null && (this._foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Growling") || this._foundAnimal.Behaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("JumpOnAnimal")))
      this._foundAnimal.Behaviour.Animation.Animator.SetTrigger("StopFight");
    this.CancelInvoke("ForceJumpOnAnimal");
    this._foundAnimal = null;
  }

  public bool CanDoAction(AnimalAI animalAi)
  {
    // Only animals whose GeneralStatusLevel is below MinTrusting start fights.
    if ((double) animalAi.AnimalInfo.InternalState.GeneralStatusLevel >= (double) this._animalSettings.MinTrusting)
      return false;
    AnimalInfo animalToFightWith = this.FindAnimalToFightWith(animalAi);
    if (animalToFightWith == null)
      return false;
    // The opponent is stored as a side effect. OnStartAction does nothing unless one was found
    // here.
    this.SetFoundAnimal(animalToFightWith.AnimalAI);
    return true;
  }

  public void OnStartAction(AnimalAI animalAi)
  {
    if (this._foundAnimal == null)
      return;
    this.CancelInvoke("ForceJumpOnAnimal");
    this._timing = 0.0f;
    this.NotInterruptible = false;
    this.Animal = animalAi;
    if (this._dogFightingWithAnimalAction == null)
      this._dogFightingWithAnimalAction = this._dogFightingWithAnimalActionObject.GetComponent<IUsableByAnimal>();
    // The opponent-side action is given this initiator, and the opponent's current interaction is
    // stopped. The partner action is then added to it through signals; DoActions relies on that
    // action appearing in the opponent's list.
    this._dogFightingWithAnimalActionObject.GetComponent<OtherAnimalFightingWithMe>().SetAction(animalAi, this);
    this._signalBus.Fire<StopAnimalInteractionEvent>(new StopAnimalInteractionEvent()
    {
      AnimalInfo = this._foundAnimal.AnimalInfo
    });
    this._signalBus.Fire<AddAnimalActionEvent>(new AddAnimalActionEvent()
    {
      AnimalInfo = this._foundAnimal.AnimalInfo,
      Action = this._dogFightingWithAnimalAction
    });
    // A smoke left from an earlier fight is destroyed. After that Unity's null check in step 2
    // reports null, and a fresh smoke is spawned at the new midpoint.
    if (this._spawnedSmoke == null)
      return;
    Object.Destroy(this._spawnedSmoke.gameObject);
  }

  public void SetFoundAnimal(AnimalAI animalAi)
  {
    this._foundAnimal = animalAi;
    // The animal looks at the opponent's center point while this action is active.
    this.TargetToLookAt = this._foundAnimal.AnimalInfo.CenterPoint;
  }

  private AnimalInfo FindAnimalToFightWith(AnimalAI animalAi)
  {
    AnimalInfo animalInfo = null;
    // Starts at infinity, so the first eligible animal is always accepted.
    float max = float.PositiveInfinity;
    foreach (AdoptedAnimalInfo animal in this._animalsDatabase.GetAnimals())
    {
      // The animal the player is currently holding is skipped.
      if (!(this._playerHandle.HeldInteractable() != null) || !(this._playerHandle.HeldInteractable().gameObject == animal.AnimalInfo.gameObject))
      {
        AnimalInfo animalInfo1 = animal.AnimalInfo;
        // Candidates must have AI enabled, be another animal of the same type, and share both the
        // location and the location object.
        bool flag1 = animalInfo1.AnimalAI.AiEnabled;
        flag1 = flag1 && !(animalInfo1 == animalAi.AnimalInfo);
        flag1 = flag1 && animalInfo1.Type == animalAi.AnimalInfo.Type;
        flag1 = flag1 && animalInfo1.LocationChecker.CurrentLocation == animalAi.AnimalInfo.LocationChecker.CurrentLocation;
        flag1 = flag1 && animalInfo1.LocationChecker.ObjectOfLocation == animalAi.AnimalInfo.LocationChecker.ObjectOfLocation;
        if (flag1)
        {
          bool flag2 = false;
          foreach (IUsableByAnimal action in animalInfo1.AnimalAI.GetActions())
          {
            // Animals already in either fight role are excluded. The match is on the exact type,
            // so subclasses are not caught.
            if (action.GetType() == typeof (FightWithOtherAnimal) || action.GetType() == typeof (OtherAnimalFightingWithMe))
              flag2 = true;
          }
          if (!flag2)
          {
            // Squared distance keeps the same ordering without a square root. On ties the earlier
            // animal in the database wins.
            float num = (animalInfo1.gameObject.transform.position - animalAi.AnimalInfo.gameObject.transform.position).sqrMagnitude;
            if ((double) num < (double) max)
            {
              max = num;
              animalInfo = animalInfo1;
            }
          }
        }
      }
    }
    return animalInfo;
  }
}

/// <summary>
/// Walks the horse to a random point and grazes for a random time. Hunger status is changed on
/// every frame of grazing.
/// </summary>
public class HorseEatGrass : MonoBehaviour, IUsableByAnimal
{
  /// <summary>
  /// Seconds; a value between these two bounds is drawn on each start.
  /// </summary>
  [SerializeField]
  private float _maxEatingTime;
  [SerializeField]
  private float _minEatingTime;
  private float _timer;
  /// <summary>
  /// Applied once per DoActions call in step 2, so the total depends on the frame rate. For
  /// example, 5 seconds at 60 fps is 300 calls.
  /// </summary>
  private float _amountOfBite = 2f;
  /// <summary>
  /// Nullable so that step 0 can detect that no point was chosen yet.
  /// </summary>
  private Vector3? _randomPoint;

  public bool UnableToUse { get; set; }

  public AnimalAI Animal { get; set; }

  public bool NotInterruptible { get; set; }

  public bool CurrentlyUsed { get; set; }

  public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;

  public Transform TargetToLookAt { get; set; }

  public bool IsImportant { get; set; }

  public AnimalNeedType ImpatienceNeedTypeModifier { get; set; }

  public ImpatienceThreshold ImpatienceThreshold { get; set; }

  public void OnStartAction(AnimalAI animalAi)
  {
    // Counts down from the drawn value in Timer().
    this._timer = Random.Range(this._minEatingTime, this._maxEatingTime);
    this.Animal = animalAi;
    animalAi.ActionIndex = 0;
    // With no location, a point is drawn in a fixed area with x from 28 to 48 and z between -3 and
    // -35. It is then snapped to the NavMesh within 1 unit over all areas.
    if (this.Animal.AnimalInfo.LocationChecker.Location == null)
    {
      float num1 = Random.Range(28f, 48f);
      float num2 = Random.Range(-3f, -35f);
      NavMeshHit navMeshHit;
      NavMesh.SamplePosition(new Vector3(num1, 0.0f, num2), out navMeshHit, 1f, -1);
      this._randomPoint = new Vector3?(navMeshHit.position);
    }
    else
      this._randomPoint = new Vector3?(this.Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(this.Animal.gameObject.transform.position.y));
  }

  private void Timer()
  {
    // Stops at or below zero, so the value never keeps falling after grazing ends.
    if (this._timer <= 0.0)
      return;
    this._timer -= Time.deltaTime;
  }

  public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    // Only horse animation controllers are supported; anything else ends the action at once.
    HorseAnimationController animation = animalBehaviour.Animation as HorseAnimationController;
    if (animation == null)
      return true;
    switch (this.Animal.ActionIndex)
    {
      case 0:
        if (!this._randomPoint.HasValue)
        {
          // Fallback when DoActions runs before any point exists. It also resets ActionIndex and
          // draws a new timer.
          this.OnStartAction(animalAi);
          break;
        }
        bool success;
        // Arrival advances the step. If GoToPoint reports success through its out value, the
        // action ends at once.
        if (animalBehaviour.GoToPoint(0.5f, false, this._randomPoint.Value, out success, true, 0f))
        {
          ++this.Animal.ActionIndex;
        }
        if (success)
          return true;
        break;
      case 1:
        // Random looking is turned off while the head is down grazing.
        this.LookAtTarget = LookingAtTarget.Off;
        animation.SetEatingGrass(true);
        ++this.Animal.ActionIndex;
        break;
      case 2:
        this.Timer();
        // Runs on every step-2 call, including the one on which the timer runs out.
        animalAi.AnimalInfo.InternalState.ModifyStatus(this._amountOfBite, 0.0f, AnimalNeedType.Hunger, false);
        if (this._timer <= 0.0)
        {
          this.LookAtTarget = LookingAtTarget.Randomly;
          animalBehaviour.StopEatingDrinking();
          animation.SetEatingGrass(false);
          return true;
        }
        break;
    }
    return false;
  }

  public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    // Eating is always stopped and the break is always allowed.
    animalBehaviour.StopEatingDrinking();
    (animalBehaviour.Animation as HorseAnimationController)?.SetEatingGrass(false);
    this.LookAtTarget = LookingAtTarget.Randomly;
    return true;
  }

  public void FinishWithAction()
  {
    this.LookAtTarget = LookingAtTarget.Randomly;
    // Releases the horse so the action can be chosen again.
    this.UnableToUse = false;
    this.Animal = null;
  }

  public bool CanDoAction(AnimalAI animalAi) => true;
}

/// <summary>
/// Component with empty Start and Update methods; it does nothing at runtime.
/// </summary>
public class HorseLookOverBox : MonoBehaviour
{
  [SerializeField]
  private void Start()
  {
  }

  private void Update()
  {
  }
}

/// <summary>
/// Wanders a horse between random points inside its location. After each arrival it may scratch,
/// then pauses for 7 to 14 seconds before picking the next point. After a random boredom time it
/// marks itself unusable.
/// </summary>
public class HorseWalkRandomly : MonoBehaviour, IUsableByAnimal
{
  [SerializeField]
  private Vector2 _boredTime = new Vector2(20f, 80f);
  private Vector3 _randomPoint;
  private float _coolDownTimer;
  /// <summary>
  /// Grows every frame while an animal is assigned, and is reset only in FinishWithAction.
  /// </summary>
  private float _boringTimer;
  private float _boredAfter = 20f;
  /// <summary>
  /// Ensures step 2 picks a new point only once per pause.
  /// </summary>
  private bool _waiting;
  private bool _forceStop;

  public ImpatienceThreshold ImpatienceThreshold { get; set; }

  public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;

  public bool UnableToUse { get; set; }

  public AnimalAI Animal { get; set; }

  public bool NotInterruptible { get; set; }

  public bool CurrentlyUsed { get; set; }

  public LookingAtTarget LookAtTarget { get; set; }

  public Transform TargetToLookAt { get; set; }

  public bool IsImportant { get; set; }

  private void Update()
  {
    this.Timer();
    this.Boring();
  }

  private void Boring()
  {
    // Update runs whether the action is active or not, but time counts only while Animal is set.
    // For example, with _boredAfter at 35 the action becomes unusable after 35 seconds.
    if (!this.Animal || (this._boringTimer += Time.deltaTime) <= this._boredAfter)
      return;
    this.UnableToUse = true;
  }

  public bool CanDoAction(AnimalAI animalAi)
  {
    // A horse outside any location cannot wander.
    return !(animalAi.AnimalInfo.LocationChecker.Location == null);
  }

  public void OnStartAction(AnimalAI animalAi)
  {
    ((HorseAnimationController) animalAi.Behaviour.Animation).ChooseRandomIdle = true;
    this._forceStop = false;
    this.Animal = animalAi;
    // Unity's bool conversion treats destroyed objects as false. Any missing link sets _forceStop,
    // and DoActions then ends on its first call.
    if (!this.Animal || !this.Animal.AnimalInfo || !this.Animal.AnimalInfo.LocationChecker || !this.Animal.AnimalInfo.LocationChecker.Location)
    {
      this._forceStop = true;
    }
    else
    {
      this._randomPoint = this.Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(this.Animal.gameObject.transform.position.y);
      this._boredAfter = Random.Range(this._boredTime.x, this._boredTime.y);
    }
  }

  private void Timer()
  {
    if (this._coolDownTimer <= 0.0)
      return;
    this._coolDownTimer -= Time.deltaTime;
  }

  public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    if (this._forceStop || this.Animal == null || animalBehaviour == null)
      return true;
    switch (this.Animal.ActionIndex)
    {
      case 0:
        // Waits out the pause set in step 1 before walking on.
        if (this._coolDownTimer <= 0.0)
        {
          this._waiting = false;
          Debug.DrawLine(this.Animal.transform.position, this._randomPoint, Color.red);
          if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, false, this._randomPoint, true, 0f))
          {
            ++this.Animal.ActionIndex;
            break;
          }
          break;
        }
        break;
      case 1:
        // Each call has a 25% chance to scratch and stay in step 1. On average about 1.33 calls
        // pass before the horse moves on.
        if ((double) Random.value <= 0.25)
        {
          ((HorseAnimationController) animalAi.Behaviour.Animation).Scratch(true);
          return false;
        }
        // The integer overload excludes the maximum, so the pause is a whole number of seconds
        // from 7 to 14.
        this._coolDownTimer = Random.Range(7, 15);
        ++this.Animal.ActionIndex;
        break;
      case 2:
        ((HorseAnimationController) animalAi.Behaviour.Animation).Scratch(false);
        animalBehaviour.MakeMouthSoundRandomly(5f, 14f);
        // When the pause ends, a new point is chosen and the sequence restarts at step 0. _waiting
        // stays true until step 0 clears it.
        if (this._coolDownTimer <= 0.0 && !this._waiting)
        {
          this._waiting = true;
          this._randomPoint = this.Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(this.Animal.gameObject.transform.position.y);
          this.Animal.ActionIndex = 0;
          break;
        }
        break;
    }
    return false;
  }

  public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
  {
    // While moving, the horse is redirected to its own position and the break is allowed.
    // Otherwise scratching stops and the break is refused.
    if (animalBehaviour.Animation.Animator.GetCurrentAnimatorStateInfo(0).IsName("Moving"))
    {
      animalBehaviour.GoToPoint(1f, false, animalAi.transform.position, true, 0f);
      return true;
    }
    ((HorseAnimationController) animalAi.Behaviour.Animation).Scratch(false);
    return false;
  }

  public void FinishWithAction()
  {
    // Resets boredom so the next use starts counting from zero.
    this._boringTimer = 0.0f;
    this.UnableToUse = false;
    this.Animal = null;
  }
}

/*
 * Runs a patting session for a puppy that may flee or bite. OnStartAction picks a random point in
 * the puppy's location and schedules a roll 3 seconds later. An untrusting puppy cries and is
 * walked to that point by DoActions or BreakAction, and so is one whose roll reaches 0.9. A
 * trusting puppy gets the patting animation and is marked CurrentlyUsed, which lets Update run
 * CheckBiting each frame. A rare bite, allowed only when the player's hand is near the mouth,
 * locks the hand to the mouth while the bite animation plays. FinishWithAction cancels both
 * scheduled calls, resets the roll and returns control to the player and the agent.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class PuppyPattingAction : MonoBehaviour, IUsableByAnimal
{
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool NotInterruptible { get; set; } = true;
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public LookingAtTarget LookAtTarget { get; set; } = LookingAtTarget.Randomly;
    public Transform TargetToLookAt { get; set; }
    public bool IsImportant { get; set; }

    [Inject] private readonly PlayerHandle _player;
    [Inject] private readonly PlayerInfo _playerInfo;
    [Inject] private readonly AnimalSetting _animalSetting;

    private Vector3 _randomPoint;
    
    /// <summary>
    /// Stays zero until GetRandomNumberOfRun fires. Random.value lies between 0 and 1, so the 0.9
    /// threshold gives roughly a one-in-ten chance of fleeing after 3 s.
    /// </summary>
    private float _theLikelihoodOfAbscondingBecauseOfHisPuppyAgeAndWillingnessToPlayRatherThanCaress;
    /// <summary>
    /// Marks that the bite's first frame has been handled, so the 0.15 s hand move and the HandMove
    /// calls run once per bite.
    /// </summary>
    private bool _bited;

    /// <summary>
    /// The hand must be closer than this to the mouth point for a bite to start.
    /// </summary>
    private float _baitDist = 0.14f;
    /// <summary>
    /// Offset along the mouth bone's forward axis, used by both the distance check and the hand
    /// placement.
    /// </summary>
    private float _baitOffsetForward = 0.03f;
    
    private void Update()
    {
        CheckBiting();
    }
    
    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting ||
            _theLikelihoodOfAbscondingBecauseOfHisPuppyAgeAndWillingnessToPlayRatherThanCaress >= 0.9f)
        {
            if (animalBehaviour.GoToPoint(0.5f, true, _randomPoint))
                return true;

            return false;
        }

        // A trusting puppy that has not fled ends the break once Behaviour.InTransition reports
        // false.
        return !Animal.Behaviour.InTransition();
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting ||
            _theLikelihoodOfAbscondingBecauseOfHisPuppyAgeAndWillingnessToPlayRatherThanCaress >= 0.9f)
        {
            if (animalBehaviour.GoToPoint(0.5f, true, _randomPoint))
                return true;
        }
        
        return false;
    }

    public void FinishWithAction()
    {
        CancelInvoke(nameof(SetUsableByPlayer));
        CancelInvoke(nameof(GetRandomNumberOfRun));
        // Reset so the next session can't flee before its own roll fires.
        _theLikelihoodOfAbscondingBecauseOfHisPuppyAgeAndWillingnessToPlayRatherThanCaress = 0f;
        Animal.Behaviour.Animation.PattingAnimationController.DisablePattingAnimation(this);
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(false);
        Animal.Behaviour.ToggleAgent(true);
        Animal = null;
        NotInterruptible = false;
        CurrentlyUsed = false;
    }
    private void GetRandomNumberOfRun()
    {
        _theLikelihoodOfAbscondingBecauseOfHisPuppyAgeAndWillingnessToPlayRatherThanCaress = Random.value;
    }
    public bool CanDoAction(AnimalAI animalAi) { return true; }

    public void OnStartAction(AnimalAI animalAi)
    {
        if (animalAi == null) return;

        Invoke(nameof(GetRandomNumberOfRun), 3f);
        
        Animal = animalAi;
        // Picked for every puppy, so a trusting one that later rolls high flees to a spot in its
        // location too.
        _randomPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
        
        if (animalAi.AnimalInfo.InternalState.GeneralStatusLevel < _animalSetting.MinTrusting)
        {
            animalAi.Behaviour.PlayCry();
            return;
        }
        
        Invoke(nameof(SetUsableByPlayer), 0.1f);
        Animal.Behaviour.Animation.PattingAnimationController.EnablePattingAnimation(this);
        CurrentlyUsed = true;
    }

    private void SetUsableByPlayer()
    {
        Animal.AnimalInfo.Interaction.CanBeUsedByPlayer(true);
        NotInterruptible = false;
    }

    private void CheckBiting()
    {
        // Only a trusting puppy's session sets CurrentlyUsed, so untrusting puppies never bite,
        // and Animal is always set when the checks below run.
        if (!CurrentlyUsed)
            return;
        
        if (Bites()) //if he wants to bite
        {
            if (!_bited)
            {
                _bited = true;
                SetHandPositionToMouth(0.15f);
                _playerInfo.HandMove.DisableMoveTimely();
                _playerInfo.HandMove.ChangeToDefaulLayer();
            }
            
            SetHandPositionToMouth();
        }
        else
        {
            _bited = false;
        }
    }
    
    private bool Bites()
    {
        if (Animal.Behaviour.CurrentlyPlayBiting())
            return true;
        
        // A new bite has a 0.1 percent chance per frame; at 60 frames per second that is about one
        // try every 17 seconds.
        if (Random.value >= 0.001f)
            return false;

        if (!AbleToBait())
            return false;
            
        // Returns false even when a bite starts; later frames see CurrentlyPlayBiting and report
        // the bite.
        Animal.Behaviour.PlayBiteAnimation();
        
        return false;
    }
    
    private void SetHandPositionToMouth(float time = 0f)
    {
        Transform horseMouth = Animal.AnimalInfo.Bones
                                                .GetCharacteristicBoneTransform(CharacteristicBoneName.Mouth);
        
        Vector3 dir = _playerInfo.transform.position - transform.position;
        // Turns the hand to match the mouth bone's facing, plus a fixed 90/90 degree offset.
        Quaternion lookRot = Quaternion.LookRotation(horseMouth.forward) * Quaternion.Euler(90f, 90f, 0f);
        
        // When the player stands on the animal's right side (positive dot product), the hand is
        // rolled 180 degrees about its z axis.
        if (Vector3.Dot(Animal.transform.right, dir) > 0f)
        {
            lookRot *= Quaternion.Euler(0f, 0f, 180f);
        }
                    
        _playerInfo.HandMove.TrySetRotation(lookRot);
        
        // A zero time places the hand at once through the overload without a duration; otherwise
        // the hand moves there over the given seconds.
        if (time == 0f)
        {
            // The target is 0.03 forward of the mouth and 0.05 below it.
            _playerInfo.HandMove.TrySetPosition(horseMouth.position + horseMouth.forward * _baitOffsetForward +
                                                Vector3.down * 0.05f);

            return;
        }
        
        _playerInfo.HandMove.TrySetPosition(horseMouth.position + horseMouth.forward * _baitOffsetForward +
                                            Vector3.down * 0.05f, time);
    }
    
    private bool AbleToBait()
    {
        Transform horseMouth = Animal.AnimalInfo.Bones
                                                .GetCharacteristicBoneTransform(CharacteristicBoneName.Mouth);

        // For example, a hand 0.1 from the offset mouth point passes, while one 0.14 or more away
        // does not.
        if (Vector3.Distance(_player.GetHand().position, horseMouth.position + (horseMouth.forward * _baitOffsetForward))
        < _baitDist)
        {
            return true;
        }

        return false;
    }
}

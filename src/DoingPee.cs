/*
 * Runs an animal's pee routine, one step per frame. OnStartAction picks a random spot inside the
 * animal's location, then DoActions or BreakAction walk there and, once arrived, call Peeing and
 * Timing on each call. Peeing sets the Bladder need to its maximum after 2.5 seconds. Timing
 * advances the pee clock and shapes a dog's particle emission. After _maxPeeingTime seconds a
 * urine object is created and true is returned. FinishWithAction stops the particles and clears
 * the animal, both timers and the _peeing flag, so the next session starts from zero.
 */
using UnityEngine;

public class DoingPee : MonoBehaviour, IUsableByAnimal
{
    public ImpatienceThreshold ImpatienceThreshold { get; set; }
    public bool UnableToUse { get; set; }
    public bool NotInterruptible { get; set; }
    public bool CurrentlyUsed { get; set; }
    public AnimalAI Animal { get; set; }
    public AnimalNeedType ImpatienceNeedTypeModifier { get; set; } = AnimalNeedType.Impatience;
    public bool IsImportant { get; set; }
    public LookingAtTarget LookAtTarget { get; set; }
    public Transform TargetToLookAt { get; set; }
    
    /// <summary>
    /// Seconds spent at the spot before the urine is spawned; Timing also divides by it to shape
    /// the emission rate.
    /// </summary>
    private float _maxPeeingTime = 4f;
    /// <summary>
    /// Stays null when the GameObject has no IUrineChooser, and CreateUrine is then called with
    /// null.
    /// </summary>
    private IUrineChooser _urineChooser;
    private float _timer;
    private float _peeingTimer;
    private Vector3 _randomPoint;
    /// <summary>
    /// Set on the first frame at the spot so that StartPeeing and the particle Play run only once
    /// per action; only FinishWithAction clears it.
    /// </summary>
    private bool _peeing;

    private void Awake()
    {
        _urineChooser = GetComponent<IUrineChooser>();
    }

    public bool CanDoAction(AnimalAI animalAi) { return animalAi.WantToPoop(); }

    public void OnStartAction(AnimalAI animalAi)
    {
        if (animalAi == null)
            return;
        
        Animal = animalAi;

        _timer = 0f;
        
        _randomPoint = transform.position;

        _randomPoint = Animal.AnimalInfo.LocationChecker.GetRandomPosInsideLocation(Animal.gameObject.transform.position.y);
    }

    private void Peeing()
    {
        if (Animal == null)
            return;

        if (Animal.AnimalInfo == null)
            return;

        if (Animal.AnimalInfo.InternalState == null)
            return;
        
        _timer += Time.deltaTime;

        // Once 2.5 s have passed, the need is set to the maximum on every later frame, not just
        // once.
        if (_timer >= 2.5f)
            Animal.AnimalInfo.InternalState.SetState(AnimalInternalState.MaxStateValue, AnimalNeedType.Bladder);
    }

    public bool BreakAction(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // While the animal has not reached _randomPoint, the break ends at once by returning true,
        // and no urine is made.
        if (!animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, false, _randomPoint, true))
            return true;

        Peeing();

        Timing();

        if (!_peeing)
        {
            animalAi.Behaviour.StartPeeing();

            // On break only dogs get the pee particles; DoActions also covers Puppy.
            if (animalAi.AnimalInfo.Type == AnimalType.Dog)
                Animal.AnimalInfo.AnimalVisualEffect.GetParticleEffect(AnimalVisualEffectsType.Pee).Play();

            _peeing = true;
        }
        
        // The break finishes only after the full _maxPeeingTime, the same as DoActions.
        if (_peeingTimer >= _maxPeeingTime)
        {
            GameObject urine = null;
            
            if (_urineChooser != null)
            {
                urine = _urineChooser.GetUrine(animalAi.AnimalInfo);
            }
            
            animalAi.Behaviour.CreateUrine(urine);
            
            if (animalAi.AnimalInfo.Type == AnimalType.Dog)
                Animal.AnimalInfo.AnimalVisualEffect.GetParticleEffect(AnimalVisualEffectsType.Pee).Stop();
            
            return true;
        }

        return false;
    }

    public bool DoActions(AnimalBehaviourController animalBehaviour, AnimalAI animalAi)
    {
        // Until the spot is reached nothing is timed, and returning false keeps the action
        // running.
        if (animalBehaviour.GoToPoint(animalBehaviour.SafeDistance, false, _randomPoint, true))
        {
            Peeing();

            Timing();

            if (!_peeing)
            {
                animalAi.Behaviour.StartPeeing();

                if (animalAi.AnimalInfo.Type == AnimalType.Dog || animalAi.AnimalInfo.Type == AnimalType.Puppy)
                    Animal.AnimalInfo.AnimalVisualEffect.GetParticleEffect(AnimalVisualEffectsType.Pee).Play();
                
                _peeing = true;
            }

            if (_peeingTimer >= _maxPeeingTime)
            {
                GameObject urine = null;

                if (_urineChooser != null)
                {
                    urine = _urineChooser.GetUrine(animalAi.AnimalInfo);
                }

                animalAi.Behaviour.CreateUrine(urine);

                if (animalAi.AnimalInfo.Type == AnimalType.Dog ||
                    animalAi.AnimalInfo.Type == AnimalType.Puppy)
                    Animal.AnimalInfo.AnimalVisualEffect.GetParticleEffect(AnimalVisualEffectsType.Pee).Stop();
                
                return true;
            }
        }

        return false;
    }
    
    private void Timing()
    {
        _peeingTimer += Time.deltaTime;

        // Emission falls linearly from 180 at the start to 0 at _maxPeeingTime. At 1 s, 1/4 - 1 =
        // -0.75, and its absolute value times 180 gives 135; at 2 s it gives 90.
        float normalizeTimer = (_peeingTimer / _maxPeeingTime) - 1f;

        normalizeTimer = Mathf.Abs(normalizeTimer) * 180;

        if (Animal == null)
            return;
        
        if (Animal.AnimalInfo == null)
            return;
        
        // Only dogs have their emission rate shaped.
        if (Animal.AnimalInfo.Type != AnimalType.Dog)
            return;
        
        if (Animal.AnimalInfo.AnimalVisualEffect == null)
            return;

        if (Animal.AnimalInfo.AnimalVisualEffect.GetParticleEffect(AnimalVisualEffectsType.Pee) == null)
            return;
        
        ParticleSystem.EmissionModule emissionModule = Animal.AnimalInfo.AnimalVisualEffect
                                                      .GetParticleEffect(AnimalVisualEffectsType.Pee).emission;
        
        // The EmissionModule struct is Unity's handle to the live particle system, so writing the
        // multiplier through this local changes the effect.
        emissionModule.rateOverTimeMultiplier = normalizeTimer;
    }

    public void FinishWithAction()
    {
        // Needs Animal to be set, since it is dereferenced here before being cleared.
        Animal.AnimalInfo.AnimalVisualEffect.GetParticleEffect(AnimalVisualEffectsType.Pee).Stop();
        Animal = null;
        _timer = 0f;
        _peeingTimer = 0f;
        _peeing = false;
    }
}

/*
 * A hose tool that the player can carry only within rope range of its parent transform, and that
 * sprays water on an animal in usable mode. Update force-drops the hose once the player is farther
 * than _maxRopeLength from the parent, and counts the time spent in usable mode. While in usable
 * mode with an animal set, FixedUpdate raycasts from water particles to wash, wet and clean the
 * animal's surface and to report the bubble particles the water hits. Entering usable mode takes
 * the animal from the player's focus and hands movement to MoveAutonomously; exiting reverses
 * this. The spray area grows with the usable-mode timer.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Rigidbody))]
public class GardenHose : Interactable
{
    [Inject] private readonly AudioClipDataBase
        _audioClips;

    /// <summary>
    /// Base size for cream absorption, wetting and cleaning. ScaleSizeOverTime scales it by up to
    /// 1.5 for the first two; cleaning uses it unscaled.
    /// </summary>
    [SerializeField]
    private float _washSize = 1.7f;

    [SerializeField] private float _washStrength = 300;

    [SerializeField] [Header("Washing Tool")]
    private ParticleSystem _water = null;

    /// <summary>
    /// Layers the particle raycasts can hit; ~0 selects every layer.
    /// </summary>
    [SerializeField] private LayerMask _animalMask = ~0;

    [SerializeField] private float _maxRopeLength = 9.5f;

    [SerializeField] private AudioSource _audioSource;

    private MoveAutonomously _moveAutonomously;

    /// <summary>
    /// Animal being washed. It is set on entering usable mode from the focused AnimalInteraction
    /// and cleared on exit.
    /// </summary>
    private AnimalInfo _currentAnimal = null;

    private Collider _coll;

    private Hose _hose;

    /// <summary>
    /// Reused buffer for the bubble particles' Custom1 data; its x is passed to WashedBubble as an
    /// int.
    /// </summary>
    private List<Vector4> _customData = new List<Vector4>();

    /// <summary>
    /// Seconds spent in the current usable mode. It is reset on entry and exit and read by
    /// ScaleSizeOverTime.
    /// </summary>
    private float _inUsableModeTimer = 0;

    protected override void Initialize()
    {
        base.Initialize();
        _rb = GetComponent<Rigidbody>();
        _coll = GetComponent<Collider>();
        _moveAutonomously = GetComponent<MoveAutonomously>();
        // The water stays off until usable mode starts.
        _water.Stop();
        _audioSource.clip = _audioClips.GetClip(SoundID.Tool_WaterGardenHose);
    }

    public void SetupHose(Hose hose)
    {
        _hose = hose;
    }

    private void Update()
    {
        CheckToDrop();
        WhileUsableMode();
    }

    private void FixedUpdate()
    {
        TryToMakeWetAnimal();
    }
    
    private void TryToMakeWetAnimal()
    {
        if (!InUsableMode) return;
        if (_currentAnimal == null) return;
        CheckWaterParticles();
    }

    private void CheckToDrop()
    {
        if (!_isHeld) return;
        if (transform.parent == null) return;
        // Distance is measured from the player to the parent transform, not to the hose, so the
        // rope length limits how far the player can walk from the anchor.
        if (InSightChecker.IsInDist(_player.transform.position, transform.parent.position, _maxRopeLength)) return;
        ForceToDrop();
    }

    private void WhileUsableMode()
    {
        if (!InUsableMode) return;
        _inUsableModeTimer += Time.deltaTime;
    }

    public void ForceToDrop()
    {
        if (!_isHeld) return;
        if (_player.HeldInteractable() != this) return;

        _signalBus.Fire(new ForceToDropObjectEvent());
        _signalBus.Fire(new SendNotificationEvent(TranslationKeys.TooFarFromTap));

        // A pending layer reset is cancelled first, so repeated drops restart the 2 s window
        // instead of queuing several resets.
        CancelInvoke(nameof(ResetLayerToDefault));
        SetNoCollisionLayer();

        // The hose is pushed toward its parent with a force of 250. It stays on the no-collision
        // layer until the reset 2 s later.
        var forceDir = transform.parent.position - transform.position;
        forceDir = forceDir.normalized;
        _rb.AddForce(forceDir * 250f);
        _player.UnpressedToDrop();

        Invoke(nameof(ResetLayerToDefault), 2f);
    }

    public override bool AbleToPickup()
    {
        // Without a parent there is no rope limit, so only the base rules apply.
        if (transform.parent == null) return base.AbleToPickup();

        if (!InSightChecker.IsInDist(_player.transform.position, transform.parent.position, _maxRopeLength))
        {
            _signalBus.Fire(new SendNotificationEvent(TranslationKeys.TooFarFromTap));
            return false;
        }

        return base.AbleToPickup();
    }

    public override void OnPickUp()
    {
        base.OnPickUp();
        // These null checks cover a pickup that happens before Initialize has stored the
        // components.
        _rb = _rb == null ? GetComponent<Rigidbody>() : _rb;
        _coll = _coll == null ? GetComponent<Collider>() : _coll;
        _rb.freezeRotation = true;
        // Frozen rotation and the disabled collider last while the hose is held; OnDrop undoes
        // both.
        _coll.enabled = false;

        _hose.EnableUpdater();
    }

    public override void OnDrop()
    {
        base.OnDrop();
        _rb.freezeRotation = false;
        _coll.enabled = true;
    }
    
    protected override void OnEnterUsableMode()
    {
        base.OnEnterUsableMode();

        UpdatePosAndRot = false;
        // This assumes usable mode is only entered while an animal is focused; the cast yields
        // null for any other interactable.
        _currentAnimal = (_player.FocusedInteractable() as AnimalInteraction).AnimalInfo;
        // ChangeToMeshCollider gets false for the session; OnExitUsableMode passes true before
        // clearing the animal.
        _currentAnimal.Interaction.ChangeToMeshCollider(false);
        _moveAutonomously.StartMovingAutonomously();

        _audioSource.Play();
        _water.Play();
        _inUsableModeTimer = 0f;
    }

    protected override void OnExitUsableMode()
    {
        // The animal is still used before it is nulled, and the base exit runs only after the
        // hose's own teardown.
        UpdatePosAndRot = true;
        _moveAutonomously.EndMovingAutonomously();
        _currentAnimal.Interaction.ChangeToMeshCollider(true);
        _currentAnimal = null;

        _water.Stop();
        _audioSource.Stop();

        base.OnExitUsableMode();
        _inUsableModeTimer = 0f;
    }

    /// <summary>
    /// Reads the bubble particles and, for each one near the point, reports its Custom1 x to the
    /// animal's BubbleManager; particles are written back unchanged. The test compares squared
    /// distance with radius, so a radius of 0.025 admits particles within about 0.158 units.
    /// </summary>
    private void WashBubbles(ParticleSystem bubbles, Vector3 point, float radius = .3f)
    {
        // Get all particles
        ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[bubbles.particleCount];

        // Get number if active particles
        int count = bubbles.GetParticles(particleArray, bubbles.particleCount);
        // The data is filled in particle order, so _customData[i] belongs to particleArray[i].
        bubbles.GetCustomParticleData(_customData, ParticleSystemCustomData.Custom1);

        for (int i = 0; i < count; i++)
        {
            if (Vector3.SqrMagnitude(particleArray[i].position - point) > radius) continue;

            _currentAnimal.BubbleManager.WashedBubble((int) _customData[i].x);
        }

        // Update particles
        bubbles.SetParticles(particleArray, count);
    }

    public override void ShowInteractInfoWithOtherObject(Interactable interactable)
    {
        // Interaction info is left alone while already spraying.
        if (InUsableMode) return;
        if (interactable.InteractableType == InteractableTypes.Animal)
        {
            var animalInteractable = interactable as AnimalInteraction;
            // Animals outside the shower module are marked forbidden and get a warning tooltip.
            // Otherwise the action is allowed and the wash info, if any, is shown.
            if (!animalInteractable.IsOnModule(ModuleFunctionType.Shower))
            {
                InteractionOfType(InteractableTypes.Animal).ActionForbidden = true;

                _signalBus.Fire(new SetTooltipEvent()
                {
                    Type = TooltipType.Warning,
                    Text = "Animal has to be in wash cabine",
                    Color = Color.red
                });

                interactable.OnEnterNoInteraction();
            }
            else
            {
                InteractionOfType(InteractableTypes.Animal).ActionForbidden = false;

                interactable.OnEnterCrossInteraction();
                if (animalInteractable.AnimalInfo.WashAnimal != null)
                    animalInteractable.AnimalInfo.WashAnimal.ShowInfo();
            }

            return;
        }

        base.ShowInteractInfoWithOtherObject(interactable);
    }

    /// <summary>
    /// Snapshots the water particles and casts a short ray from a sample of them. On each hit it
    /// applies bubble washing, washing, cream absorption, wetting and, when the animal is soaped,
    /// cleaning. It then writes the particles back with the hitting ones expired.
    /// </summary>
    private void CheckWaterParticles()
    {
        // Get all particles
        var particleArray = new ParticleSystem.Particle[_water.particleCount];

        // Get number if active particles
        var count = _water.GetParticles(particleArray, _water.particleCount);
        
        var bubbleWashRadius = 0.1f;
        var particleRayLengthFactor = 0.1f;
        var particleLength = 0.025f;
        // After 20 s in usable mode the scale is 1.4, so offSize = 1.7 × 1.4 = 2.38,
        // particleLength = 0.035 and bubbleWashRadius = 0.14.
        var offSize = _washSize * ScaleSizeOverTime();
        particleLength *= ScaleSizeOverTime();
        bubbleWashRadius *= ScaleSizeOverTime();

        for (var particleIndex = 0; particleIndex < count; particleIndex++)
        {
            // Only every fourth particle (indices 0, 4, 8, …) is tested, which cuts the raycasts
            // to a quarter.
            if (particleIndex % 4 != 0) continue;

            var dir = particleArray[particleIndex].velocity;
            dir = dir.normalized;

            // Each ray is 0.1 units long along the particle's travel direction, so a particle acts
            // only when it is about to touch a collider in the mask; triggers are ignored.
            if (!Physics.Raycast(
                new Ray(particleArray[particleIndex].position, dir),
                out var hit,
                particleRayLengthFactor,
                _animalMask,
                QueryTriggerInteraction.Ignore)) continue;

            WashBubbles(_currentAnimal.BubbleManager.GetParticleSystem(), particleArray[particleIndex].position,
                particleLength);
            _currentAnimal.ShaderController.WashOffOnPoint(hit.point,
                _washStrength, bubbleWashRadius);
            // Cream absorption uses the hit's texture coordinate, while washing and wetting use
            // world points. The strength for absorption and wetting is scaled by fixedDeltaTime.
            _currentAnimal.ShaderController.AbsorbCreamOnPoint(hit.textureCoord,
                _washStrength * Time.fixedDeltaTime, offSize);
            _currentAnimal.ShaderController.MakeWetOnPoint(hit.point,
                _washStrength * Time.fixedDeltaTime, offSize);
            // Cleaning happens only once the animal's wash state is Soaped, and it uses the
            // unscaled strength and size.
            if(_currentAnimal.WashAnimal != null && _currentAnimal.WashAnimal.GetWashState() == WashState.Soaped)
                _currentAnimal.ShaderController.CleanOnPoint(hit.point, _washStrength, _washSize);
            // The particle that hit is expired so it acts once and vanishes.
            particleArray[particleIndex].remainingLifetime = 0f;
        }

        // Update particles
        _water.SetParticles(particleArray, count);
    }

    public override bool AbleToDrop()
    {
        return true;
    }

    public override void SetHeldLayer()
    {
        SetLayerForChildsOfTransform(gameObject, LayerMask.NameToLayer("Held Object"));
    }

    private float ScaleSizeOverTime()
    {
        // The scale grows by 0.02 per second in usable mode and reaches its 1.5 cap after 25 s.
        var size = 1f + _inUsableModeTimer / 50f;
        size = Mathf.Clamp(size, 1f, 1.5f);
        return size;
    }

    public override void ToggleRenderer(bool enable)
    {
        // The hose updater follows the renderer's visibility.
        if(enable)
            _hose.EnableUpdater();
        
        else
            _hose.DisableUpdater();
        
        base.ToggleRenderer(enable);
    }
}

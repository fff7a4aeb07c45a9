/*
 * Turns the ground contacts of one foot collider into a footstep sound and a particle puff chosen
 * by terrain. It does nothing until SetupFootCollider hands it the FootstepsController, which also
 * builds this foot's own copies of the terrain particle systems. A contact counts only if its
 * layer is in the controller's ground masks and its terrain material is known. The foot then stays
 * grounded, and further contacts are ignored, until that collider leaves. TerrainChecker supplies
 * the terrain type and the controller the SoundID, and sound and particles are skipped while the
 * animal lies or sleeps.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(AudioSource))]
public class FootstepsCollider : MonoBehaviour
{
    [Inject] private AudioClipDataBase _audioClipDatabase;
    [Inject] private Logger _logger;

    [SerializeField] private MeshRenderer _indicator;
    [SerializeField] private GameObject _particlesFolder;

    [SerializeField] private bool _shouldDebuggingBeEnabledForThisCollider;
    [SerializeField] private bool _shouldSoundBeInterrupted;

    private FootstepsController _footstepsController;
    private AudioSource _audioSource;
    
    /// <summary>
    /// True between a counted ground contact and its exit, which keeps one foot from playing
    /// several steps while it rests on the ground.
    /// </summary>
    private bool _isAlreadyColliding;
    private bool _isActive;
    private bool _isParticleSystemInitialized;
    
    private Collider _currentCollider;
    private Particles _currentParticles;

    private List<Particles> _particleSystems = new List<Particles>();
    private TerrainChecker _terrainChecker = new TerrainChecker();

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions before SetupFootCollider are dropped, because _footstepsController is still
        // unset.
        if (!_isActive) return;
        if (_isAlreadyColliding) return;

        if (_footstepsController.IsCollidingWithGroundLayer(collision.collider, out var groundLayerMask))
        {
            // Contacts with an Unknown terrain material are ignored entirely and don't mark the
            // foot as grounded.
            if (_terrainChecker.GetTerrainMaterialType(collision.collider.transform) == TerrainMaterialType.Unknown)
            {
                return;
            }
            
            // Grounded state is recorded before the lying or sleeping check, so a resting animal's
            // foot still has to leave the ground before it can step again.
            IsCollidingWithGround(true);
            _currentCollider = collision.collider;

            var terrainType = _terrainChecker.GetTerrainType(transform, _footstepsController.GetLayerMask(),
                IsVerboseDebuggingEnabled());
            var soundID = _footstepsController.GetSoundID(terrainType);

            if (_footstepsController.IsAnimalLyingOrSleeping())
            {
                return;
            }

            PlayFootSound(soundID);
            PlayParticleEffect(terrainType);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (!_isActive) return;
        if (!_isAlreadyColliding) return;

        if (_footstepsController.IsCollidingWithGroundLayer(collision.collider, out var groundLayerMask))
        {
            // Only the collider that grounded the foot can clear that state, or any ground
            // collider if none was recorded; leaving a second ground object while the first is
            // still touched keeps the foot grounded.
            if (collision.collider.Equals(_currentCollider) || _currentCollider == null)
            {
                IsCollidingWithGround(false);
                _currentCollider = null;
            }
        }
    }

    private void IsCollidingWithGround(bool isColliding)
    {
        _isAlreadyColliding = isColliding;
        
        // The indicator is optional; when set it shows red while grounded and green otherwise.
        if (_indicator == null) return;
        
        if (isColliding)
        {
            _indicator.material.color = Color.red;
        }
        else
        {
            _indicator.material.color = Color.green;
        }
    }

    private void PlayFootSound(SoundID soundID)
    {
        if (soundID == SoundID.UNASSIGNED)
        {
            return;
        }

        // Unless interruption is allowed, a step that lands while the previous clip still plays
        // stays silent instead of cutting that clip off.
        if (!_shouldSoundBeInterrupted)
        {
            if (_audioSource.isPlaying)
            {
                return;
            }
        }
        
        _audioSource.clip = _audioClipDatabase.GetClip(soundID);

        if (_audioSource.clip == null)
        { 
            _logger.Log(LogType.Error, "Footsteps Collider", this, $"NULL audio clip for SoundID \"{soundID}\". Maybe an empty field in GameSettings/AudioClipDataBase?");
        }

        if (IsColliderDebuggingEnabled())
        {
            Debug.Log($"Footsteps Collider || Clip: {_audioSource.clip.name}, SoundID: {soundID}");
        }
        
        // A random pitch between 0.9 and 1.1 keeps repeated steps on the same clip from sounding
        // identical.
        _audioSource.pitch = Random.Range(.9f, 1.1f);
        _audioSource.Play();
    }

    private void PlayParticleEffect(TerrainType terrainType)
    {
        if (!_isParticleSystemInitialized)
        {
            return;
        }

        // A terrain without its own particle system falls back to the Default entry, which is in
        // the list whenever the controller reports a Default particle system; otherwise no effect
        // plays.
        _currentParticles = _particleSystems.Find(x => x.TerrainType == terrainType);

        if (_currentParticles == null)
        {
            if (_footstepsController.IsDefaultParticleSystemAssigned())
            {
                _currentParticles = _particleSystems.Find(x => x.TerrainType == TerrainType.Default);
            }
            else
            {
                return;
            }
        }

        _currentParticles.ParticleSystem.transform.position = transform.position;

        // Systems are switched only when the chosen one is inactive, which leaves just that system
        // of this foot active.
        if (!_currentParticles.ParticleSystem.gameObject.activeSelf)
        {
            foreach (var particles in _particleSystems)
            {
                if (particles.ParticleSystem != _currentParticles.ParticleSystem)
                {
                    particles.ParticleSystem.gameObject.SetActive(false);
                }
                else
                {
                    particles.ParticleSystem.gameObject.SetActive(true);
                }
            }
        }

        _currentParticles.ParticleSystem.Play();
    }

    public void SetupFootCollider(FootstepsController controller)
    {
        _footstepsController = controller;
        _isActive = true;
        SetupFootParticles();
    }

    private bool IsColliderDebuggingEnabled()
    {
        return _shouldDebuggingBeEnabledForThisCollider && _footstepsController.IsFootstepsDebuggingEnabled();
    }
    
    private bool IsVerboseDebuggingEnabled()
    {
        return _shouldDebuggingBeEnabledForThisCollider && _footstepsController.IsVerboseDebuggingEnabled();
    }

    private void SetupFootParticles()
    {
        if (_footstepsController.ParticleSystemsForTerrainTypes.Count <= 0)
        {
            _isParticleSystemInitialized = false;
            return;
        }

        // Each foot gets its own copies, instantiated under _particlesFolder and starting
        // inactive, one per terrain type the controller lists.
        _particleSystems.Clear();

        foreach (var particles in _footstepsController.ParticleSystemsForTerrainTypes)
        {
            var newParticle = Instantiate(particles.ParticleSystem, transform.position, Quaternion.identity,
                _particlesFolder.transform);
            newParticle.name = $"Particle System for {particles.TerrainType} ({name})";
            newParticle.gameObject.SetActive(false);
            _particleSystems.Add(new Particles(particles.TerrainType, newParticle));
        }

        _isParticleSystemInitialized = true;
    }
}

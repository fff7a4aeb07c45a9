/*
 * Holds per-object footstep settings and serves them to the FootstepsCollider components found
 * under the feet object. Awake collects those colliders and looks for an AnimalInfo among the
 * parents. Start checks the Default footstep entry and builds one particle template per terrain
 * type before it calls SetupFootCollider on each collider, so colliders see the finished list.
 * Colliders then query it for ground-layer tests, the combined layer mask, the SoundID for a
 * terrain, debug flags and whether the animal is lying or sleeping. Default terrain entries act as
 * the fallback for missing or UNASSIGNED sounds and particle systems.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a terrain type with a particle system; it holds both the controller's templates and each
/// foot's instantiated copies.
/// </summary>
public class Particles
{
    public TerrainType TerrainType;
    public ParticleSystem ParticleSystem;

    public Particles(TerrainType terrainType, ParticleSystem particleSystem)
    {
        TerrainType = terrainType;
        ParticleSystem = particleSystem;
    }
}

public class FootstepsController : MonoBehaviour
{
    [Tooltip("Show additional information about now playing footstep sound, TerrainType and SoundID.")]
    [Space(10)]
    [SerializeField] private bool _isFootstepsDebuggingEnabled;
    
    [Tooltip("Even more information from TerrainChecker.")]
    [Space(10)]
    [SerializeField] private bool _isVerboseDebuggingEnabled;
    
    [Tooltip("Ground layers to check for collision. At least one layer must be assigned!")]
    [Space(10)]
    [SerializeField] private LayerMask[] _groundLayerMasks;

    [Tooltip("GameObject-parent storing FootstepCollider objects, which represent the limbs that are supposed to make a sound upon contact with the ground")]
    [Space(10)]
    [SerializeField] private GameObject _feetColliders;
    
    [Space(10)]
    [SerializeField] private List<Footstep> _footsteps = new List<Footstep>();

    [Space(10)]
    [SerializeField] private GameObject _particleSystemsFolder;
    
    /// <summary>
    /// Filled in Start with at most one entry per terrain type; colliders copy from it in
    /// SetupFootCollider.
    /// </summary>
    public List<Particles> ParticleSystemsForTerrainTypes { get; private set; } = new List<Particles>();
    
    private AnimalInfo _animalInfo;
    private FootstepsCollider[] _colliders;
    
    private bool _defaultParticleSystemAssigned;
    private bool _defaultSoundIDAssigned;

    private bool _isAnimal;
    
    private void Awake()
    {
        if (_feetColliders != null)
        {
            _colliders = _feetColliders.GetComponentsInChildren<FootstepsCollider>();
        }

        if (_groundLayerMasks == null)
        {
            Debug.LogWarning("Footsteps Controller of object " + name + " is NULL. At leas one layer MUST BE ASSIGNED!");
        }
        
        _isAnimal = TryGetAnimalInfo(out _animalInfo);
    }

    private void Start()
    {
        CheckDefaults();
        InitializeParticleSystems();

        if (_colliders == null) return;

        foreach (var collider in _colliders)
        {
            collider.SetupFootCollider(this);
        }
    }

    /// <summary>
    /// Resolves a terrain to a sound through the first matching Footstep entry. For example,
    /// Default, a terrain with no entry, or an entry whose SoundID is UNASSIGNED all yield the
    /// first Default entry's SoundID. When no Default sound is set they yield UNASSIGNED and log an
    /// error.
    /// </summary>
    public SoundID GetSoundID(TerrainType terrainType)
    {
        if (terrainType == TerrainType.Default ||
            _footsteps.Find(x => x.Terrain == terrainType) == null)
        {
            if (!_defaultSoundIDAssigned)
            {
                Debug.LogError("There is no Default sound assigned for the object " + name + ".");
                return SoundID.UNASSIGNED;
            }

            return _footsteps.Find(x => x.Terrain == TerrainType.Default).SoundID;
        }

        var soundID = _footsteps.Find(x => x.Terrain == terrainType).SoundID;

        if (soundID == SoundID.UNASSIGNED)
        {
            if (!_defaultSoundIDAssigned)
            {
                Debug.LogError("There is no default sound assigned for the object " + name + " " +
                               $"and the SoundID for the Terrain Type \"{terrainType}\" is \"UNASSIGNED\".");
                return SoundID.UNASSIGNED;
            }

            return _footsteps.Find(x => x.Terrain == TerrainType.Default).SoundID;
        }

        return soundID;
    }

    public bool IsCollidingWithGroundLayer(Collider groundCollider, out LayerMask groundLayerMask)
    {
        foreach (var layerMask in _groundLayerMasks)
        {
            // OR-ing the collider's layer bit into the mask leaves it unchanged only if that bit
            // was already set; a collider on layer 8 matches a mask that contains 256.
            if (layerMask == (layerMask | (1 << groundCollider.gameObject.layer)))
            {
                groundLayerMask = layerMask;
                return true;
            }
        }
        // The first matching mask is returned; the out value is an empty mask when no layer
        // matches.
        groundLayerMask = new LayerMask();
        return false;
    }

    public bool IsDefaultSoundIDAssigned()
    {
        return _defaultSoundIDAssigned;
    }

    public bool IsDefaultParticleSystemAssigned()
    {
        return _defaultParticleSystemAssigned;
    }

    private void InitializeParticleSystems()
    {
        ParticleSystemsForTerrainTypes.Clear();
        foreach (var footstep in _footsteps)
        {
            // Only the first entry per terrain that has a particle system is kept; later
            // duplicates are skipped.
            if (ParticleSystemsForTerrainTypes.Find(x => x.TerrainType == footstep.Terrain) == null &&
                footstep.ParticleSystem != null)
            {
                ParticleSystemsForTerrainTypes.Add(new Particles(footstep.Terrain, footstep.ParticleSystem));
            }
        }
    }

    public LayerMask GetLayerMask()
    {
        // Starting from 1 keeps layer 0 in the result; masks for layers 8 and 9 give 1 | 256 | 512
        // = 769.
        var layerMask = 1;
        foreach (var mask in _groundLayerMasks)
        {
            layerMask = layerMask | mask;
        }

        return layerMask;
    }

    public bool IsAnimalLyingOrSleeping()
    {
        if (!_isAnimal)
        {
            return false;
        }
        
        if (_animalInfo == null)
        {
            return false;
        }

        return _animalInfo.AnimalAI.Behaviour.Animation.IsLying() ||
               _animalInfo.AnimalAI.Behaviour.Animation.IsSleeping();
    }

    public bool IsFootstepsDebuggingEnabled()
    {
        return _isFootstepsDebuggingEnabled;
    }

    public bool IsVerboseDebuggingEnabled()
    {
        // Verbose output needs the footsteps debug flag as well.
        return _isVerboseDebuggingEnabled && _isFootstepsDebuggingEnabled;
    }

    private void CheckDefaults()
    {
        var defaultFootstep = _footsteps.Find(x => x.Terrain == TerrainType.Default);
        
        if (defaultFootstep == null)
        {
            Debug.LogError("Default Footstep object is not assigned in the \"Footsteps Controller\" script for object \"" + name + "\"!");
            _defaultParticleSystemAssigned = false;
            _defaultSoundIDAssigned = false;
            return;
        }
        // Both flags depend only on the first Default entry and stay false when no such entry
        // exists.
        _defaultSoundIDAssigned = defaultFootstep.SoundID != SoundID.UNASSIGNED;
        _defaultParticleSystemAssigned = defaultFootstep.ParticleSystem != null;

    }

    private bool TryGetAnimalInfo(out AnimalInfo animalInfo)
    {
        animalInfo = GetComponentInParent<AnimalInfo>();
        return animalInfo != null;
    }

    [System.Serializable]
    public class Footstep
    {
        public TerrainType Terrain;
        
        [Tooltip("If \"UNASSIGNED\" the default SoundID will be used.")]
        public SoundID SoundID;

        [Tooltip("If EMPTY (\"None\") the default particle system will be used.")]
        public ParticleSystem ParticleSystem;
    }
}

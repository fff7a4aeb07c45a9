/*
 * Tracks what a Placeable overlaps. Awake gathers its own box colliders plus those under extra
 * parent objects, and ProcessCollision queries physics for each of them and reports ended and
 * current overlaps to the Placeable. CleanupCache reports every remembered overlap as ended. Build
 * mode signals switch the main colliders and the Rigidbody between an active state and a resting
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(Placeable))]
public class PlaceableColliderManager : MonoBehaviour
{
    [Inject] private SignalBus _signalBus;
    [Inject] private BuildMode _buildMode;

    [SerializeField] private LayerMask _hitMask;
    [SerializeField] private List<GameObject> _additionalColliderParent = new List<GameObject>();

    private List<BoxCollider> _allColliders = new List<BoxCollider>();

    private List<Collider> _cachedCollisions = new List<Collider>();
    
    private Placeable _placeable;
    private BoxCollider[] _mainColliders;
    private Rigidbody _rigidbody;

    private void Start()
    {
        // Outside build mode, the object's own colliders start disabled.
        if (!_buildMode.BuildModeEnabled)
        {
            ToggleMainColliders(false);
        }
        
        _rigidbody.Sleep();
    }

    private void Awake()
    {
        _placeable = GetComponent<Placeable>();
        _rigidbody = GetComponent<Rigidbody>();

        _mainColliders = GetComponents<BoxCollider>();
        // _mainColliders holds only the colliders on this GameObject, while _allColliders also
        // adds those under _additionalColliderParent, skipping null entries.
        _allColliders = _mainColliders.ToList();
        
        foreach (var collider in _additionalColliderParent)
        {
            if(collider == null)
                continue;
            
            _allColliders.AddRange(collider.GetComponentsInChildren<BoxCollider>());
        }
    }

    public void ProcessCollision()
    {
        var allCollisions = new List<Collider>();
        
        foreach (var col in _allColliders)
        {
            // Union removes duplicates, so a collider touched by several boxes appears once.
            allCollisions = allCollisions.Union(GetAllOverlaps(col)).ToList();
        }
        
        // The object's own colliders are dropped, so it never reports itself.
        allCollisions = allCollisions.Where(x => !_allColliders.Contains(x)).ToList();

        // Every previous overlap is reported false before the current ones are reported true, so a
        // collider that still overlaps receives false and then true within one call.
        foreach (var oldCol in _cachedCollisions)
        {
            if(oldCol == null)
                continue;
            
            _placeable.ProcessCollisions(oldCol, false);
        }
        
        foreach (var newCol in allCollisions)
        {
            _placeable.ProcessCollisions(newCol, true);
        }
        
        _cachedCollisions = allCollisions;
    }

    public void CleanupCache()
    {
        foreach (var oldCol in _cachedCollisions)
        {
            if(oldCol == null)
                continue;
            
            _placeable.ProcessCollisions(oldCol, false);
        }
        
        _cachedCollisions.Clear();
    }

    private List<Collider> GetAllOverlaps(BoxCollider boxCollider)
    {
        var center = boxCollider.bounds.center;
        // The query box sits at the world bounds centre, takes half the collider's size, turns
        // with its transform and is filtered by _hitMask.
        var halfExtents = boxCollider.size * 0.5f;
        var overlappingColliders = Physics.OverlapBox(center, halfExtents, boxCollider.transform.rotation, _hitMask);
        
        return overlappingColliders.ToList();
    }
    
    private void OnEnable()
    {
        _signalBus.Subscribe<BuildModeChangedEvent>(ChangeAccordingToBuildMode);
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<BuildModeChangedEvent>(ChangeAccordingToBuildMode);
    }
    
    private void ChangeAccordingToBuildMode(BuildModeChangedEvent obj)
    {
        // Turning build mode off disables the main colliders and sleeps the Rigidbody with
        // discrete detection. Any other mode wakes it with continuous detection and re-enables
        // those colliders.
        if (obj.Mode == BuildModeState.Off)
        {
            ToggleMainColliders(false);
            _rigidbody.Sleep();
            _rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            return;
        }
        
        _rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        _rigidbody.WakeUp();
        ToggleMainColliders(true);
    }
    
     public void ToggleMainColliders(bool enable)
    {
        foreach (var mainCollider in _mainColliders)
        {
            mainCollider.enabled = enable;
        }
    } 
}
